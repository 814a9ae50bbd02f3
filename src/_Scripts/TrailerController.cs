/*
 * Plays a trailer and moves to IntroScene when the video ends or reports an error. Awake finds the
 * loading screen, and Start subscribes the two media player listeners, which both lead to
 * LoadIntroScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._Scripts
{
    public class TrailerController : MonoBehaviour
    {
        [SerializeField]
        private MediaPlayerCtrl _scrMedia;

        private LoadingScreenController _loadingScreenController;

        #region Unity lifecycle

        private void Awake()
        {
            _loadingScreenController = FindObjectOfType<LoadingScreenController>();
        }

        void Start()
        {
            _scrMedia.OnEnd += TrailerVideoEndListener;
            _scrMedia.OnVideoError += TrailerVideoErrorListener;
        }

        #endregion

        private void TrailerVideoEndListener()
        {
            LoadIntroScene();
        }

        private void TrailerVideoErrorListener(MediaPlayerCtrl.MEDIAPLAYER_ERROR errorcode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorcodeextra)
        {
            LoadIntroScene();
        }

        // -----------------------------------------------------------------------
        // Custom Functions
        // -----------------------------------------------------------------------
        void LoadIntroScene()
        {
            // Unsubscribing both handlers first means a second end or error event cannot start
            // another scene load.
            _scrMedia.OnEnd -= TrailerVideoEndListener;
            _scrMedia.OnVideoError -= TrailerVideoErrorListener;

            // The loading screen appears at once, without animation, and covers the wait while the
            // scene loads asynchronously.
            _loadingScreenController.ShowWithoutAnimation();
            SceneManager.LoadSceneAsync("IntroScene");
        }
    }
}
