using UnityEngine;

namespace Assets._Scripts
{
    /// <summary>
    /// Passes the game's actions on to Wizzo.
    /// </summary>
    public class WizzoController : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void TrackAction(Wizzo.ACTION action)
        {
            Wizzo.TrackAction(action);
        }
    }
}
