// Stand-in for Unity's audio: an AudioSource that prints what it plays instead of sounding it.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] public AudioClip clip;
        [SerializeField] public bool loop;

        public void Play()
        {
            StandIn.Log("Audio", name + " plays " + (null != clip ? clip.name : "nothing") + (loop ? " (loop)" : string.Empty));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            StandIn.Log("Audio", name + " plays once " + (null != oneShot ? oneShot.name : "nothing"));
        }

        public void Stop()
        {
            StandIn.Log("Audio", name + " stops");
        }
    }
}
