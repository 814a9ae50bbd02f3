using Assets._Scripts.Data;
using UnityEngine;

namespace Assets._Scripts.Store
{
    /// <summary>
    /// Creates and connects the store, gives the level buttons the unlock key's price and passes
    /// purchases on to the store.
    /// </summary>
    public class InAppPurchaseController : MonoBehaviour
    {
        [SerializeField]
        private string _unlockKeyProductId;

        private InAppPurchase _inAppPurchase;

        private void Start()
        {
            _inAppPurchase = new IosInAppPurchase(FindObjectOfType<GeneralController>(), FindObjectOfType<UserData>());
            _inAppPurchase.Connect();
        }

        public string GetUnlockKeyCurrency()
        {
            return UnlockKey().CurrencyCode;
        }

        public float GetUnlockKeyPrice()
        {
            return UnlockKey().PriceInMicros / 1000000f;
        }

        /// <summary>
        /// No store product sells the premium version, so it has no price.
        /// </summary>
        public float GetPremiumVersionPrice()
        {
            return 0f;
        }

        public void PurchaseUnlockLevelKeyProduct()
        {
            _inAppPurchase.PurchaseUnlockLevelKeyProduct();
        }

        public void PurchaseRemoveAdsProduct()
        {
            _inAppPurchase.PurchaseRemoveAdsProduct();
        }

        public void PurchaseCoinsPack1()
        {
            _inAppPurchase.PurchaseCoinsPack1();
        }

        public void PurchaseCoinsPack2()
        {
            _inAppPurchase.PurchaseCoinsPack2();
        }

        public void PurchaseCoinsPack3()
        {
            _inAppPurchase.PurchaseCoinsPack3();
        }

        public void RestorePurchases()
        {
            _inAppPurchase.RestorePurchases();
        }

        private IOSProductTemplate UnlockKey()
        {
            return IOSInAppPurchaseManager.Instance.GetProductById(_unlockKeyProductId);
        }
    }
}
