/*
 * Plays GameScene through Play, which the level and popup tests also use, and checks the players:
 * where each mode puts the two actors after a switch, when jumps and switches are counted, and how
 * a switcher's mode change is announced. Actors are compared as text from Describe, and modes are
 * set either directly through SetState or by running into a switcher.
 */
using Assets._Scripts;
using Assets._Scripts.Data;
using Assets._Scripts.Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The players in GameScene: each mode's placement, jumps and switches, a switcher's state change.
    /// </summary>
    public class PlayerTests
    {
        /// <summary>GameScene on a level chosen as the level select chooses it, once its loading screen has gone.</summary>
        internal static Game Play(int pack, int level, Action<UserData> before = null)
        {
            // The caller owns the returned game and must dispose of it; the tests do this with
            // using.
            var game = new Game();
            // One frame lets the level select create UserData before the save is changed.
            game.Run("frames 1");
            var userData = Game.Find<UserData>();
            userData.SetLastPlayedLevel(pack, level);
            // The hook runs before GameScene loads, so its settings are in place when the level
            // starts.
            before?.Invoke(userData);
            game.Run("scene GameScene", "frames 65");
            return game;
        }

        private static string Describe(Transform actor)
        {
            // For example "ActorDownContainer -5,0 y-8": parent name, local x and y with at most
            // two decimals, world y, and "hanging" when the world scale is flipped on y.
            return actor.parent.name + " " + actor.localPosition.x.ToString("0.##") + "," + actor.localPosition.y.ToString("0.##")
                + " y" + actor.position.y.ToString("0.##") + (0 > actor.lossyScale.y ? " hanging" : "");
        }

        /// <summary>
        /// In each row a local x of 2 in place of -5 marks the actor a separate mode moves ahead;
        /// with gravity reversed the actors hang, and in the default mode both world heights rise
        /// by 8.
        /// </summary>
        [Theory]
        [InlineData(Mode.DefaultPlayerState, true, "ActorDownContainer -5,0 y-8", "ActorUpContainer -5,0 y0")]
        [InlineData(Mode.DefaultPlayerState, false, "ActorDownContainer -5,0 y0 hanging", "ActorUpContainer -5,0 y8 hanging")]
        [InlineData(Mode.AsyncSeparatePlayerState, true, "ActorDownContainer 2,0 y-8", "ActorUpContainer -5,0 y0")]
        [InlineData(Mode.AsyncSeparateViceVersaPlayerState, true, "ActorDownContainer -5,0 y-8", "ActorUpContainer 2,0 y0")]
        [InlineData(Mode.AttractGravityPlayerState, true, "ActorDownContainer -5,0 y0 hanging", "ActorUpContainer -5,0 y0")]
        [InlineData(Mode.AttractGravityAsyncSeparatePlayerState, false, "ActorDownContainer 2,0 y0 hanging", "ActorUpContainer -5,0 y0")]
        [InlineData(Mode.AttractGravityAsyncSeparateViceVersaPlayerState, true, "ActorDownContainer -5,0 y0 hanging", "ActorUpContainer 2,0 y0")]
        [InlineData(Mode.JugglerPlayerState, true, "JugglerContainer1 -5,0 y-8", "JugglerContainer2 -5,2.5 y-5.5")]
        [InlineData(Mode.JugglerPlayerState, false, "JugglerContainer1 -5,0 y8 hanging", "JugglerContainer2 -5,2.5 y5.5 hanging")]
        [InlineData(Mode.LastLevelWinPlayerState, true, "ActorUpContainer 5,0 y0", "ActorUpContainer -5,0 y0")]
        public void EachModePlacesTheActorsByItsRuleAfterASwitch(Mode mode, bool isNormalGravity, string actor1, string actor2)
        {
            using var game = Play(1, 2);
            var players = Game.Find<PlayerController>();
            // The mode is set directly, 31 frames let it settle, and only then comes the switch
            // whose result is checked.
            players.SetState(mode, isNormalGravity);
            game.Run("frames 31");
            players.SwitchPlayers();
            Assert.Equal(actor1, Describe(players.Actor1));
            Assert.Equal(actor2, Describe(players.Actor2));
        }

        [Fact]
        public void JumpsCountOnlyWhenEnabledAndOnTheGroundAndSwitchesInTheAirCountApart()
        {
            using var game = Play(1, 1);
            var players = Game.Find<PlayerController>();
            game.Run("key Jump");
            players.IsJumpEnabled = false;
            game.Run("key Jump");
            // Neither Jump so far has counted, the second having come while jumps were disabled.
            Assert.Equal(0, players.JumpCount);
            players.IsJumpEnabled = true;
            game.Run("key Jump", "press ButtonLeft", "press ButtonRight");
            // After the jump, the two presses leave one switch, which is also counted as in the
            // air.
            Assert.Equal((1, 1, 1), (players.JumpCount, players.SwitchCount, players.AirSwitchCount));
            Assert.True(players.IsActor1Jumping && players.IsActor2Jumping);
            game.Run("frames 45", "press ButtonRight", "press ButtonLeft");
            // 45 frames on, the next two presses add a jump and a switch but no air switch.
            Assert.Equal((2, 2, 1), (players.JumpCount, players.SwitchCount, players.AirSwitchCount));
        }

        [Fact]
        public void ASwitcherChangesTheModeBetweenTheStartAndEndActionsAndInputWaitsMeanwhile()
        {
            using var game = Play(1, 1);
            var players = Game.Find<PlayerController>();
            var events = new List<string>();
            game.Run("press ButtonRight");
            players.PlayerStateChangeStartAction += () => events.Add("start " + players.State);
            players.PlayerStateChangeEndAction += () => events.Add("end " + players.State);
            // Steps one frame at a time, at most 200, until the switcher raises its first event.
            for (int i = 0; i < 200 && 0 == events.Count; i++)
            {
                game.Run("frames 1");
            }
            game.Run("press ButtonRight");
            // A press while the mode is changing is not counted.
            Assert.Equal(0, players.SwitchCount);
            game.Run("frames 15", "press ButtonRight");
            // The start event sees the old mode and the end event the new one.
            Assert.Equal(new[] { "start DefaultPlayerState", "end AsyncSeparatePlayerState" }, events);
            Assert.Equal(1, players.SwitchCount);
            // The new mode's placement: the lower actor ahead at x 2.
            Assert.Equal("ActorDownContainer 2,0 y-8", Describe(players.Actor1));
        }
    }
}
