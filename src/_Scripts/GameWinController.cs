/*
 * Runs the end-game video scene. Start stops all audio, hides the loading screen and subscribes to
 * the media player's end and error events. Either event takes the same path to the intro scene,
 * with the last played pack set to 1.
 */
using Assets._Scripts.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._Scripts
{
    public class GameWinController : MonoBehaviour
    {
        [SerializeField] private MediaPlayerCtrl _scrMedia;
        private AudioController _audioController;
        private LoadingScreenController _loadingScreenController;
        private UserData _userData;

        private void Awake()
        {
            _audioController = FindObjectOfType<AudioController>();
            _loadingScreenController = FindObjectOfType<LoadingScreenController>();
            _userData = FindObjectOfType<UserData>();
        }

        private void Start()
        {
            _audioController.StopMusicAndSound();
            _loadingScreenController.Hide();

            _scrMedia.OnEnd += TrailerVideoEndListener;
            _scrMedia.OnVideoError += TrailerVideoErrorListener;
        }

        private void TrailerVideoEndListener()
        {
            LoadIntroScene();
        }

        private void TrailerVideoErrorListener(MediaPlayerCtrl.MEDIAPLAYER_ERROR errorcode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorcodeextra)
        {
            // An error is handled the same way as a normal end, so a video that fails to play
            // still leads on to the intro scene.
            LoadIntroScene();
        }

        private void LoadIntroScene()
        {
            // Both handlers are removed first, so a later end or error event from the same player
            // does not start the scene load again.
            _scrMedia.OnEnd -= TrailerVideoEndListener;
            _scrMedia.OnVideoError -= TrailerVideoErrorListener;

            _userData.LastPlayedPackId = 1;
            _loadingScreenController.ShowWithoutAnimation();
            // The loading screen is shown without animation just before the asynchronous load of
            // the intro scene begins.
            SceneManager.LoadSceneAsync("IntroScene");
        }
    }
}
