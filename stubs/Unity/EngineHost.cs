// Stand-in for the Unity player loop: scenes registered by name, Awake/Start/Update/OnGUI,
// coroutines, Invoke, scaled time, 2D trigger overlaps, OnBecameVisible and tweens, one frame
// per Frame() call. The host (the example or a test) drives it.
using System.Collections;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Seconds of unscaled time that one frame lasts.</summary>
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly List<MonoBehaviour> _pendingAwake = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> _overlaps = new HashSet<(Collider2D, Collider2D)>();
        private static readonly HashSet<Renderer> _visible = new HashSet<Renderer>();
        private static int _building;
        private static string _pendingScene;
        private static AsyncOperation _pendingOperation;

        public static string ActiveScene { get; private set; }

        /// <summary>The button that last got the focus through Selectable.Select.</summary>
        public static GameObject Selected { get; internal set; }

        public static IEnumerable<GameObject> SceneObjects
        {
            get { return _objects.Where(o => !o.IsDestroyed && !o.IsPrefab).ToList(); }
        }

        public static void RegisterScene(string sceneName, Action build)
        {
            _scenes[sceneName] = build;
        }

        /// <summary>Runs a builder with Awake deferred until it returns, as a scene load does.</summary>
        public static void Build(Action build)
        {
            _building++;
            try
            {
                build();
            }
            finally
            {
                _building--;
            }
            FlushAwake();
        }

        /// <summary>Wakes what a finished build or instantiation made.</summary>
        private static void FlushAwake()
        {
            if (0 != _building)
            {
                return;
            }
            var pending = _pendingAwake.ToList();
            _pendingAwake.Clear();
            foreach (var b in pending)
            {
                TryAwake(b);
            }
        }

        /// <summary>Makes a prefab: an object kept out of the scene until it is instantiated.</summary>
        public static GameObject CreatePrefab(string prefabName)
        {
            var go = new GameObject(prefabName);
            MarkPrefab(go);
            return go;
        }

        internal static void MarkPrefab(GameObject go)
        {
            go.IsPrefab = true;
            _objects.Remove(go);
            foreach (var child in go.transform.Children)
            {
                MarkPrefab(child.gameObject);
            }
        }

        /// <summary>
        /// Loads at once within this call, destroying non-persistent root objects and running the
        /// builder before returning, while a synchronous load in Unity completes only in the next
        /// frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!_scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (var go in _objects.ToList())
            {
                if (null == go.transform.parent && !go.transform.root.gameObject.Persistent)
                {
                    DestroyNow(go);
                }
            }
            _overlaps.Clear();
            ActiveScene = sceneName;
            StandIn.Log("Scene", sceneName + " loaded");
            Build(_scenes[sceneName]);
        }

        /// <summary>
        /// The load happens at the end of the current Frame and isDone turns true there, while
        /// Unity loads in the background over later frames.
        /// </summary>
        internal static AsyncOperation LoadSceneAsync(string sceneName)
        {
            _pendingScene = sceneName;
            _pendingOperation = new AsyncOperation();
            return _pendingOperation;
        }

        /// <summary>Runs frames one after the other.</summary>
        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            // Every frame lasts exactly FrameTime of unscaled time, not the real elapsed time as
            // in Unity.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            foreach (var b in Behaviours().Where(b => !b.StartCalled && b.AwakeCalled && b.isActiveAndEnabled))
            {
                b.StartCalled = true;
                var result = Send(b, "Start");
                if (result is IEnumerator routine)
                {
                    StartCoroutine(b, routine);
                }
            }
            foreach (var b in Behaviours().Where(b => b.StartCalled))
            {
                if (b.isActiveAndEnabled)
                {
                    Send(b, "Update");
                }
            }
            RunInvokes();
            RunCoroutines(false);
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            // Triggers are checked once per frame after Update, invokes, coroutines and tweens,
            // not in a physics step before Update as in Unity, and only OnTriggerEnter2D is sent,
            // never a Stay or Exit message.
            RunTriggers();
            RunVisibility();
            foreach (var b in Behaviours().Where(b => b.StartCalled))
            {
                if (b.isActiveAndEnabled)
                {
                    Send(b, "OnGUI");
                }
            }
            RunCoroutines(true);
            foreach (var obj in _destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            _destroyQueue.Clear();
            if (null != _pendingScene)
            {
                var sceneName = _pendingScene;
                var operation = _pendingOperation;
                _pendingScene = null;
                LoadScene(sceneName);
                operation.isDone = true;
            }
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause to every script, as the player does when the app goes to the background and back.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in Behaviours())
            {
                Send(b, "OnApplicationPause", paused);
            }
        }

        public static void SendApplicationQuit()
        {
            foreach (var b in Behaviours())
            {
                Send(b, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        /// <summary>Forgets every object, scene, timer and stand-in state, for a test that starts afresh.</summary>
        public static void Reset()
        {
            _objects.Clear();
            _scenes.Clear();
            _pendingAwake.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            _overlaps.Clear();
            _visible.Clear();
            _pendingScene = null;
            ActiveScene = null;
            Selected = null;
            Time.Reset();
            Input.EndFrame();
            PlayerPrefs.Reload();
            Application.platform = RuntimePlatform.Android;
            DG.Tweening.DOTween.Clear();
            StandIn.Reset();
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            return _objects.Where(o => !o.IsDestroyed && !o.IsPrefab && o.activeInHierarchy)
                .SelectMany(o => o.Components.Where(c => !c.IsDestroyed).OfType<T>())
                .Concat(_objects.Where(o => !o.IsDestroyed && !o.IsPrefab && o.activeInHierarchy).OfType<T>());
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return _objects.Where(o => !o.IsDestroyed && !o.IsPrefab)
                .SelectMany(o => o.Components.OfType<MonoBehaviour>().Where(c => !c.IsDestroyed)).ToList();
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b) || c.gameObject.IsPrefab)
            {
                return;
            }
            if (0 < _building)
            {
                _pendingAwake.Add(b);
            }
            else
            {
                TryAwake(b);
            }
        }

        private static void TryAwake(MonoBehaviour b)
        {
            if (b.AwakeCalled || b.IsDestroyed || b.gameObject.IsPrefab || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            // Only Awake is sent; OnEnable, which Unity sends to an enabled script right after
            // Awake, is never sent by this loop.
            b.AwakeCalled = true;
            Send(b, "Awake");
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (go.activeInHierarchy && 0 == _building)
            {
                foreach (var b in Subtree(go).SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList())
                {
                    TryAwake(b);
                }
            }
            if (!go.activeInHierarchy)
            {
                var tree = Subtree(go).ToList();
                _coroutines.RemoveAll(c => tree.Contains(c.Owner.gameObject));
            }
        }

        private static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.Children.ToList())
            {
                foreach (var o in Subtree(child.gameObject))
                {
                    yield return o;
                }
            }
        }

        /// <summary>Calls a Unity message by name if the script has it, logging an exception as Unity does and going on.</summary>
        internal static object Send(Component target, string message, params object[] args)
        {
            var method = FindMethod(target.GetType(), message);
            if (null == method || method.GetParameters().Length != args.Length)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            if (!_methods.TryGetValue((type, methodName), out var method))
            {
                for (var t = type; null != t && null == method; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName);
                }
                _methods[(type, methodName)] = method;
            }
            return method;
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(null, obj) && !_destroyQueue.Contains(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        /// <summary>
        /// The destroyed scripts get no OnDisable or OnDestroy message, unlike in Unity.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var o in Subtree(go).ToList())
                {
                    foreach (var c in o.Components)
                    {
                        c.IsDestroyed = true;
                    }
                    o.IsDestroyed = true;
                    _objects.Remove(o);
                }
                if (null != go.transform.parent)
                {
                    go.transform.parent.Children.Remove(go.transform);
                }
            }
            else if (obj is Component c)
            {
                c.IsDestroyed = true;
                c.gameObject.Components.Remove(c);
            }
            else if (!ReferenceEquals(null, obj))
            {
                obj.IsDestroyed = true;
            }
            _coroutines.RemoveAll(co => co.Owner.IsDestroyed);
            _invokes.RemoveAll(i => i.Owner.IsDestroyed);
        }

        /// <summary>Copies an object with its children and the fields Unity would serialize, pointing references inside the copy at the copy.</summary>
        internal static Object Instantiate(Object original)
        {
            var go = original is Component oc ? oc.gameObject : original as GameObject;
            if (null == go)
            {
                throw new ArgumentException("Instantiate needs a GameObject or Component");
            }
            var map = new Dictionary<Object, Object>();
            _building++;
            GameObject copy;
            try
            {
                copy = CloneTree(go, null, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                copy.name = go.name + "(Clone)";
            }
            finally
            {
                _building--;
            }
            FlushAwake();
            return original is Component ? map[original] : copy;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (null != parent)
            {
                copy.transform.SetParent(parent, false);
            }
            // Only local position and scale are copied from the source transform, while Unity
            // copies the whole Transform.
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.Components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.Components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.Children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            foreach (var cc in copy.Components.Where(c => !(c is Transform)))
            {
                ComponentAdded(cc);
            }
            return copy;
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); null != t && typeof(Object) != t; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly;
                    if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && IsSerializable(f.FieldType))
                    {
                        f.SetValue(target, Remap(f.GetValue(source), map));
                    }
                }
            }
        }

        /// <summary>
        /// Custom [Serializable] classes, and structs outside UnityEngine, count as not
        /// serializable here, so a clone keeps their constructor values, whereas Unity copies them
        /// along with the component.
        /// </summary>
        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && typeof(List<>) == type.GetGenericTypeDefinition())
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || typeof(string) == type || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && "UnityEngine" == type.Namespace);
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.Done = true;
                return co;
            }
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs a coroutine until its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine co)
        {
            while (0 < co.Stack.Count)
            {
                bool moved;
                try
                {
                    moved = co.Stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    continue;
                }
                var current = co.Stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Wait = current;
                co.WaitFrame = Time.frameCount;
                co.ResumeAt = current is WaitForSeconds w ? Time.time + w.Seconds : 0f;
                return;
            }
            co.Done = true;
            _coroutines.Remove(co);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.Done || !_coroutines.Contains(co))
                {
                    continue;
                }
                if (co.Owner.IsDestroyed || !co.Owner.gameObject.activeInHierarchy)
                {
                    _coroutines.Remove(co);
                    continue;
                }
                bool ready;
                if (co.Wait is WaitForEndOfFrame)
                {
                    ready = endOfFrame;
                }
                else if (endOfFrame)
                {
                    ready = false;
                }
                else if (co.Wait is WaitForSeconds)
                {
                    ready = Time.time >= co.ResumeAt;
                }
                else if (co.Wait is Coroutine other)
                {
                    ready = other.Done;
                }
                else if (co.Wait is AsyncOperation op)
                {
                    ready = op.isDone;
                }
                else
                {
                    ready = co.WaitFrame < Time.frameCount;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = methodName, Due = Time.time + delay, Frame = Time.frameCount });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            _invokes.RemoveAll(i => i.Owner == owner && (null == methodName || i.Method == methodName));
        }

        private static void RunInvokes()
        {
            foreach (var entry in _invokes.Where(i => i.Due <= Time.time && i.Frame < Time.frameCount).ToList())
            {
                if (_invokes.Remove(entry) && !entry.Owner.IsDestroyed)
                {
                    Send(entry.Owner, entry.Method);
                }
            }
        }

        /// <summary>Calls OnTriggerEnter2D on both sides of each pair of colliders that overlap for the first time; a pair needs a Rigidbody2D on one side, as in Unity.</summary>
        private static void RunTriggers()
        {
            var colliders = FindAll<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (a.gameObject == b.gameObject || (null == a.attachedRigidbody && null == b.attachedRigidbody) || !a.Overlaps(b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!_overlaps.Contains((a, b)))
                    {
                        SendTrigger(a, b);
                        SendTrigger(b, a);
                    }
                }
            }
            _overlaps = now;
        }

        private static void SendTrigger(Collider2D self, Collider2D other)
        {
            if (self.IsDestroyed || other.IsDestroyed)
            {
                return;
            }
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (null != body && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (var b in targets.SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList())
            {
                if (b.isActiveAndEnabled)
                {
                    Send(b, "OnTriggerEnter2D", other);
                }
            }
        }

        /// <summary>
        /// Only Camera.main is checked and OnBecameInvisible is never sent, while Unity sends both
        /// messages for any camera that renders the object.
        /// </summary>
        private static void RunVisibility()
        {
            var camera = Camera.main;
            if (null == camera)
            {
                return;
            }
            foreach (var r in FindAll<Renderer>().ToList())
            {
                bool seen = camera.Sees(r);
                if (seen && _visible.Add(r))
                {
                    foreach (var b in r.gameObject.Components.OfType<MonoBehaviour>().ToList())
                    {
                        Send(b, "OnBecameVisible");
                    }
                }
                else if (!seen)
                {
                    _visible.Remove(r);
                }
            }
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public int Frame;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal int WaitFrame;
        internal float ResumeAt;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
