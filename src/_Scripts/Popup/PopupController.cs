using System;
using UnityEngine;

namespace Assets._Scripts.Popup
{
    /// <summary>
    /// Shows the game's popups, one at a time.
    /// </summary>
    public class PopupController : MonoBehaviour
    {
        public GameController GameController { get; set; }

        public bool IsPopupShown() { throw new NotImplementedException(); }
        public GameObject CurrentPopup() { throw new NotImplementedException(); }
        public void HidePopup(Action hiddenCallback = null) { throw new NotImplementedException(); }
        public void HideLoadingPopup() { throw new NotImplementedException(); }
        public bool IsCrossPromoPopupCanShown() { throw new NotImplementedException(); }
        public bool IsRatePopupCanShown() { throw new NotImplementedException(); }
        public bool IsPopupTutorialHedgehogJumpCanBeShown() { throw new NotImplementedException(); }
        public void ShowPopupCrossPromo() { throw new NotImplementedException(); }
        public void ShowPopupRevive(int percentLeft) { throw new NotImplementedException(); }
        public void ShowPopupLevelFailed(int percent, int attemptCount) { throw new NotImplementedException(); }
        public void ShowPopupLevelWin(int attemptCount) { throw new NotImplementedException(); }
        public void ShowPopupPremium() { throw new NotImplementedException(); }
        public void ShowPopupTutorial() { throw new NotImplementedException(); }
        public void ShowPopupTutorialEnd() { throw new NotImplementedException(); }
        public void ShowPopupTutorialHedgehogJump() { throw new NotImplementedException(); }
        public void ShowPopupRate() { throw new NotImplementedException(); }
        public void ShowPopupSettings() { throw new NotImplementedException(); }
        public void ShowPopupPurchaseCoins() { throw new NotImplementedException(); }
        public void ShowPopupPause() { throw new NotImplementedException(); }
    }
}
