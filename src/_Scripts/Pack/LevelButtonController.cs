/*
 * Sets one button's child objects from calls made by its page. Unlocked or Locked sets the visible
 * state, EnableKey then swaps the lock for the key, and clicks on the buy button are forwarded
 * through BuyAction.
 */
using System;
using Assets._Scripts.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts.Pack
{
    /// <summary>
    /// One level button of the level-select page: its caption, lock, last-played arrow, progress
    /// and the unlock-key offer.
    /// </summary>
    public class LevelButtonController : MonoBehaviour
    {
        [SerializeField]
        private Text _levelText;
        [SerializeField]
        private Text _percentText;
        [SerializeField]
        private Text _dieCountText;
        [SerializeField]
        private GameObject _arrow;
        [SerializeField]
        private GameObject _lock;
        [SerializeField]
        private GameObject _key;
        [SerializeField]
        private GameObject _unlockContent;
        [SerializeField]
        private Button _buyButton;
        [SerializeField]
        private Text _buyButtonText;

        /// <summary>
        /// Set by the owning page; a click does nothing while it is null.
        /// </summary>
        public Action BuyAction;

        private void Awake()
        {
            // Subscribed once in Awake, so every later click goes through DispatchBuyAction.
            _buyButton.onClick.AddListener(DispatchBuyAction);
        }

        /// <summary>
        /// The level caption is shown on unlocked buttons only.
        /// </summary>
        public void SetId(int packId, int levelId, bool isUnlocked)
        {
            _levelText.text = LevelText.GetById(packId, levelId, false);
            _levelText.gameObject.SetActive(isUnlocked);
        }

        public void SetBuyButtonText(string text)
        {
            _buyButtonText.text = text;
        }

        public void Unlocked(bool showArrow, int passPercent, int dieCount)
        {
            SetState(false, showArrow);
            // Example: 45 shows as "45%".
            _percentText.text = passPercent + "%";
            _dieCountText.text = dieCount.ToString();
        }

        public void Locked()
        {
            SetState(true, false);
        }

        /// <summary>
        /// The key takes the lock's place on the level that can be bought.
        /// </summary>
        public void EnableKey()
        {
            // Call this after Locked, because SetState hides the key on every state change.
            _lock.SetActive(false);
            _key.SetActive(true);
        }

        public void ShowUnlockContent()
        {
            _unlockContent.SetActive(true);
        }

        /// <summary>
        /// Every state call resets the key and the unlock content, so a button reused for another
        /// level keeps nothing from its previous state.
        /// </summary>
        private void SetState(bool isLocked, bool showArrow)
        {
            _lock.SetActive(isLocked);
            _key.SetActive(false);
            _unlockContent.SetActive(false);
            _arrow.SetActive(showArrow);
            _percentText.gameObject.SetActive(!isLocked);
            _dieCountText.gameObject.SetActive(!isLocked);
        }

        private void DispatchBuyAction()
        {
            if (null != BuyAction)
            {
                BuyAction();
            }
        }
    }
}
