using Assets._Scripts.Popup;
using Assets._Scripts.Store;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.Editor;

namespace Example.Scenes
{
    /// <summary>
    /// The PopupController and its popups, persistent across scenes: one hidden popup per Show method.
    /// </summary>
    public static class Popups
    {
        public static void Build()
        {
            var root = Make("PopupController");
            Add<Canvas>(root);
            var c = Add<PopupController>(root, ("_reviveCoinsPrice", 10), ("_popupTutorialHedgehogMaxCount", 2));
            var store = Object.FindObjectOfType<InAppPurchaseController>();
            Popup(c, "_popupCrossPromo", "Our other game", ("ButtonClose", c.FailCloseButtonClick));
            var revive = Popup(c, "_popupRevive", "Continue?", ("ButtonVideo", c.ReviveVideoButtonClick),
                ("ButtonCoins", c.ReviveCoinsButtonClick), ("ButtonClose", c.ReviveCloseButtonClick));
            Set(c, "_revivePercentText", Text("Percent", revive.transform));
            Set(c, "_reviveCoinsButton", revive.transform.Find("ButtonCoins").GetComponent<Button>());
            var failed = Popup(c, "_popupLevelFailed", "Level failed", ("ButtonRestart", c.RestartButtonClick), ("ButtonMenu", c.MenuButtonClick));
            Set(c, "_levelFailedPercentText", Text("Percent", failed.transform));
            Set(c, "_levelFailedAttemptsText", Text("Attempts", failed.transform));
            var win = Popup(c, "_popupLevelWin", "Level complete", ("ButtonNext", c.NextButtonClick),
                ("ButtonRestart", c.RestartButtonClick), ("ButtonMenu", c.MenuButtonClick));
            Set(c, "_levelWinAttemptsText", Text("Attempts", win.transform));
            Popup(c, "_popupPremium", "All levels", ("ButtonClose", c.PremiumCloseButtonClick));
            Add<PopupTutorialController>(Popup(c, "_popupTutorial", "Right: switch, left: jump", ("ButtonOk", c.TutorialCloseButtonClick)));
            Add<PopupEndTutorialController>(Popup(c, "_popupTutorialEnd", "Tutorial done", ("ButtonOk", c.TutorialEndCloseButtonClick)));
            Popup(c, "_popupTutorialHedgehogJump", "Jump over the hedgehog", ("ButtonOk", c.FailCloseButtonClick));
            Popup(c, "_popupRate", "Rate the game", ("ButtonClose", c.RateCloseButtonClick));
            Popup(c, "_popupSettings", "Settings", ("ButtonRemoveAds", () => { c.ShowPopupLoading(); store.PurchaseRemoveAdsProduct(); }),
                ("ButtonRestore", store.RestorePurchases), ("ButtonClose", () => c.HidePopup()));
            Popup(c, "_popupPurchaseCoins", "Coins",
                ("ButtonCoinsPack1", () => { c.ShowPopupLoading(); store.PurchaseCoinsPack1(); }),
                ("ButtonCoinsPack2", () => { c.ShowPopupLoading(); store.PurchaseCoinsPack2(); }),
                ("ButtonCoinsPack3", () => { c.ShowPopupLoading(); store.PurchaseCoinsPack3(); }),
                ("ButtonClose", () => c.HidePopup()));
            Popup(c, "_popupPause", "Paused", ("ButtonResume", c.PauseCloseButtonClick));
            Popup(c, "_popupLoading", "Loading");
        }

        /// <summary>A hidden popup named after its field, with a title and buttons.</summary>
        private static GameObject Popup(PopupController c, string field, string title, params (string Name, UnityAction Click)[] buttons)
        {
            var popup = Make(char.ToUpper(field[1]) + field.Substring(2), c.transform);
            Text("Title", popup.transform, title);
            foreach (var (name, click) in buttons)
            {
                Button(name, popup.transform, click);
            }
            popup.SetActive(false);
            Set(c, field, popup);
            return popup;
        }
    }
}
