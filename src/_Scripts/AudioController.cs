using Assets._Scripts.Data;
using UnityEngine;

namespace Assets._Scripts
{
    /// <summary>
    /// In-game music and the obstacle sounds; each honours UserData's music and sound switches.
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        [SerializeField]
        private AudioSource _musicSource;
        [SerializeField]
        private AudioSource _soundSource;
        [SerializeField]
        private AudioClip _ingameMusic;
        [SerializeField]
        private AudioClip _batSound;
        [SerializeField]
        private AudioClip _spiderPassSound;
        [SerializeField]
        private AudioClip _firePassSound;
        [SerializeField]
        private AudioClip _jugglerPassSound;

        private UserData _userData;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            _userData = FindObjectOfType<UserData>();
        }

        public void PlayIngameMusic()
        {
            if (!_userData.IsMusicOn)
            {
                return;
            }
            _musicSource.clip = _ingameMusic;
            _musicSource.loop = true;
            _musicSource.Play();
        }

        public void PlayBatSound()
        {
            PlaySound(_batSound);
        }

        public void PlaySpiderPassSound()
        {
            PlaySound(_spiderPassSound);
        }

        public void PlayFirePassSound()
        {
            PlaySound(_firePassSound);
        }

        public void PlayJugglerPassSound()
        {
            PlaySound(_jugglerPassSound);
        }

        public void StopMusicAndSound()
        {
            _musicSource.Stop();
            _soundSource.Stop();
        }

        private void PlaySound(AudioClip clip)
        {
            if (!_userData.IsSoundOn)
            {
                return;
            }
            _soundSource.PlayOneShot(clip);
        }
    }
}
