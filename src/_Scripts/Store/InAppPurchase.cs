/*
 * Base class for a platform store. Subclasses implement connecting, restoring and the purchase
 * calls, and call the protected grant methods when a purchase succeeds. Each grant changes
 * UserData and then saves it, so a granted purchase is stored at once.
 */
using Assets._Scripts.Data;
using Assets._Scripts.Pack;
using UnityEngine;

namespace Assets._Scripts.Store
{
    /// <summary>
    /// A store: its products, and what a paid one grants.
    /// </summary>
    public abstract class InAppPurchase
    {
        /// <summary>
        /// Product names shared with subclasses; any mapping to store product ids is left to them.
        /// </summary>
        protected const string General = "General";
        protected const string Key = "Key";
        protected const string CoinsPack = "CoinsPack";
        protected const string RemoveAds = "RemoveAds";
        protected const string CoinsPack1 = "CoinsPack1";
        protected const string CoinsPack2 = "CoinsPack2";
        protected const string CoinsPack3 = "CoinsPack3";

        /// <summary>
        /// Coins granted by each pack: 100, 300 and 1000.
        /// </summary>
        private const int CoinsPack1Amount = 100;
        private const int CoinsPack2Amount = 300;
        private const int CoinsPack3Amount = 1000;

        protected GeneralController _controllers;
        protected UserData _userData;

        protected InAppPurchase(GeneralController controllers, UserData userData)
        {
            _controllers = controllers;
            _userData = userData;
        }

        public abstract void Connect();
        public abstract void RestorePurchases();
        public abstract void PurchaseRemoveAdsProduct();
        public abstract void PurchaseUnlockLevelKeyProduct();
        public abstract void PurchaseCoinsPack1();
        public abstract void PurchaseCoinsPack2();
        public abstract void PurchaseCoinsPack3();

        protected void PurchaseRemoveAdsSuccessed()
        {
            _userData.NoAdsBought = true;
            _userData.Save();
        }

        /// <summary>
        /// Unlocks the next level of the last played pack and refreshes the level buttons.
        /// </summary>
        protected void ConsumeUnlockLevelKey()
        {
            // Only the next level of the last played pack is unlocked. Every PackController in the
            // loaded scenes then rebuilds its buttons, so the unlock shows without a reload.
            _userData.UnlockNextLevel(_userData.LastPlayedPackId);
            foreach (var pack in Object.FindObjectsOfType<PackController>())
            {
                pack.InitButtons();
            }
            _userData.Save();
        }

        protected void ConsumeCoinsPack1()
        {
            AddCoins(CoinsPack1Amount);
        }

        protected void ConsumeCoinsPack2()
        {
            AddCoins(CoinsPack2Amount);
        }

        protected void ConsumeCoinsPack3()
        {
            AddCoins(CoinsPack3Amount);
        }

        /// <summary>
        /// The coins are saved right after they are added.
        /// </summary>
        private void AddCoins(int amount)
        {
            _userData.AddCoins(amount);
            _userData.Save();
        }
    }
}
