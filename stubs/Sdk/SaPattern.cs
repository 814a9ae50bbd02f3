// Stands in for the native-plugins' SA.Pattern.Singleton<T> base and the SA.Android.Utilities namespace.
namespace SA.Pattern
{
    /// <summary>One lazily made instance per type; a stand-in reset drops it so the next use makes a fresh one.</summary>
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        private static T _instance;

        static Singleton()
        {
            StandIn.Resetting += () => _instance = null;
        }

        /// <summary>The one instance, made on first use.</summary>
        public static T Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}

namespace SA.Android.Utilities
{
    /// <summary>Keeps the namespace present; the game only imports it.</summary>
    internal static class NamespaceMarker
    {
    }
}
