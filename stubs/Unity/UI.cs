// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.SceneManagement: graphics with a
// colour, texts, buttons with click events, and scene loading through EngineHost.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        /// <summary>Calls the listeners in order; an exception stops the call and is logged, as Unity logs a click's.</summary>
        public void Invoke()
        {
            try
            {
                foreach (var listener in _listeners.ToList())
                {
                    listener();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] public Color color = Color.white;
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        [SerializeField] public string text = string.Empty;
    }

    public class Canvas : Behaviour
    {
    }

    public class Selectable : Behaviour
    {
        [SerializeField] public bool interactable = true;

        /// <summary>Gives this object the focus.</summary>
        public void Select()
        {
            EngineHost.Selected = gameObject;
            StandIn.Log("UI", "selected " + name);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The scene is loaded at the end of the current frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return EngineHost.LoadSceneAsync(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.ActiveScene };
        }
    }
}
