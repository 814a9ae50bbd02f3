/*
 * Keeps this object across scene loads and starts the OneSignal push SDK once in Start with the
 * given app identifier and no notification handler.
 */
using UnityEngine;

namespace Assets._Scripts
{
    public class OneSignalController : MonoBehaviour
    {
        static string extraMessage;

        private void Awake()
        {
            // Persisting the object keeps a single initialised SDK host alive for the whole
            // session.
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null).EndInit();
        }
    }
}
