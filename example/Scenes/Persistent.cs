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
            var general = Make("GeneralController");
            Add<GeneralController>(general, ("_text", Text("DebugText", general.transform)));
            Add<ApplicationController>(Make("ApplicationController"),
                ("_isTestMode", false), ("_isPopupReviveAvailable", true), ("_isCoinsAvailable", true),
                ("_isPremiumVersionAvailable", true), ("_isPurchaseAvailable", true), ("_isPurchaseUnlockKeyAvailable", true));
            Add<UserData>(Make("UserData"));
            Add<NativesController>(Make("NativesController"));
            Add<AchievementsController>(Make("AchievementsController"));
            Add<LeaderboardController>(Make("LeaderboardController"));
            Add<WizzoController>(Make("WizzoController"));
            Add<GooglePlaySaveController>(Make("GooglePlaySaveController"));
            Add<ICloudSaveController>(Make("ICloudSaveController"));
            Add<InAppPurchaseController>(Make("InAppPurchaseController"));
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
            Add<TestPopupController>(tester);
            Add<TesterController>(tester);
            BuildLoadingScreen();
            Popups.Build();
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
