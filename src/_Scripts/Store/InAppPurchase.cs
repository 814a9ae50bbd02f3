using System;
using Assets._Scripts.Data;

namespace Assets._Scripts.Store
{
    /// <summary>
    /// A store: its products, and what a paid one grants.
    /// </summary>
    public abstract class InAppPurchase
    {
        protected const string General = "General";
        protected const string Key = "Key";
        protected const string CoinsPack = "CoinsPack";
        protected const string RemoveAds = "RemoveAds";
        protected const string CoinsPack1 = "CoinsPack1";
        protected const string CoinsPack2 = "CoinsPack2";
        protected const string CoinsPack3 = "CoinsPack3";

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

        protected void PurchaseRemoveAdsSuccessed() { throw new NotImplementedException(); }
        protected void ConsumeUnlockLevelKey() { throw new NotImplementedException(); }
        protected void ConsumeCoinsPack1() { throw new NotImplementedException(); }
        protected void ConsumeCoinsPack2() { throw new NotImplementedException(); }
        protected void ConsumeCoinsPack3() { throw new NotImplementedException(); }
    }
}
