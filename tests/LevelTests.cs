/*
 * Plays GameScene levels through PlayerTests.Play and checks the level itself: that it waits for
 * the first press, how its two halves move, that RestartLevel puts back the players' mode, the
 * positions and a used switcher, and which obstacle sounds are written to the output. Positions
 * are read from the Up and Down children of LevelProperties.
 */
using Assets._Scripts;
using Assets._Scripts.Data;
using Assets._Scripts.Level;
using Assets._Scripts.Player;
using Assets._Scripts.Popup;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The level in GameScene: start, scrolling, a restart, the obstacle sounds.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// Returns null when LevelProperties has no child of that name, so the position reads below
        /// would then throw.
        /// </summary>
        private static Transform Half(string name)
        {
            return Game.Find<LevelProperties>().transform.Find(name);
        }

        private static string Output(Game game, params string[] commands)
        {
            return ServicesTests.Output(() => game.Run(commands));
        }

        [Fact]
        public void TheFirstPressStartsTheLevelAndEachHalfScrollsAlongItsSideAtTheLevelSpeed()
        {
            using var game = PlayerTests.Play(1, 3);
            game.Run("frames 30");
            // 30 frames after loading, the upper half has not moved: the level waits for the first
            // press.
            Assert.Equal(0f, Half("Up").localPosition.x);
            game.Run("press ButtonLeft");
            Assert.Equal(1, Game.Find<UserData>().GetLevelAttemptCount(1, 3));
            // The starting press counts an attempt but no jump.
            Assert.Equal(0, Game.Find<PlayerController>().JumpCount);
            game.Run("frames 60");
            // 60 frames later the halves have moved 10 units in opposite directions, checked to
            // three decimal places.
            Assert.Equal(-10.0, Half("Up").localPosition.x, 3);
            Assert.Equal(10.0, Half("Down").localPosition.x, 3);
        }

        [Fact]
        public void ARestartedLevelPlaysLikeTheFirstTry()
        {
            using var game = PlayerTests.Play(1, 1);
            var players = Game.Find<PlayerController>();
            var switcher = GameObject.FindGameObjectsWithTag("Switcher")[0];
            game.Run("press ButtonRight", "frames 100");
            Assert.Equal(Mode.AsyncSeparatePlayerState, players.State);
            // Once the switcher has changed the mode, its collider is off.
            Assert.False(switcher.GetComponent<Collider2D>().enabled);

            game.Run("press ButtonPause");
            Game.Find<GameController>().RestartLevel();
            // 130 frames give the restarted level time to load before its state is checked.
            game.Run("frames 130");
            Assert.Equal(Mode.DefaultPlayerState, players.State);
            Assert.Equal(0f, Half("Up").localPosition.x);
            Assert.True(switcher.GetComponentInChildren<SkeletonAnimation>().gameObject.activeSelf);
            game.Run("press ButtonRight", "frames 100");
            Assert.Equal(Mode.AsyncSeparatePlayerState, players.State);
        }

        [Fact]
        public void ObstacleSoundsPlayOnSightAndOnPassOnlyWhileSoundIsOn()
        {
            using var game = PlayerTests.Play(0, 0, userData => userData.IsSoundOn = false);
            Assert.DoesNotContain("plays once", Output(game, "press ButtonLeft", "frames 60", "press ButtonRight", "frames 250"));

            Game.Find<UserData>().IsSoundOn = true;
            Game.Find<GameController>().RestartLevel();
            game.Run("frames 130");
            // With sound on, Bat and then Spider are written within 60 frames of the start; the
            // pattern lets other text stand between them.
            Assert.Matches("plays once Bat\r?\n.*plays once Spider\r?\n", Output(game, "press ButtonLeft", "frames 60"));
            // Fire is written during the run that follows the next press.
            Assert.Contains("plays once Fire", Output(game, "press ButtonRight", "frames 100"));
        }
    }
}
