/*
 * Drives one pack's level-select screen. Awake registers the pack with UserData and builds the
 * buttons, and Start fills in their ids, lock state and buy-price text. InitButtons may unlock the
 * next level for premium users. It sets each button to locked or unlocked with its click handler
 * and stats. For non-premium users who may buy, it turns the button after a passed last-unlocked
 * level into a purchase button. A level click records the last played level and raises
 * LevelSelectedAction. A purchase either buys an unlock key or shows the premium popup.
 */
using System;
using Assets._Scripts.Data;
using Assets._Scripts.Level;
using Assets._Scripts.Popup;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets._Scripts.Pack
{
    public class PackController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _firstScene;
        [SerializeField]
        private int _packId;
        /// <summary>
        /// A count of levels, not an index; Awake subtracts one, so a value of 3 becomes the
        /// zero-based index 2.
        /// </summary>
        [SerializeField]
        private int _unlockedLevelInitialCount;
        [SerializeField]
        private Button[] _levelButtons;

        private UserData _userData;
        /// <summary>
        /// The level button currently set up as a purchase button, kept so InitButtons can detach
        /// it on the next run.
        /// </summary>
        private Button _purchaseButton;

        /// <summary>
        /// Raised after a level click has been recorded, letting the owner load the chosen level.
        /// </summary>
        public Action LevelSelectedAction;
        private GeneralController _controllers;
        private PopupController _popupController;
        private ApplicationController _applicationController;

        private void Awake()
        {
            _popupController = FindObjectOfType<PopupController>();
            _controllers = FindObjectOfType<GeneralController>();
            _applicationController = FindObjectOfType<ApplicationController>();
            _userData = FindObjectOfType<UserData>();
            // UserData must be set up for this pack before InitButtons queries unlock and pass
            // state.
            _userData.InitPack(_packId, _levelButtons.Length, _unlockedLevelInitialCount - 1);
            InitButtons();
        }

        void Start()
        {
            InitButtonsText();
        }

        /// <summary>
        /// Passes each button its pack, index and unlock state, plus the same price label for every
        /// button.
        /// </summary>
        private void InitButtonsText()
        {
            for (int i = 0; i < _levelButtons.Length; i++)
            {
                var isUnlocked = _userData.IsLevelUnlocked(_packId, i);
                _levelButtons[i].GetComponent<LevelButtonController>().SetId(_packId, i, isUnlocked);
                _levelButtons[i].GetComponent<LevelButtonController>().SetBuyButtonText(GetUnlockKeyButtonCurrency());
            }
        }

        /// <summary>
        /// Builds a label from the currency and whichever price applies: the unlock-key price when
        /// keys can be bought, else the premium price. For example, "USD" with 0.99 gives "USD
        /// 0.99".
        /// </summary>
        private string GetUnlockKeyButtonCurrency()
        {
            var currency = _controllers.InAppPurchase.GetUnlockKeyCurrency();
            float price;
            if (_applicationController.IsPurchaseUnlockKeyAvailable())
            {
                price = _controllers.InAppPurchase.GetUnlockKeyPrice();
            }
            else
            {
                price = _controllers.InAppPurchase.GetPremiumVersionPrice();
            }
            return currency + " " + price;
        }

        /// <summary>
        /// Reparents the given UI under the first scene and resets its scale to 1, so a parent with
        /// a different scale does not stretch it.
        /// </summary>
        public void SetUiButtons(GameObject uiButtons)
        {
            uiButtons.transform.SetParent(_firstScene.transform);
            uiButtons.transform.localScale = new Vector3(1, 1, 1);
        }

        public void InitButtons()
        {
            // A premium user gets the next level unlocked only when every check passes: premium is
            // available and owned, the last unlocked level is not the pack's final one and is
            // passed, and the next level is still locked.
            var lastUnlockLevelId = _userData.GetLastUnlockLevelId(_packId);
            //premium version unlocks the level after the last passed one
            if (_applicationController.IsPremiumVersionAvailable()
                && _userData.IsPremiumVersion 
                && !_userData.IsLastLevel(_packId, lastUnlockLevelId) 
                && _userData.IsLevelPassed(_packId, lastUnlockLevelId) 
                && !_userData.IsLevelUnlocked(_packId, lastUnlockLevelId + 1))
            {
                _userData.UnlockNextLevel(_packId);
            }

            //clear listeners
            if (_purchaseButton != null)
            {
                _purchaseButton.onClick.RemoveListener(BuyLevelUnlockKey);
            }            

            // Resets every button's listeners and lock visuals before any purchase button is set
            // up, so the purchase setup below is not overwritten.
            for (int i = 0; i < _levelButtons.Length; i++)
            {
                SetUnlockedLevelDataToButton(i);
            }

            InitButtonsText();
            //change listeners
            if (!_applicationController.IsPurchaseAvailable() || !_applicationController.IsPremiumVersionAvailable() || _userData.IsPremiumVersion)
            {
                return;
            }
            // Read again because the premium unlock above may have moved it forward.
            lastUnlockLevelId = _userData.GetLastUnlockLevelId(_packId);
            // Stops when the pack's final level is unlocked, since nothing follows to buy, or when
            // the index is 0 or less.
            if (_userData.IsLastLevel(_packId, lastUnlockLevelId) || lastUnlockLevelId <= 0)
            {
                return;
            }
            // Offers a purchase only when the last unlocked level is passed and the next one
            // cannot be unlocked by play; with last unlocked 4 passed, button 5 becomes the
            // purchase button.
            if (_userData.IsLevelPassed(_packId, lastUnlockLevelId) && !_userData.IsCanUnlockLevel(_packId, lastUnlockLevelId + 1))
            {
                _purchaseButton = _levelButtons[lastUnlockLevelId + 1];
                _purchaseButton.onClick.RemoveAllListeners();
                // Removing before adding keeps a single BuyAction subscription when InitButtons
                // runs more than once.
                _purchaseButton.gameObject.GetComponent<LevelButtonController>().BuyAction -= BuyLevelUnlockKey;
                _purchaseButton.gameObject.GetComponent<LevelButtonController>().EnableKey();
                // Locked buttons are not interactable after the reset loop, so this must be turned
                // back on for the purchase button to take clicks.
                _purchaseButton.interactable = true;
                _purchaseButton.gameObject.GetComponent<LevelButtonController>().ShowUnlockContent();
                _purchaseButton.gameObject.GetComponent<LevelButtonController>().BuyAction += BuyLevelUnlockKey;
            }
        }

        /// <summary>
        /// Clears the button's old listeners, then either makes it clickable with its stats or
        /// locks it.
        /// </summary>
        private void SetUnlockedLevelDataToButton(int i)
        {
            Button levelButton = _levelButtons[i];
            levelButton.onClick.RemoveAllListeners();
            var levelButtonController = levelButton.gameObject.GetComponent<LevelButtonController>();
            if (_userData.IsLevelUnlocked(_packId, i))
            {
                levelButton.interactable = true;
                // The lambda captures this call's own parameter, so each button reports its own
                // index when clicked.
                levelButton.onClick.AddListener(() => LevelButtonClickHandler(i));
                // The arrow appears only on the button of the last played level in this pack.
                var showArrow = _userData.GetLastPlayedLevelId(_packId) == i;
                var passPercent = _userData.GetLevelPassedDistancePercent(_packId, i);
                var dieCount = _userData.GetLevelDieCount(_packId, i);
                levelButtonController.Unlocked(showArrow, passPercent, dieCount);
            }
            else
            {
                levelButton.interactable = false;
                levelButtonController.Locked();
            }
        }

        /// <summary>
        /// Records the level before raising the event, so handlers read the new last played level.
        /// </summary>
        public void LevelButtonClickHandler(int level)
        {
            _userData.SetLastPlayedLevel(_packId, level);

            if (LevelSelectedAction != null)
            {
                LevelSelectedAction();
            }
        }

        /// <summary>
        /// Buys an unlock key when key purchase is available; otherwise shows the premium offer
        /// instead.
        /// </summary>
        private void BuyLevelUnlockKey()
        {
            if (_applicationController.IsPurchaseUnlockKeyAvailable())
            {
                _controllers.InAppPurchase.PurchaseUnlockLevelKeyProduct();
            }
            else
            {
                _controllers.Popup.ShowPopupPremium();
            }
        }

        public void SelectLevelButton(int level)
        {
            _levelButtons[level].Select();
        }

        public int GetButtonsCount()
        {
            return _levelButtons.Length;
        }
    }
}
