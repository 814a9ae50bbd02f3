using UnityEngine;

namespace Assets._Scripts
{
    /// <summary>
    /// Keeps a gameplay recording running or stopped; a second start or stop changes nothing.
    /// </summary>
    public class RecordController : MonoBehaviour
    {
        public bool IsRecording { get; private set; }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void StartRecording()
        {
            if (IsRecording)
            {
                return;
            }
            IsRecording = true;
            Debug.Log("Recording started");
        }

        public void StopRecording()
        {
            if (!IsRecording)
            {
                return;
            }
            IsRecording = false;
            Debug.Log("Recording stopped");
        }
    }
}
