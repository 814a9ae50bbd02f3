using Assets._Scripts;
using Assets._Scripts.Level;
using Assets._Scripts.Player.Actor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Example.Editor;

namespace Example.Scenes
{
    /// <summary>
    /// The scene where a level is played: the two actors stand at x -5 on the middle line (up) and
    /// at y -8 (down); the level's halves scroll past them.
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
            Camera();
            var canvas = Add<Canvas>(Make("Canvas"));
            var game = Add<GameController>(Make("GameController"));
            var immortal = Button("ButtonImmortal", canvas.transform, game.ImmortalButtonPressHandler).gameObject;
            var win = Button("ButtonWin", canvas.transform, game.ButtonWinGamePressedAction).gameObject;
            immortal.SetActive(false);
            win.SetActive(false);
            Button("ButtonPause", canvas.transform, game.PauseGame);

            var player = Make("PlayerController");
            var up = Make("ActorUpContainer", player.transform);
            var down = Make("ActorDownContainer", player.transform);
            var (actor1, animation1) = Actor("Actor1", up.transform);
            var (actor2, animation2) = Actor("Actor2", down.transform);
            var players = Add<PlayerController>(player, ("_actor1", actor1), ("_actor2", actor2),
                ("_actor1Animation", animation1), ("_actor2Animation", animation2),
                ("_actorUpContainer", up.transform), ("_actorDownContainer", down.transform),
                ("_actorJugglerContainer1", Make("JugglerContainer1", player.transform).transform),
                ("_actorJugglerContainer2", Make("JugglerContainer2", player.transform).transform));
            var levels = Add<LevelController>(Make("LevelController"),
                ("_pack0Levels", Levels.Pack0()), ("_pack1Levels", Levels.Pack1()));

            Set(game, "_playerController", players);
            Set(game, "_levelController", levels);
            Set(game, "_leftButton", Button("ButtonLeft", canvas.transform, game.LeftButtonClick));
            Set(game, "_rightButton", Button("ButtonRight", canvas.transform, game.RightButtonClick));
            Set(game, "_immortalButton", immortal);
            Set(game, "_buttonWin", win);
            Set(game, "_canvas", canvas);
        }

        /// <summary>For the state command: the level's halves and the players' mode and counters.</summary>
        public static void PrintLevel()
        {
            var players = Object.FindObjectOfType<PlayerController>();
            var level = Object.FindObjectOfType<LevelProperties>();
            if (null == players || null == level)
            {
                return;
            }
            Console.WriteLine(level.name + ": Up at x " + level.transform.Find("Up").localPosition.x.ToString("0.00")
                + ", Down at x " + level.transform.Find("Down").localPosition.x.ToString("0.00") + "; mode " + players.State
                + (players.IsNormalGravity ? "" : " upside down") + ", jumps " + players.JumpCount
                + ", switches " + players.SwitchCount + " (air " + players.AirSwitchCount + ")");
        }

        /// <summary>An actor with its collider, its default and juggler visuals and its particles.</summary>
        private static (ActorController, ActorAnimationController) Actor(string tag, Transform container)
        {
            var actor = Make(tag, container, tag);
            Add<Rigidbody2D>(actor);
            Add<BoxCollider2D>(actor, ("size", new Vector2(1, 2)), ("offset", new Vector2(0, 1)));
            var defaultState = Visual("Default", actor.transform);
            var jugglerState = Visual("Juggler", actor.transform);
            jugglerState.SetActive(false);
            var controller = Add<ActorController>(actor,
                ("_defaultTransform", defaultState.transform), ("_jugglerTransform", jugglerState.transform),
                ("_defaultRenderer", defaultState.GetComponent<Renderer>()), ("_jugglerRenderer", jugglerState.GetComponent<Renderer>()));
            var animation = Add<ActorAnimationController>(actor,
                ("_defaultState", defaultState), ("_jugglerState", jugglerState),
                ("_defaultAnimation", Part<SkeletonAnimation>(defaultState, "Skeleton")),
                ("_jugglerAnimation", Part<SkeletonAnimation>(jugglerState, "Skeleton")),
                ("_defaultSilouhette", Part<Transform>(defaultState, "Silhouette")),
                ("_jugglerSilouhette", Part<Transform>(jugglerState, "Silhouette")),
                ("_defaultDissolve", Part<SpriteRenderer>(defaultState, "Dissolve")),
                ("_jugglerDissolve", Part<SpriteRenderer>(jugglerState, "Dissolve")),
                ("_grassParticle", Add<ParticleSystem>(Make("Grass", actor.transform))),
                ("_dieParticle", Add<ParticleSystem>(Make("Die", actor.transform))),
                ("DissolveParticle", Add<ParticleSystem>(Make("DissolveParticle", actor.transform))));
            return (controller, animation);
        }

        private static GameObject Visual(string name, Transform actor)
        {
            var state = Make(name, actor);
            Add<MeshRenderer>(state, ("size", new Vector2(1, 2)));
            Add<SkeletonAnimation>(Make("Skeleton", state.transform));
            Make("Silhouette", state.transform).SetActive(false);
            Add<SpriteRenderer>(Make("Dissolve", state.transform)).gameObject.SetActive(false);
            return state;
        }

        private static T Part<T>(GameObject state, string name)
        {
            return state.transform.Find(name).GetComponent<T>();
        }
    }
}
