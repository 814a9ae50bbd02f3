/*
 * Drives the level select in IntroScene through the Game fixture: each test starts a fresh game,
 * changes the save through UserData, runs frame and press commands and reads the scene back.
 * Buttons are checked as text from IntroScene.Describe and by their Button's interactable flag,
 * and scene changes through EngineHost.ActiveScene and EngineHost.Selected. The frame counts in
 * the commands fix when a caption, a scene or the loading screen is expected to have appeared or
 * gone.
 */
using Assets._Scripts;
using Assets._Scripts.Data;
using Example.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The level select, its loading caption and the scenes that lead back to it.
    /// </summary>
    public class IntroTests
    {
        /// <summary>
        /// Gives the first object of that name that is active in the hierarchy, or null, which lets
        /// tests assert that something is hidden; Describe on a missing name then throws a
        /// NullReferenceException.
        /// </summary>
        private static GameObject Active(string name)
        {
            return EngineHost.SceneObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        private static string Describe(string name)
        {
            return IntroScene.Describe(Active(name).transform);
        }

        /// <summary>Passes a level of pack 1 as a won game does.</summary>
        private static void Win(UserData userData, int level)
        {
            userData.SetLastPlayedLevel(1, level);
            // One die count per win, which is why a won level shows Deaths '1' in the first test.
            userData.IncrementLevelDieCount(1, level);
            userData.SetLevelPassedDistancePercent(1, level, 100, 50);
        }

        [Fact]
        public void ButtonsFollowTheSaveAndAreRefreshedAfterAMerge()
        {
            using var game = new Game();
            game.Run("frames 1");
            Assert.Equal("Pack1Level0 [Level 'Level 1', Percent '0%', Deaths '0', Arrow]", Describe("Pack1Level0"));
            Assert.Equal("Pack1Level1 [Lock]", Describe("Pack1Level1"));
            Assert.False(Active("Pack1Level1").GetComponent<Button>().interactable);

            var userData = Game.Find<UserData>();
            Win(userData, 0);
            // Raising the update action by hand is the refresh under test; before it the buttons
            // still show the save as it was at start.
            userData.GetUserData().UserDataUpdatedAction();

            Assert.Equal("Pack1Level0 [Level 'Level 1', Percent '100%', Deaths '1', Arrow]", Describe("Pack1Level0"));
            Assert.Equal("Pack1Level1 [Level 'Level 2', Percent '0%', Deaths '0']", Describe("Pack1Level1"));
            Assert.True(Active("Pack1Level1").GetComponent<Button>().interactable);
        }

        [Fact]
        public void UnlockKeyOnTheFirstLevelThatIsNotFreeAndItsPurchaseUnpaid()
        {
            using var game = new Game();
            game.Run("frames 1");
            var userData = Game.Find<UserData>();
            Win(userData, 0);
            Win(userData, 1);
            // Reloading IntroScene rebuilds the buttons from the save; with only levels 0 and 1
            // won, level 3 is still a plain lock.
            game.Run("scene IntroScene", "frames 1");
            Assert.Equal("Pack1Level3 [Lock]", Describe("Pack1Level3"));

            Win(userData, 2);
            game.Run("scene IntroScene", "frames 1");
            // Once level 2 is won, level 3 shows the unlock offer; the pattern accepts any
            // currency code and price, since the store's price text is not fixed here.
            Assert.Matches(@"^Pack1Level3 \[UnlockContent \[Pack1Level3Buy, Price '[A-Z]+ [\d.]+'\], Key\]$", Describe("Pack1Level3"));
            game.Run("press Pack1Level3Buy", "frames 2");
            // Two frames after pressing Buy the level is still locked, as no purchase has
            // completed.
            Assert.False(userData.IsLevelUnlocked(1, 3));
        }

        [Fact]
        public void ChosenLevelIsStoredAndLoadsBehindItsCaption()
        {
            using var game = new Game();
            // 41 frames after the press the choice is already saved but the caption is not yet
            // shown.
            game.Run("frames 1", "press Pack0Level0", "frames 41");
            var userData = Game.Find<UserData>();
            Assert.Equal(0, userData.LastPlayedPackId);
            Assert.Equal(0, userData.GetLastPlayedLevelId(0));
            Assert.Null(Active("Caption"));

            game.Run("frames 2");
            // Two frames later the caption names the pack and the one-based level while IntroScene
            // is still active; 20 frames after that GameScene has loaded.
            Assert.Equal("Pack 0 - Level 1", Active("Caption").GetComponent<Text>().text);
            Assert.Equal("IntroScene", EngineHost.ActiveScene);
            game.Run("frames 20");
            Assert.Equal("GameScene", EngineHost.ActiveScene);
        }

        [Fact]
        public void LockedNextLevelIsSelectedOnReturnOnce()
        {
            using var game = new Game();
            game.Run("frames 1");
            var userData = Game.Find<UserData>();
            Win(userData, 0);
            Win(userData, 1);
            Win(userData, 2);
            // Levels 0 to 2 are won, so the next level from GameScene is level 3, which is not yet
            // unlocked.
            game.Run("scene GameScene", "frames 2");
            Game.Find<GameController>().LoadNextScene();
            game.Run("frames 62");
            Assert.Equal("IntroScene", EngineHost.ActiveScene);
            Assert.Equal("Pack1Level3", EngineHost.Selected.name);
            // The flag is cleared once the locked level has been selected, so the selection on
            // return happens only once.
            Assert.False(Game.Find<ApplicationController>().GoToLockedLevel);
        }

        [Theory]
        [InlineData("TrailerScene")]
        [InlineData("GameWinScene")]
        public void VideoErrorReturnsToIntroThatHidesTheLoadingScreen(string scene)
        {
            using var game = new Game();
            game.Run("scene " + scene);
            // A null file name makes the video fail, which is the error path back to IntroScene.
            Game.Find<MediaPlayerCtrl>().VideoFileName = null;
            game.Run("frames 2");
            Assert.Equal("IntroScene", EngineHost.ActiveScene);
            Assert.NotNull(Active("LoadingScreen"));
            // The loading screen is still up right after the return and gone 61 frames later.
            game.Run("frames 61");
            Assert.Null(Active("LoadingScreen"));
        }
    }
}
