using Assets._Scripts.Data;
using Assets._Scripts.Pack;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets._Scripts
{
    /// <summary>
    /// The level-select scene: opens the chosen level behind its loading caption, selects the
    /// locked level the game sent the player back to and refreshes the pages after a cloud merge.
    /// </summary>
    public class IntroController : MonoBehaviour
    {
        /// <summary>
        /// One page per pack, indexed by pack id.
        /// </summary>
        [SerializeField]
        private PackController[] _packControllers;

        private UserData _userData;
        private ApplicationController _applicationController;
        private LoadingScreenController _loadingScreenController;
        private AdController _adController;

        private void Awake()
        {
            _userData = FindObjectOfType<UserData>();
            _applicationController = FindObjectOfType<ApplicationController>();
            _loadingScreenController = FindObjectOfType<LoadingScreenController>();
            _adController = FindObjectOfType<AdController>();
        }

        private void Start()
        {
            // The scenes that load this one leave the loading screen faded in; its image is
            // active only while it is shown.
            if (null != _loadingScreenController.GetComponentInChildren<Image>())
            {
                _loadingScreenController.Hide();
            }
            foreach (var packController in _packControllers)
            {
                packController.LevelSelectedAction += LevelSelectedActionListener;
            }
            _userData.GetUserData().UserDataUpdatedAction += UserDataUpdatedActionListener;

            if (_applicationController.GoToLockedLevel)
            {
                _applicationController.GoToLockedLevel = false;
                var packId = _userData.LastPlayedPackId;
                _packControllers[packId].SelectLevelButton(_userData.GetLastUnlockLevelId(packId) + 1);
            }
            _adController.ShowIntroAd();
        }

        private void LevelSelectedActionListener()
        {
            // UserData outlives this scene, so its listener is removed before GameScene loads.
            _userData.GetUserData().UserDataUpdatedAction -= UserDataUpdatedActionListener;
            var packId = _userData.LastPlayedPackId;
            _loadingScreenController.ShowWithText(packId, _userData.GetLastPlayedLevelId(packId), () =>
            {
                SceneManager.LoadSceneAsync("GameScene");
            });
        }

        private void UserDataUpdatedActionListener()
        {
            foreach (var packController in _packControllers)
            {
                packController.InitButtons();
            }
        }
    }
}
