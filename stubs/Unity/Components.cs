// Stand-in for Unity's input, camera, renderers, 2D colliders, particles, textures, materials and
// immediate-mode GUI: state that the host sets and reads, no drawing.
namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Input that the host sets for the next frame; it lasts that one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<string> _nextButtons = new HashSet<string>();
        private static readonly HashSet<KeyCode> _nextKeysUp = new HashSet<KeyCode>();
        private static HashSet<string> _buttons = new HashSet<string>();
        private static HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
        private static readonly List<Touch> _touches = new List<Touch>();

        public static void PressButton(string buttonName) { _nextButtons.Add(buttonName); }
        public static void ReleaseKey(KeyCode key) { _nextKeysUp.Add(key); }

        public static bool GetButtonDown(string buttonName) { return _buttons.Contains(buttonName); }
        public static bool GetKeyUp(KeyCode key) { return _keysUp.Contains(key); }
        /// <summary>
        /// Nothing ever fills the touch list, so touchCount is always 0, while Unity reports the
        /// device's current touches.
        /// </summary>
        public static int touchCount { get { return _touches.Count; } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        internal static void BeginFrame()
        {
            _buttons = new HashSet<string>(_nextButtons);
            _keysUp = new HashSet<KeyCode>(_nextKeysUp);
            _nextButtons.Clear();
            _nextKeysUp.Clear();
        }

        internal static void EndFrame()
        {
            _buttons.Clear();
            _keysUp.Clear();
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] public float orthographicSize = 5f;
        [SerializeField] public Color backgroundColor;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return EngineHost.FindAll<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        /// <summary>
        /// Visibility is an axis-aligned box test against the orthographic view using only position
        /// and scale, while Unity culls against the camera's frustum.
        /// </summary>
        internal bool Sees(Renderer r)
        {
            var c = transform.position;
            var p = r.transform.position;
            var s = r.transform.lossyScale;
            float halfW = Math.Abs(r.size.x * s.x) / 2f;
            float halfH = Math.Abs(r.size.y * s.y) / 2f;
            return Math.Abs(p.x - c.x) < orthographicSize * aspect + halfW && Math.Abs(p.y - c.y) < orthographicSize + halfH;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }
    }

    public class Renderer : Component
    {
        private Material _material;

        /// <summary>World size of what it draws at scale 1, for OnBecameVisible.</summary>
        [SerializeField] public Vector2 size = new Vector2(1, 1);

        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material
        {
            get { return _material ?? (_material = new Material { name = name + " (Instance)" }); }
        }
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Rigidbody2D : Component
    {
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] public Vector2 offset;
        [SerializeField] public Vector2 size = new Vector2(1, 1);

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>
        /// Every Collider2D is tested as an axis-aligned box of its size and offset, whatever its
        /// shape, unlike Unity's shape-accurate 2D physics.
        /// </summary>
        internal bool Overlaps(Collider2D other)
        {
            var a = Bounds();
            var b = other.Bounds();
            return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
        }

        private Rect Bounds()
        {
            var s = transform.lossyScale;
            var center = transform.position + Vector3.Scale(s, offset);
            float w = Math.Abs(size.x * s.x);
            float h = Math.Abs(size.y * s.y);
            return new Rect(center.x - w / 2f, center.y - h / 2f, w, h);
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Both bodies are empty, so nothing is emitted, unlike Unity's ParticleSystem.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// Format and mipChain are ignored and no pixel data is kept, unlike Unity's Texture2D.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>There is no frame buffer here; the screenshot stays blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>What the last Label call drew, for the host to read.</summary>
        public static string LastLabel { get; private set; }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            LastLabel = text;
        }
    }
}
