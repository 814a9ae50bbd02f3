/*
 * Handles iOS StoreKit purchases for a remove-ads product, a level key and three coin packs.
 * Connect subscribes to the purchase manager's static events and loads the store. The public
 * Purchase methods only start a purchase. The outcome arrives later in OnTransactionComplete,
 * which grants the item through the base class, reports the sale to analytics and closes the
 * loading popup.
 */
using UnityEngine;
using Assets._Scripts.Data;

namespace Assets._Scripts.Store
{
    public class IosInAppPurchase : InAppPurchase {
        private const string RemoveAdsId = "com.miridex.parallyzed.removeads";
        private const string UnlockLevelKeyId = "com.miridex.parallyzed.key";
        private const string CoinsPack1Id = "com.miridex.parallyzed.coinpack1";
        private const string CoinsPack2Id = "com.miridex.parallyzed.coinpack2";
        private const string CoinsPack3Id = "com.miridex.parallyzed.coinpack3";

        public IosInAppPurchase(GeneralController controllers, UserData userData) : base(controllers, userData){
        }

        public override void Connect( ) {
            // Subscribe before LoadStore so that the init and transaction callbacks it triggers
            // are not missed.
            IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
            IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
            IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;

            ISN_Singleton<IOSInAppPurchaseManager>.Instance.LoadStore(false);
        }
        
        private void OnStoreKitInitComplete(ISN_Result isnResult) {
            // Unsubscribes itself, so this handler runs for one init result only; the result is
            // just logged.
            IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;

            if (isnResult.IsSucceeded) {
                Debug.Log("Inited successfully, " + "Available products count: " + ISN_Singleton<IOSInAppPurchaseManager>.Instance.Products.Count);
            } else {
                Debug.Log("StoreKit Init Failed.  Error code: " + isnResult.Error.Code + "\n" + "Error description:" + isnResult.Error.Description);
            }
        }

        private void OnTransactionComplete(IOSStoreKitResult iosStoreKitResult) {
            Debug.Log("OnTransactionComplete: " + iosStoreKitResult.ProductIdentifier);
            Debug.Log("OnTransactionComplete: state: " + iosStoreKitResult.State);

            switch (iosStoreKitResult.State) {
                case InAppPurchaseState.Purchased:
                    // The product identifier picks the grant method and the analytics item id; an
                    // identifier that matches none of the five is not granted or tracked.
                    if (iosStoreKitResult.ProductIdentifier == RemoveAdsId) {
                        PurchaseRemoveAdsSuccessed();
                        TrackProdutcPurchaseSuccess(iosStoreKitResult, General, RemoveAds);
                    }
                    else if (iosStoreKitResult.ProductIdentifier == UnlockLevelKeyId) {
                        ConsumeUnlockLevelKey();

                        // Tracks the key under the last unlocked level of the last played pack;
                        // for example, level id 5 gives "key_5".
                        string imetId = "key_" + _userData.GetLastUnlockLevelId(_userData.LastPlayedPackId);
                        TrackProdutcPurchaseSuccess(iosStoreKitResult, Key, imetId);
                    }
                    else if (iosStoreKitResult.ProductIdentifier == CoinsPack1Id) {
                        ConsumeCoinsPack1();
                        TrackProdutcPurchaseSuccess(iosStoreKitResult, CoinsPack, CoinsPack1);
                    }
                    else if (iosStoreKitResult.ProductIdentifier == CoinsPack2Id) {
                        ConsumeCoinsPack2();
                        TrackProdutcPurchaseSuccess(iosStoreKitResult, CoinsPack, CoinsPack2);
                    }
                    else if (iosStoreKitResult.ProductIdentifier == CoinsPack3Id) {
                        ConsumeCoinsPack3();
                        TrackProdutcPurchaseSuccess(iosStoreKitResult, CoinsPack, CoinsPack3);
                    }
                    break;
                case InAppPurchaseState.Restored:
                    // Only remove-ads is granted again on restore; restored results for other
                    // products are ignored.
                    if (iosStoreKitResult.ProductIdentifier == RemoveAdsId) {
                        PurchaseRemoveAdsSuccessed();
                    }
                    break;
                case InAppPurchaseState.Deferred:
                    break;
                case InAppPurchaseState.Failed:
                    Debug.Log("Transaction failed with error, code: " + iosStoreKitResult.Error.Code);
                    Debug.Log("Transaction failed with error, description: " + iosStoreKitResult.Error.Description);
                    ShowNativeSomethingWentWrongPopup();
                    break;
            }

            // Runs after every state, including Deferred and unmatched products, so the loading
            // popup is always closed once a transaction result arrives.
            _controllers.Popup.HideLoadingPopup();
        }

        private void TrackProdutcPurchaseSuccess(IOSStoreKitResult iosStoreKitResult, string itemType, string imetId) {
            IOSProductTemplate product = ISN_Singleton<IOSInAppPurchaseManager>.Instance.GetProductById(iosStoreKitResult.ProductIdentifier);
            // Converts millionths of a currency unit to hundredths, dropping any remainder through
            // integer division. For example, 990000 micros gives 99.
            int amountRealCurrency = product.PriceInMicros / 10 / 1000;
            // The active scene name goes in as the cart type, and the store receipt is sent with
            // an empty signature.
            _controllers.Analytics.PurchaseSuccessEvent(product.CurrencyCode, amountRealCurrency, itemType, imetId, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, iosStoreKitResult.Receipt, string.Empty);
        }

        private void OnRestoreComplete(IOSStoreKitRestoreResult obj) {
        }

        private void ShowNativeSomethingWentWrongPopup() {
            IOSNativePopUpManager.showMessage("Oops...", "Something Went Wrong.", "OK");
        }

        private void Purchase(string productId) {
            // Only starts the purchase; granting and tracking happen when OnTransactionComplete
            // receives the result.
            ISN_Singleton<IOSInAppPurchaseManager>.Instance.BuyProduct(productId);
        }
        
        public override void RestorePurchases() {
            ISN_Singleton<IOSInAppPurchaseManager>.Instance.RestorePurchases();
        }

        public override void PurchaseRemoveAdsProduct() {
            Purchase(RemoveAdsId);
        }

        public override void PurchaseUnlockLevelKeyProduct() {
            Purchase(UnlockLevelKeyId);
        }

        public override void PurchaseCoinsPack1() {
            Purchase(CoinsPack1Id);
        }

        public override void PurchaseCoinsPack2() {
            Purchase(CoinsPack2Id);
        }

        public override void PurchaseCoinsPack3() {
            Purchase(CoinsPack3Id);
        }
    }
}
