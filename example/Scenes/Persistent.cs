using System.Reflection;
using Assets._Scripts;
using Assets._Scripts.Control;
using Assets._Scripts.Data;
using Assets._Scripts.GameServices;
using Assets._Scripts.Popup;
using Assets._Scripts.Store;
using Assets._Scripts.Tester;
using Assets._Scripts.Util;
using UnityEngine;
using UnityEngine.UI;
using static Example.Editor;

namespace Example.Scenes
{
    /// <summary>
    /// The objects of the first scene that live across scene loads, with their inspector values.
    /// </summary>
    public static class Persistent
    {
        public static void Build()
        {
            // Controllers that don't keep themselves across scene loads live under the persistent GeneralController.
            var general = Make("GeneralController");
            Add<GeneralController>(general, ("_text", Text("DebugText", general.transform)));
            Add<ApplicationController>(Make("ApplicationController"),
                ("_isTestMode", false), ("_isPopupReviveAvailable", true), ("_isCoinsAvailable", true),
                ("_isPremiumVersionAvailable", true), ("_isPurchaseAvailable", true), ("_isPurchaseUnlockKeyAvailable", true));
            Add<UserData>(Make("UserData"));
            Add<NativesController>(Make("NativesController"));
            Add<AchievementsController>(Make("AchievementsController", general.transform));
            Add<LeaderboardController>(Make("LeaderboardController", general.transform));
            Add<WizzoController>(Make("WizzoController"));
            Add<GooglePlaySaveController>(Make("GooglePlaySaveController", general.transform));
            Add<ICloudSaveController>(Make("ICloudSaveController", general.transform));
            Add<InAppPurchaseController>(Make("InAppPurchaseController", general.transform), ("_unlockKeyProductId", ProductId("UnlockLevelKeyId")));
            BuildStoreProducts();
            Add<EconomyController>(Make("EconomyController"), ("_firstCompleteReward", 10), ("_replayCompleteReward", 2));
            Add<AnalyticsController>(Make("AnalyticsController"));
            Add<AdController>(Make("AdController"), ("_publisherId", "example-publisher"), ("_attemptCountForAd", 3), ("_dieCountForVideo", 2));
            var audio = Make("AudioController");
            Add<AudioController>(audio,
                ("_musicSource", Add<AudioSource>(Make("Music", audio.transform))),
                ("_soundSource", Add<AudioSource>(Make("Sound", audio.transform))),
                ("_ingameMusic", new AudioClip { name = "IngameMusic" }),
                ("_batSound", new AudioClip { name = "Bat" }),
                ("_spiderPassSound", new AudioClip { name = "Spider" }),
                ("_firePassSound", new AudioClip { name = "Fire" }),
                ("_jugglerPassSound", new AudioClip { name = "Juggler" }));
            Add<RecordController>(Make("RecordController"));
            Add<OneSignalController>(Make("OneSignalController"));
            Add<GesturesController>(Make("GesturesController"), ("_minDelta", 20f));
            Add<FPSDisplay>(Make("FPSDisplay"));
            var tester = Make("Tester");
            // The popup cycler is shown only in test mode (the example's testmode command).
            Button("ButtonTestPopup", tester.transform, Add<TestPopupController>(tester).Show).gameObject.SetActive(false);
            Add<TesterController>(tester);
            BuildLoadingScreen();
            Popups.Build();
        }

        /// <summary>The store's id of a product, as the store class declares it.</summary>
        public static string ProductId(string constName)
        {
            return (string)typeof(IosInAppPurchase).GetField(constName, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>What the store server sells: the five products and their prices.</summary>
        private static void BuildStoreProducts()
        {
            var store = IOSInAppPurchaseManager.Instance;
            store.AddProduct(ProductId("RemoveAdsId"), "USD", 2990000);
            store.AddProduct(ProductId("UnlockLevelKeyId"), "USD", 990000);
            store.AddProduct(ProductId("CoinsPack1Id"), "USD", 990000);
            store.AddProduct(ProductId("CoinsPack2Id"), "USD", 1990000);
            store.AddProduct(ProductId("CoinsPack3Id"), "USD", 4990000);
        }

        private static void BuildLoadingScreen()
        {
            var root = Make("LoadingScreenController");
            Add<Canvas>(root);
            var screen = Make("LoadingScreen", root.transform);
            var image = Add<Image>(Make("Fade", screen.transform), ("color", new Color(0, 0, 0, 0)));
            var caption = Text("Caption", screen.transform);
            caption.gameObject.SetActive(false);
            screen.SetActive(false);
            Add<LoadingScreenController>(root, ("_loadingScreen", screen), ("_image", image), ("_text", caption));
        }
    }
}
