using System.Text.RegularExpressions;
using Assets._Scripts.Data;
using Assets._Scripts.GameServices;
using Assets._Scripts.Popup;
using Assets._Scripts.Store;
using Example.Scenes;
using GameAnalyticsSDK;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sign-in, achievements, ads and the store, through the example's objects.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// Restores the previous writer in finally, so an action that throws cannot leave Console
        /// redirected for later tests.
        /// </summary>
        internal static string Output(Action action)
        {
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        private static int Interstitials(Action action)
        {
            // Counts only full "Interstitial Show" lines and accepts both line endings.
            return Regex.Matches(Output(action), @"Interstitial Show\r?\n").Count;
        }

        [Fact]
        public void ShowSignsInThenLoadsAchievementsLeaderboardsAndSaves()
        {
            using var game = new Game();
            game.Run("frames 2");
            // Only the next connect fails, so the following press connects normally.
            GooglePlayConnection.NextConnectResultCode = GP_ConnectionResultCode.NETWORK_ERROR;
            var failed = Output(() => game.Run("press AchievementsButton"));
            Assert.Contains("Connection failed with code: NETWORK_ERROR", failed);
            Assert.DoesNotContain("LoadAchievements", failed);

            var output = Output(() => game.Run("press LeaderboardButton"));
            Assert.True(GooglePlayConnection.Instance.IsConnected);
            Assert.Matches("Connected!(.|\n)*LoadAchievements(.|\n)*LoadLeaderBoards(.|\n)*LoadAvailableSavedGames", output);
            // Once connected, a press loads again without reconnecting.
            Assert.DoesNotContain("Connect ->", Output(() => game.Run("press AchievementsButton")));

            // One step completes Jump100, so a single jump unlocks it.
            GooglePlayManager.Instance.SetTotalSteps(new AchievementsId().Jump100, 1);
            Game.Find<UserData>().IncreaseJumpCount(1);
            Game.Find<AchievementsController>().UnlockCompleteLevelAchievement(2, 0);
            Assert.Equal(new[] { Wizzo.ACTION.ACHIEVEMENT, Wizzo.ACTION.ACHIEVEMENT }, Wizzo.Tracked);
        }

        [Fact]
        public void InterstitialAfterSetLossesWhereItMayContinueIntroAdWhenAvailableNoneOnceNoAdsBought()
        {
            using var game = new Game();
            game.Run("frames 2");
            var ad = Game.Find<AdController>();
            // Two counted losses in a row show nothing; the interstitial comes on the third.
            Assert.Equal(0, Interstitials(() => { ad.ShowAd(true); ad.ShowAd(true); }));
            // A loss passed as false does not advance the count.
            Assert.Equal(0, Interstitials(() => ad.ShowAd(false)));
            Assert.Equal(1, Interstitials(() => ad.ShowAd(true)));
            // The count starts over after each shown interstitial.
            Assert.Equal(0, Interstitials(() => { ad.ShowAd(true); ad.ShowAd(true); }));
            HZInterstitialAd.SetAvailable(false);
            // The third loss finds no ad available, so nothing is shown, but the next loss still
            // shows one.
            Assert.Equal(0, Interstitials(() => ad.ShowAd(true)));
            HZInterstitialAd.SetAvailable(true);
            Assert.Equal(1, Interstitials(() => ad.ShowAd(true)));
            HZInterstitialAd.SetAvailable(false);
            Assert.Equal(0, Interstitials(ad.ShowIntroAd));
            HZInterstitialAd.SetAvailable(true);
            // An intro ad asked for while none was available is shown once a fetch succeeds, and
            // only on that first fetch.
            Assert.Equal(1, Interstitials(HZInterstitialAd.Fetch));
            Assert.Equal(0, Interstitials(HZInterstitialAd.Fetch));

            // Once no-ads is bought, neither counted losses nor the intro ad show anything.
            Game.Find<UserData>().NoAdsBought = true;
            Assert.Equal(0, Interstitials(() =>
            {
                for (int i = 0; i < 6; i++)
                {
                    ad.ShowAd(true);
                }
                ad.ShowIntroAd();
            }));
        }

        private static Game LevelTwo()
        {
            var game = new Game();
            game.Run("frames 5");
            // Level 2 of pack 1 must be unlocked and last played for GameScene to open on it.
            Game.Find<UserData>().SetLevelUnlocked(1, 2);
            Game.Find<UserData>().SetLastPlayedLevel(1, 2);
            game.Run("scene GameScene", "frames 130");
            return game;
        }

        [Fact]
        public void RewardedVideoWatchedRevivesNotWatchedOrFailedEndsTheRunAndEachRunReachesAnalytics()
        {
            using var game = LevelTwo();
            var popups = Game.Find<PopupController>();
            var loseByVideo = new[] { "press ButtonLeft", "frames 230", "press ButtonVideo", "frames 30" };
            foreach (var result in new[] { HZIncentivizedAd.ResultIncomplete, HZIncentivizedAd.ResultFailed, HZIncentivizedAd.ResultComplete })
            {
                // Reset before each round so every run reaches the video offer from the same loss
                // count.
                Example.Editor.Set(Game.Find<AdController>(), "_dieCount", 2);
                HZIncentivizedAd.NextResult = result;
                Assert.Contains("Incentivized Show -> " + result, Output(() => game.Run(loseByVideo)));
                // Only a completed video revives; incomplete and failed ones leave the
                // level-failed popup up.
                Assert.Equal(HZIncentivizedAd.ResultComplete != result, popups.IsPopupShown() && "PopupLevelFailed" == popups.CurrentPopup().name);
                Assert.Equal(HZIncentivizedAd.ResultIncomplete != result, null != AndroidDialog.Last);
                game.Run("press ButtonRestart", "frames 130");
            }
            // Three runs start; the completed-video run is revived instead of failing, so only two
            // fail.
            Assert.Equal(3, GameAnalytics.Events.Count(e => e == "Progression Start Pack1 Level2"));
            Assert.Equal(2, GameAnalytics.Events.Count(e => e == "Progression Fail Pack1 Level2 42"));
        }

        [Fact]
        public void LevelAchievementAndScoreFromLevelIndexTwoOnAndroidAndIPhone()
        {
            using var game = new Game();
            game.Run("frames 2");
            var achievements = Game.Find<AchievementsController>();
            var leaderboard = Game.Find<LeaderboardController>();
            var achievementIds = new AchievementsId().CompleteLevelList;
            var leaderboardIds = new LeaderboardId().CompleteLevelList;

            // Level index 1 has no achievement or score, and a second argument other than 0 grants
            // nothing.
            achievements.UnlockCompleteLevelAchievement(1, 0);
            leaderboard.SubmitCompleteLevelScore(1, 5);
            achievements.UnlockCompleteLevelAchievement(3, 1);
            Assert.Empty(Wizzo.Tracked);
            // Unlocking twice is tracked once.
            achievements.UnlockCompleteLevelAchievement(3, 0);
            achievements.UnlockCompleteLevelAchievement(3, 0);
            leaderboard.SubmitCompleteLevelScore(3, 1234);
            // Entries are offset by two: index 3 uses list entry 1, index 2 uses entry 0.
            Assert.Equal(GPAchievementState.STATE_UNLOCKED, GooglePlayManager.Instance.GetAchievement(achievementIds[1]).State);
            Assert.Null(GooglePlayManager.Instance.GetAchievement(achievementIds[0]));
            Assert.Equal(new[] { Wizzo.ACTION.ACHIEVEMENT }, Wizzo.Tracked);
            Assert.Equal(1234, GooglePlayManager.Instance.GetBestScore(leaderboardIds[1]));
            Assert.Null(GooglePlayManager.Instance.GetBestScore(leaderboardIds[0]));

            game.Run("platform IPhonePlayer");
            achievements.UnlockCompleteLevelAchievement(2, 0);
            leaderboard.SubmitCompleteLevelScore(2, 1234);
            Game.Find<UserData>().IncreaseJumpCount(37);
            Assert.Equal(100f, GameCenterManager.GetAchievement(achievementIds[0]).Progress);
            // Game Center gets the score divided by 100: 1234 becomes 12.34.
            Assert.Equal(12.34, GameCenterManager.GetBestScore(leaderboardIds[0]));
            // 37 jumps of 200 give 37 / 200 × 100 = 18.5 percent.
            Assert.Equal(18.5f, GameCenterManager.GetAchievement(new AchievementsId().Jump200).Progress);
        }

        [Fact]
        public void PlatinumOnceEveryOtherAchievementIsUnlocked()
        {
            using var game = new Game();
            game.Run("frames 2");
            var achievements = Game.Find<AchievementsController>();
            var ids = new AchievementsId();
            var counters = new[] { ids.Die100, ids.Jump300, ids.Switch1000, ids.Airswitch50 };
            foreach (var id in counters)
            {
                // One step per counter, so a single event unlocks each.
                GooglePlayManager.Instance.SetTotalSteps(id, 1);
            }
            GooglePlayManager.Instance.SetTotalSteps(ids.Platinum, 100);
            var userData = Game.Find<UserData>();
            userData.IncrementLevelDieCount(0, 0);
            userData.IncreaseJumpCount(1);
            userData.IncreaseSwitchCount(1);
            // Indexes 2 to 15 unlock all fourteen level achievements.
            for (int level = 2; level <= 15; level++)
            {
                achievements.UnlockCompleteLevelAchievement(level, 0);
            }
            achievements.UnlockPlatinumAchievement();
            // Platinum gains no steps while Airswitch50 is still locked.
            Assert.Equal(0, GooglePlayManager.Instance.GetAchievement(ids.Platinum).CurrentSteps);

            userData.IncreaseAirSwitchCount(1);
            Assert.All(counters, id => Assert.Equal(GPAchievementState.STATE_UNLOCKED, GooglePlayManager.Instance.GetAchievement(id).State));
            achievements.UnlockPlatinumAchievement();
            Assert.Equal(GPAchievementState.STATE_UNLOCKED, GooglePlayManager.Instance.GetAchievement(ids.Platinum).State);
        }

        [Fact]
        public void PaidPurchaseOfEachProductGrantsItAndIsSaved()
        {
            using var game = new Game();
            game.Run("frames 2");
            var store = Game.Find<InAppPurchaseController>();
            var userData = Game.Find<UserData>();
            var pack = userData.LastPlayedPackId;
            var next = userData.GetLastUnlockLevelId(pack) + 1;
            var nextButton = EngineHost.SceneObjects.First(o => o.name == "Pack" + pack + "Level" + next).GetComponent<Button>();
            Action<string, Action> buy = (id, purchase) =>
            {
                // The purchase succeeds only if it is paid for first; see the unpaid test below.
                IOSInAppPurchaseManager.Instance.PayNextPurchase(Persistent.ProductId(id));
                purchase();
            };
            Assert.False(nextButton.interactable);
            var progress = PlayerPrefs.GetString("PackProgressionString");
            buy("UnlockLevelKeyId", store.PurchaseUnlockLevelKeyProduct);
            Assert.True(userData.IsLevelUnlocked(pack, next));
            Assert.True(nextButton.interactable);
            // The unlock must be written to the saved progression, not only held in memory.
            Assert.NotEqual(progress, PlayerPrefs.GetString("PackProgressionString"));

            buy("RemoveAdsId", store.PurchaseRemoveAdsProduct);
            Assert.Equal(1, PlayerPrefs.GetInt("NoAdsBought", 0));
            var coins = userData.Coins;
            foreach (var (id, purchase, amount) in new (string, Action, int)[] { ("CoinsPack1Id", store.PurchaseCoinsPack1, 100),
                ("CoinsPack2Id", store.PurchaseCoinsPack2, 300), ("CoinsPack3Id", store.PurchaseCoinsPack3, 1000) })
            {
                buy(id, purchase);
                coins += amount;
                Assert.Equal(coins, PlayerPrefs.GetInt("Coins", 0));
            }
            Assert.Null(IOSNativePopUpManager.LastMessage);
            // One key, one no-ads and three coin packs make five business events.
            Assert.Equal(5, GameAnalytics.Events.Count(e => e.StartsWith("Business USD")));
            Assert.Contains(GameAnalytics.Events, e => e.StartsWith("Business USD 99 Key key_" + next));
        }

        [Fact]
        public void UnpaidPurchaseShowsTheFailurePopupAndGrantsNothing()
        {
            using var game = new Game();
            game.Run("frames 2");
            var store = Game.Find<InAppPurchaseController>();
            var userData = Game.Find<UserData>();
            var pack = userData.LastPlayedPackId;
            var next = userData.GetLastUnlockLevelId(pack) + 1;
            var coins = userData.Coins;
            store.PurchaseRemoveAdsProduct();
            store.PurchaseUnlockLevelKeyProduct();
            store.PurchaseCoinsPack1();
            store.PurchaseCoinsPack2();
            store.PurchaseCoinsPack3();

            // Without a paid purchase, every product ends in this popup and grants nothing.
            Assert.Equal("Oops...: Something Went Wrong.", IOSNativePopUpManager.LastMessage);
            Assert.False(userData.NoAdsBought);
            Assert.False(userData.IsLevelUnlocked(pack, next));
            Assert.Equal(coins, userData.Coins);
        }
    }
}
