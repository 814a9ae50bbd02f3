/*
 * Keeps at most one popup active, held in _currentPopup. Show deactivates the previous popup
 * before activating the new one, and HidePopup clears the popup and then runs a callback. The Show
 * methods fill popup texts from their arguments, mark one-time popups in UserData and send
 * analytics events. The button handlers spend coins or send events and then call the
 * GameController, which must be assigned before any button is clicked. The premium popup remembers
 * the popup it covers and shows it again when closed. UserData and AnalyticsController are looked
 * up once in Awake, so they must be in the scene when this object wakes.
 */
using System;
using Assets._Scripts.Data;
using Assets._Scripts.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets._Scripts.Popup
{
    /// <summary>
    /// Shows the game's popups, one at a time, and passes their buttons on to the GameController.
    /// </summary>
    public class PopupController : MonoBehaviour
    {
        /// <summary>
        /// Each popup is its own GameObject; showing and hiding only toggle whether it is active.
        /// </summary>
        [SerializeField]
        private GameObject _popupCrossPromo;
        [SerializeField]
        private GameObject _popupRevive;
        [SerializeField]
        private GameObject _popupLevelFailed;
        [SerializeField]
        private GameObject _popupLevelWin;
        [SerializeField]
        private GameObject _popupPremium;
        [SerializeField]
        private GameObject _popupTutorial;
        [SerializeField]
        private GameObject _popupTutorialEnd;
        [SerializeField]
        private GameObject _popupTutorialHedgehogJump;
        [SerializeField]
        private GameObject _popupRate;
        [SerializeField]
        private GameObject _popupSettings;
        [SerializeField]
        private GameObject _popupPurchaseCoins;
        [SerializeField]
        private GameObject _popupPause;
        [SerializeField]
        private GameObject _popupLoading;

        [SerializeField]
        private Text _revivePercentText;
        [SerializeField]
        private Button _reviveCoinsButton;
        [SerializeField]
        private Text _levelFailedPercentText;
        [SerializeField]
        private Text _levelFailedAttemptsText;
        [SerializeField]
        private Text _levelWinAttemptsText;

        /// <summary>
        /// The revive price in coins. The coins button is enabled only when UserData says this
        /// amount can be spent, and the click checks again through DenudeCoins.
        /// </summary>
        [SerializeField]
        private int _reviveCoinsPrice;
        /// <summary>
        /// The hedgehog tip can be shown while its shown count is below this; with 3, counts 0, 1
        /// and 2 pass, so it can be shown three times.
        /// </summary>
        [SerializeField]
        private int _popupTutorialHedgehogMaxCount;

        /// <summary>
        /// Null means no popup is showing; IsPopupShown and CurrentPopup read this.
        /// </summary>
        private GameObject _currentPopup;
        // The popup the premium popup covers; it comes back when the premium popup closes.
        private GameObject _coveredPopup;
        private UserData _userData;
        private AnalyticsController _analyticsController;

        public GameController GameController { get; set; }

        private void Awake()
        {
            // The object is kept across scene loads, so Awake and its lookups run only once.
            DontDestroyOnLoad(gameObject);
            _userData = FindObjectOfType<UserData>();
            _analyticsController = FindObjectOfType<AnalyticsController>();
        }

        public bool IsPopupShown()
        {
            return null != _currentPopup;
        }

        public GameObject CurrentPopup()
        {
            return _currentPopup;
        }

        /// <summary>
        /// Hides the current popup at once, then calls the callback.
        /// </summary>
        public void HidePopup(Action hiddenCallback = null)
        {
            // With no popup showing, nothing is hidden, but the callback still runs.
            if (null != _currentPopup)
            {
                _currentPopup.SetActive(false);
                _currentPopup = null;
            }
            if (null != hiddenCallback)
            {
                hiddenCallback();
            }
        }

        public void HideLoadingPopup()
        {
            // Hides only if the loading popup is still the current one, so a popup that has
            // replaced it stays up.
            if (_popupLoading == _currentPopup)
            {
                HidePopup();
            }
        }

        public bool IsCrossPromoPopupCanShown()
        {
            return !_userData.IsRoofbotCrossPromoPopupShown;
        }

        public bool IsRatePopupCanShown()
        {
            return !_userData.IsRatePopupShown;
        }

        public bool IsPopupTutorialHedgehogJumpCanBeShown()
        {
            return _userData.PopupTutorialHedgehogShownCount < _popupTutorialHedgehogMaxCount;
        }

        public void ShowPopupCrossPromo()
        {
            // The flag is set as the popup is shown, so IsCrossPromoPopupCanShown returns false
            // from then on.
            _userData.IsRoofbotCrossPromoPopupShown = true;
            Show(_popupCrossPromo);
        }

        public void ShowPopupRevive(int percentLeft)
        {
            // For example, percentLeft 37 gives "37%".
            _revivePercentText.text = percentLeft + "%";
            // The button cannot be pressed when the price cannot be paid.
            _reviveCoinsButton.interactable = _userData.CanDenudeCoins(_reviveCoinsPrice);
            // Texts passed to Show are used only for its log line.
            Show(_popupRevive, _revivePercentText);
            _analyticsController.SendShowPopupReviveEvent(PackId(), LevelId());
        }

        public void ShowPopupLevelFailed(int percent, int attemptCount)
        {
            _levelFailedPercentText.text = percent + "%";
            _levelFailedAttemptsText.text = "Attempt " + attemptCount;
            Show(_popupLevelFailed, _levelFailedPercentText, _levelFailedAttemptsText);
        }

        public void ShowPopupLevelWin(int attemptCount)
        {
            _levelWinAttemptsText.text = "Attempt " + attemptCount;
            Show(_popupLevelWin, _levelWinAttemptsText);
        }

        public void ShowPopupPremium()
        {
            // Whatever is showing is saved, including nothing (null), in which case closing the
            // premium popup shows nothing.
            _coveredPopup = _currentPopup;
            Show(_popupPremium);
            _analyticsController.SendPopupPremiumShowEvent(SceneManager.GetActiveScene().name);
        }

        public void ShowPopupTutorial()
        {
            Show(_popupTutorial);
        }

        public void ShowPopupTutorialEnd()
        {
            Show(_popupTutorialEnd);
        }

        public void ShowPopupTutorialHedgehogJump()
        {
            // The count goes up each time the tip is shown, which moves it toward
            // _popupTutorialHedgehogMaxCount.
            _userData.PopupTutorialHedgehogShownCount++;
            Show(_popupTutorialHedgehogJump);
        }

        public void ShowPopupRate()
        {
            _userData.IsRatePopupShown = true;
            Show(_popupRate);
        }

        public void ShowPopupSettings()
        {
            Show(_popupSettings);
        }

        public void ShowPopupPurchaseCoins()
        {
            Show(_popupPurchaseCoins);
        }

        public void ShowPopupPause()
        {
            Show(_popupPause);
        }

        /// <summary>
        /// Covers a store purchase until the store answers (HideLoadingPopup).
        /// </summary>
        public void ShowPopupLoading()
        {
            Show(_popupLoading);
        }

        public void NextButtonClick()
        {
            // The popup is hidden before the next scene loads.
            HidePopup(GameController.LoadNextScene);
        }

        public void RestartButtonClick()
        {
            // The popup is left up here; what happens to it is up to RestartLevel.
            GameController.RestartLevel();
        }

        public void MenuButtonClick()
        {
            HidePopup(GameController.LoadIntroScene);
        }

        public void ReviveVideoButtonClick()
        {
            GameController.ShowHeyzapRewardVideo();
        }

        public void ReviveCoinsButtonClick()
        {
            // Nothing happens, not even an analytics event, when DenudeCoins reports that the
            // coins could not be spent.
            if (_userData.DenudeCoins(_reviveCoinsPrice))
            {
                _analyticsController.SendCoinsReviveEvent(PackId(), LevelId());
                _analyticsController.TrackVirtualEconomyBalanceRevivePopup(_reviveCoinsPrice);
                GameController.ContinuePlaying();
            }
        }

        public void ReviveCloseButtonClick()
        {
            _analyticsController.SendCloseReviveEvent(PackId(), LevelId());
            // The revive popup is not hidden here; it stays until the GameController shows
            // something else.
            GameController.ShowPopupLevelFailed();
        }

        public void PauseCloseButtonClick()
        {
            HidePopup(GameController.UnPauseGame);
        }

        public void TutorialCloseButtonClick()
        {
            HidePopup(GameController.ContinueTutorial);
        }

        public void TutorialEndCloseButtonClick()
        {
            HidePopup(GameController.ContinuePlayingAfterTutorialPopupEndClose);
        }

        /// <summary>
        /// The rate popup stands in for the win popup, which follows it.
        /// </summary>
        public void RateCloseButtonClick()
        {
            HidePopup(GameController.ShowPopupWin);
        }

        /// <summary>
        /// The cross promo and the hedgehog-jump tip stand in for the level-failed popup, which follows them.
        /// </summary>
        public void FailCloseButtonClick()
        {
            HidePopup(GameController.ShowPopupLevelFailed);
        }

        public void PremiumCloseButtonClick()
        {
            _analyticsController.SendPopupPremiumCloseEvent(SceneManager.GetActiveScene().name);
            // The premium popup is hidden first, and then the popup it covered is shown again
            // through Show.
            HidePopup();
            if (null != _coveredPopup)
            {
                Show(_coveredPopup);
            }
        }

        private void Show(GameObject popup, params Text[] texts)
        {
            // The popup being replaced is only deactivated; unlike HidePopup, this runs no
            // callback.
            if (null != _currentPopup)
            {
                _currentPopup.SetActive(false);
            }
            _currentPopup = popup;
            popup.SetActive(true);
            // For example, the revive popup with "37%" logs "Popup " plus its object name plus ":
            // 37%".
            Debug.Log("Popup " + popup.name + (0 < texts.Length ? ": " + string.Join(", ", Array.ConvertAll(texts, t => t.text)) : string.Empty));
        }

        private int PackId()
        {
            return _userData.LastPlayedPackId;
        }

        private int LevelId()
        {
            // The level is looked up for the last played pack.
            return _userData.GetLastPlayedLevelId(PackId());
        }
    }
}
