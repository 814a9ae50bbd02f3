/*
 * Plays levels in GameScene through PlayerTests.Play and follows the popups PopupController shows
 * at each outcome (revive, level failed, win, rate, premium, pause, tutorial tips, cross
 * promotion), together with the counts, coins and analytics events they leave in UserData and
 * GameAnalytics.Events. Tests drive the game by commands and read the popup through Current and
 * Texts. HitTheRock and Restart are shared command runs, and TestMode switches on the test buttons
 * before the scene loads.
 */
using Assets._Scripts;
using Assets._Scripts.Data;
using Assets._Scripts.Level;
using Assets._Scripts.Player.Actor;
using Assets._Scripts.Popup;
using Assets._Scripts.Tester;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.Editor;

namespace Tests
{
    /// <summary>
    /// The popups and the level's outcomes, through GameScene. Pack 1 level 2 has a rock at 42 %,
    /// a thorn the upper actor must switch away from, and the exit; level 3 is not free.
    /// </summary>
    public class PopupTests
    {
        /// <summary>
        /// A start press and 230 frames run pack 1 level 2 into its rock.
        /// </summary>
        private static readonly string[] HitTheRock = { "press ButtonLeft", "frames 230" };
        /// <summary>
        /// 130 frames give the restarted level time to load.
        /// </summary>
        private static readonly string[] Restart = { "press ButtonRestart", "frames 130" };

        private static string Current()
        {
            var popups = Game.Find<PopupController>();
            return popups.IsPopupShown() ? popups.CurrentPopup().name : "none";
        }

        private static string Texts()
        {
            var popup = Game.Find<PopupController>().CurrentPopup().transform;
            // Only direct children of the popup are read, and only those with a Text, joined by
            // single spaces, so texts nested deeper are left out.
            return string.Join(" ", popup.Cast<Transform>().Select(t => t.GetComponent<Text>()).Where(t => null != t).Select(t => t.text));
        }

        private static UserData Data()
        {
            return Game.Find<UserData>();
        }

        private static Game TestMode(int pack, int level, bool isRatePopupShown = true)
        {
            return PlayerTests.Play(pack, level, d =>
            {
                // Set comes from Example.Editor and writes the controller's _isTestMode field,
                // which the test buttons pressed in the last tests need.
                Set(Game.Find<ApplicationController>(), "_isTestMode", true);
                d.SetLevelUnlocked(pack, level);
                d.IsRatePopupShown = isRatePopupShown;
            });
        }

        [Fact]
        public void ReviveEndsByVideoByCoinsOrClosedToLevelFailedWithADeath()
        {
            using var game = PlayerTests.Play(1, 2, d =>
            {
                d.AddCoins(5);
                d.IsRatePopupShown = true;
            });
            game.Run(HitTheRock);
            // The rock stops the run at 15 of 35 units, 42 %, so the revive popup offers the
            // remaining 58 %.
            Assert.Equal(("PopupRevive", "Continue? 58%"), (Current(), Texts()));
            Assert.All(UnityEngine.Object.FindObjectsOfType<ActorAnimationController>(), a => Assert.Equal(Vector3.zero, a.DissolveParticle.transform.localPosition));
            Assert.Equal((35f, 15f), (Game.Find<LevelController>().LevelSize, Data().GetLevelPassedDistance(1, 2)));
            // The show event carries the pack and the level.
            Assert.Contains("Design revivePopup:show:1:2", GameAnalytics.Events);
            game.Run("press ButtonCoins");
            // Five coins buy nothing: the sink event below shows that a revive costs 10, so the
            // popup stays and the coins are untouched.
            Assert.Equal(("PopupRevive", 5), (Current(), Data().Coins));
            game.Run("press ButtonClose");
            Assert.Equal(("PopupLevelFailed", "Level failed 42% Attempt 1"), (Current(), Texts()));
            // Closing the revive turns it into a death.
            Assert.Equal(1, Data().GetLevelDieCount(1, 2));

            game.Run(Restart);
            game.Run(HitTheRock);
            game.Run("press ButtonVideo");
            // A video revive closes the popup at once and the run goes on.
            Assert.Equal("none", Current());
            Assert.Contains("Design revivePopup:button:video:1:2", GameAnalytics.Events);
            game.Run("frames 200", "press ButtonClose");
            // By the time the win popup shows, the coins have grown from 5 to 15.
            Assert.Equal(("PopupLevelWin", 15), (Current(), Data().Coins));

            game.Run(Restart);
            game.Run(HitTheRock);
            game.Run("press ButtonCoins");
            // With 15 coins the revive goes through and takes 10, leaving 5.
            Assert.Equal(("none", 5), (Current(), Data().Coins));
            Assert.Contains("Resource Sink Coins 10 Revive Revive", GameAnalytics.Events);
            game.Run("frames 200");
            // Three attempts but one death, since only the closed revive counted one, and the
            // level ends fully passed.
            Assert.Equal((3, 1, 100), (Data().GetLevelAttemptCount(1, 2), Data().GetLevelDieCount(1, 2), Data().GetLevelPassedDistancePercent(1, 2)));
        }

        [Fact]
        public void ARevivedRunBlinksAndIgnoresHitsForThreeSeconds()
        {
            using var game = PlayerTests.Play(1, 2);
            game.Run(HitTheRock);
            game.Run("press ButtonVideo");
            var shown = new List<bool>();
            for (int frame = 0; frame < 200; frame++)
            {
                game.Run("frames 1");
                // A frame counts as shown when at least one object tagged Actor1 is found.
                shown.Add(0 < GameObject.FindGameObjectsWithTag("Actor1").Length);
            }
            // Hidden on and off until 3 s (180 frames) have passed, then shown for good.
            Assert.Contains(false, shown.GetRange(3, 8));
            Assert.Contains(false, shown.GetRange(160, 14));
            Assert.DoesNotContain(false, shown.GetRange(190, 10));
            // The thorn that the lower actor runs into 60 frames after the revive is ignored.
            Assert.Equal(100, Data().GetLevelPassedDistancePercent(1, 2));
        }

        [Fact]
        public void AWinShowsTheRatePopupOnceThenTheWinPopupAndThePremiumPopupWhereTheNextLevelIsLocked()
        {
            using var game = PlayerTests.Play(1, 1, d =>
            {
                d.SetLevelPassedDistancePercent(1, 0, 100, 26);
                // Level 0 is passed first so that level 1 follows it in the save.
                d.SetLastPlayedLevel(1, 1);
            });
            game.Run("press ButtonRight", "frames 700");
            // 700 frames carry the run to the exit, and the first win brings the rate popup.
            Assert.Equal("PopupRate", Current());
            game.Run("press ButtonClose");
            Assert.Equal(("PopupLevelWin", "Level complete Attempt 1"), (Current(), Texts()));
            game.Run(Restart);
            game.Run("press ButtonRight", "frames 700");
            // After the restart the second win goes straight to the win popup.
            Assert.Equal("PopupLevelWin", Current());

            // Next leads to level 2, played through with these inputs; winning it brings the
            // premium popup, as level 3 is not free.
            game.Run("press ButtonNext", "frames 130", "press ButtonLeft", "frames 95", "key Jump", "frames 50", "press ButtonRight", "frames 100");
            Assert.Equal("PopupPremium", Current());
            Assert.Contains("Design premiumPopup:show:GameScene", GameAnalytics.Events);
            game.Run("press ButtonClose");
            Assert.Equal("PopupLevelWin", Current());
            game.Run("press ButtonNext", "frames 130");
            // Next from the win popup then leaves to IntroScene with level 2 kept as the last
            // played.
            Assert.Equal(("IntroScene", "none", 2), (EngineHost.ActiveScene, Current(), Data().GetLastPlayedLevelId(1)));
        }

        [Fact]
        public void BackCountsADeathOnlyOnceTheLevelStartedAndHidesAnOpenPopupFirst()
        {
            using var game = PlayerTests.Play(1, 1);
            game.Run("key Back", "frames 130");
            // Back before the first press leaves without a death.
            Assert.Equal(("IntroScene", 0), (EngineHost.ActiveScene, Data().GetLevelDieCount(1, 1)));
            game.Run("scene GameScene", "frames 65", "press ButtonRight", "frames 30", "press ButtonPause", "key Back", "frames 130");
            // Back during the paused run hides the pause popup, leaves, and counts one death.
            Assert.Equal(("IntroScene", "none", 1), (EngineHost.ActiveScene, Current(), Data().GetLevelDieCount(1, 1)));
        }

        [Fact]
        public void PausePopupHoldsTheLevelUntilResumedAndTheFirstPressAfterAnApplicationPauseOnlyResumes()
        {
            using var game = PlayerTests.Play(1, 1);
            var up = Game.Find<LevelProperties>().transform.Find("Up");
            game.Run("press ButtonRight", "frames 30", "press ButtonPause");
            var x = up.localPosition.x;
            game.Run("frames 30");
            // While paused the upper half stays at x.
            Assert.Equal(("PopupPause", x), (Current(), up.localPosition.x));
            game.Run("press ButtonResume", "frames 10");
            // After resuming it moves on to a smaller x.
            Assert.True(up.localPosition.x < x);

            game.Run("pause", "resume");
            // An application pause and resume leave the time scale at 0 until the next input.
            Assert.Equal(0f, Time.timeScale);
            game.Run("key Jump");
            // That first Jump only restores the time scale and is not counted; the next one is.
            Assert.Equal((1f, 0), (Time.timeScale, Game.Find<PlayerController>().JumpCount));
            game.Run("key Jump");
            Assert.Equal(1, Game.Find<PlayerController>().JumpCount);
        }

        [Fact]
        public void TheTutorialLevelShowsItsPopupsAroundTheSlowedHintScreen()
        {
            using var game = PlayerTests.Play(1, 0);
            game.Run("frames 65");
            Assert.NotNull(Game.Find<PopupController>().CurrentPopup().GetComponent<PopupTutorialController>());
            game.Run("press ButtonOk", "frames 100");
            // After Ok the attempt has started, and time runs at 0.3 during the hint.
            Assert.Equal((1, 0.3f), (Data().GetLevelAttemptCount(1, 0), Time.timeScale));
            game.Run("frames 100", "press ButtonLeft");
            // The press the hint waits for restores full speed.
            Assert.Equal(1f, Time.timeScale);
            game.Run("frames 60");
            Assert.NotNull(Game.Find<PopupController>().CurrentPopup().GetComponent<PopupEndTutorialController>());
            game.Run("press ButtonOk", "frames 60");
            // Closing the end popup brings the rate popup with the tutorial level fully passed.
            Assert.Equal(("PopupRate", 100), (Current(), Data().GetLevelPassedDistancePercent(1, 0)));
        }

        [Fact]
        public void CrossPromoStandsInForLevelFailedOnceAndTheHedgehogTipUpToItsLimit()
        {
            using (var game = PlayerTests.Play(0, 0))
            {
                game.Run("press ButtonLeft", "frames 300");
                // The first fail on pack 0 level 0 shows the cross promotion in place of level
                // failed.
                Assert.Equal("PopupCrossPromo", Current());
                game.Run("press ButtonClose");
                Assert.Equal(("PopupLevelFailed", 1), (Current(), Data().GetLevelDieCount(0, 0)));
                game.Run(Restart);
                game.Run("press ButtonLeft", "frames 300");
                // The second fail goes straight to level failed.
                Assert.Equal("PopupLevelFailed", Current());
            }
            using (var game = PlayerTests.Play(1, 0, d => d.SetLevelPassedDistancePercent(1, 0, 100, 26)))
            {
                var shown = new List<string>();
                // Three failed runs on the passed tutorial level, each ended by Ok, Close and
                // Restart.
                for (int i = 0; i < 3; i++)
                {
                    game.Run("press ButtonLeft", "frames 400");
                    shown.Add(Current());
                    game.Run("press ButtonOk", "press ButtonClose", "press ButtonRestart", "frames 130");
                }
                Assert.Equal(new[] { "PopupTutorialHedgehogJump", "PopupTutorialHedgehogJump", "PopupRevive" }, shown);
                // The hedgehog tip shows twice and its count stops at 2, after which the third
                // fail shows the revive; every run counts a death.
                Assert.Equal((2, 3), (Data().PopupTutorialHedgehogShownCount, Data().GetLevelDieCount(1, 0)));
            }
        }

        [Fact]
        public void TestModeImmortalAndWinButtonsWorkAndTheTesterCyclesThroughThePopups()
        {
            using var game = TestMode(1, 2, false);
            game.Run("press ButtonImmortal");
            game.Run(HitTheRock);
            // Immortal, the run goes through the rock with no popup and no passed distance stored.
            Assert.Equal(("none", 0), (Current(), Data().GetLevelPassedDistancePercent(1, 2)));
            game.Run("press ButtonWin");
            // The win button ends the level as won; with IsRatePopupShown false the rate popup
            // comes first.
            Assert.Equal(("PopupRate", 100), (Current(), Data().GetLevelPassedDistancePercent(1, 2)));

            var shown = new List<string>();
            for (int i = 0; i < 11; i++)
            {
                Game.Find<TestPopupController>().Show();
                shown.Add(Current());
                // Each Show leaves exactly one child of the controller active.
                Assert.Single(Game.Find<PopupController>().transform.Cast<Transform>(), t => t.gameObject.activeSelf);
            }
            // Ten popups in a fixed order, the eleventh Show starting again at the first.
            Assert.Equal(new[] { "PopupCrossPromo", "PopupRevive", "PopupLevelFailed", "PopupLevelWin", "PopupPremium", "PopupTutorialEnd",
                "PopupTutorialHedgehogJump", "PopupRate", "PopupSettings", "PopupPurchaseCoins", "PopupCrossPromo" }, shown);
        }

        [Fact]
        public void TheLastLevelOfPack1MovesToPack0()
        {
            using var game = TestMode(1, 3);
            // Winning pack 1 level 3 and pressing Next sets pack 0 as the last played pack.
            game.Run("press ButtonLeft", "press ButtonWin", "press ButtonNext", "frames 130");
            Assert.Equal(("IntroScene", 0), (EngineHost.ActiveScene, Data().LastPlayedPackId));
        }

        [Fact]
        public void TheLastLevelOfPack0FadesToGameWinSceneAndAfterItsVideoToIntroSceneWithPack1()
        {
            using var game = PlayerTests.Play(0, 2);
            game.Run("press ButtonLeft", "frames 200");
            // 200 frames finish the last level of pack 0, yet GameScene stays a while longer.
            Assert.Equal(("GameScene", 100), (EngineHost.ActiveScene, Data().GetLevelPassedDistancePercent(0, 2)));
            game.Run("frames 300");
            Assert.Equal("GameWinScene", EngineHost.ActiveScene);
            game.Run("frames 200");
            // After the video, IntroScene opens with pack 1 as the last played.
            Assert.Equal(("IntroScene", 1), (EngineHost.ActiveScene, Data().LastPlayedPackId));
        }

        [Fact]
        public void PremiumPopupOutsideAGameClosesToNothingAndTheLoadingPopupWaitsForTheStore()
        {
            using var game = new Game();
            game.Run("frames 1");
            var popups = Game.Find<PopupController>();
            // Shown from the level select, not from a game.
            popups.ShowPopupPremium();
            game.Run("press ButtonClose");
            Assert.Equal("none", Current());
            // The close event names the scene the popup was shown in.
            Assert.Contains("Design premiumPopup:close:IntroScene", GameAnalytics.Events);
            game.Run("press CoinsButton", "press ButtonCoinsPack1");
            // After the coins button and a coin pack are pressed, no popup is reported as current.
            Assert.Equal("none", Current());
        }
    }
}
