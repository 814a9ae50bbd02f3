/*
 * Sends game events to GameAnalytics and persists across scene loads. Level start, win and lose
 * events come from the GameController's actions once it is assigned. Popup, revive and purchase
 * events are sent by direct calls from other code. Coin flows are reported as resource events:
 * purchases, level completion and install are sources, and revives are sinks.
 */
using GameAnalyticsSDK;
using UnityEngine;

namespace Assets._Scripts.Util
{
    public class AnalyticsController : MonoBehaviour 
    {
        private const string PackName = "Pack";
        private const string Level = "Level";
        private const string CurrencyCoins = "Coins";

        private const string ItemTypeIAP = "IAP";
        private const string ItemTypeRevive = "Revive";
        private const string ItemTypeLevelComplete = "LevelComplete";
        private const string ItemTypeInstall = "Install";

        private const string ItemIdLevelPassed = "Passed";
        private const string ItemIdLevelReply = "Reply";
        private const string ItemIdLevelInitial = "Initial";

        private GameController _gameController;

        public GameController GameController{
            // Assign once per controller. Each assignment adds the three handlers again, and a
            // previously assigned controller keeps its subscriptions.
            set {
                _gameController = value;
                _gameController.LevelStartAction += SendLevelStartEvent;
                _gameController.LevelWinAction += SendLevelWinEvent;
                _gameController.LevelLoseAction += SendLevelLoseEvent;
            }
        }

        #region Unity lifecycle

        private void Awake() {
            DontDestroyOnLoad (gameObject);
        }

        #endregion

        private static void SendLevelStartEvent(int packId, int levelId){
            // Progression names are built from the ids; pack 2, level 5 sends "Pack2" and
            // "Level5".
            GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, PackName + packId, Level + levelId);
        }

        private void SendLevelWinEvent(int packId, int levelId, int percent){
            // Win and lose events also carry the percent value passed in by the controller's
            // action.
            GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, PackName + packId, Level + levelId, percent);
        }

        private void SendLevelLoseEvent(int packId, int levelId, int percent){
            GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, PackName + packId, Level + levelId, percent);
        }

        public void SendPopupPremiumShowEvent(string sceneName) {
            GameAnalytics.NewDesignEvent ("premiumPopup:show:" + sceneName);
        }

        public void SendPopupPremiumCloseEvent(string sceneName) {
            GameAnalytics.NewDesignEvent ("premiumPopup:close:" + sceneName);
        }

        public void SendPopupPremiumBuyEvent() {
            GameAnalytics.NewDesignEvent ("premiumPopup:buy");
        }

        public void SendShowPopupReviveEvent(int packId, int levelId) {
            // Design events use colon-separated parts; pack 2, level 5 sends
            // "revivePopup:show:2:5". The button, close and timeout events below follow the same
            // pattern.
            GameAnalytics.NewDesignEvent ("revivePopup:show:" + packId + ":" + levelId);
        }

        public void SendVideoWatchedEvent(int packId, int levelId) {
            GameAnalytics.NewDesignEvent ("revivePopup:button:video:" + packId + ":" + levelId);
        }

        public void SendCoinsReviveEvent(int packId, int levelId) {
            GameAnalytics.NewDesignEvent ("revivePopup:button:coins:" + packId + ":" + levelId);
        }

        public void SendCloseReviveEvent(int packId, int levelId) {
            GameAnalytics.NewDesignEvent ("revivePopup:button:close:" + packId + ":" + levelId);
        }

        public void SendTimeOutReviveEvent(int packId, int levelId) {
            GameAnalytics.NewDesignEvent ("revivePopup:timeOut:" + packId + ":" + levelId);
        }

        public void PurchaseSuccessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature){
            // The purchase is reported as a business event with the given receipt and signature.
            // The same amount is then also logged as a Coins source for the item.
            GameAnalytics.NewBusinessEventGooglePlay (currency, amount, itemType, itemId, cartType, receipt, signature);
            TrackVirtualEconomyBalanceCoinsPackPurchase (amount, itemId);
        }

        private void TrackVirtualEconomyBalanceCoinsPackPurchase(int amount, string itemId){
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, CurrencyCoins, amount, ItemTypeIAP, itemId);
        }

        public void TrackVirtualEconomyBalanceRevivePopup(int amount){
            // Coins spent on a revive are logged as a sink, using "Revive" as both item type and
            // item id.
            GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, CurrencyCoins, amount, ItemTypeRevive, ItemTypeRevive);
        }

        public void TrackVirtualEconomyBalanceLevelComplete(int amount, bool isPassed){
            // isPassed chooses the item id: "Passed" when true and "Reply" when false.
            GameAnalytics.NewResourceEvent (GAResourceFlowType.Source, CurrencyCoins, amount, ItemTypeLevelComplete, isPassed ? ItemIdLevelPassed : ItemIdLevelReply);
        }

        public void TrackVirtualEconomyBalanceForInstall(int amount){
            GameAnalytics.NewResourceEvent (GAResourceFlowType.Source, CurrencyCoins, amount, ItemTypeInstall, ItemIdLevelInitial);
        }
    }
}
