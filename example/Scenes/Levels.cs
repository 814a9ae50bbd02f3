/*
 * Builds the test level prefabs in code through the editor helpers. Pack1 and Pack0 each create
 * their levels with Level, place tagged box colliders in the Up or Down half with Thing, Switcher
 * and Exit, and return the levels in play order. Level has to run before the placing helpers,
 * because Thing finds its half by name among the children Level creates. The tags and components
 * set here are what the game looks up at run time: LevelController takes the level size from the
 * first Exit-tagged object, and its Restart re-arms objects tagged Switcher.
 */
using Assets._Scripts.Level;
using Assets._Scripts.Obstacles;
using Assets._Scripts.Player;
using Spine.Unity;
using UnityEngine;
using static Example.Editor;

namespace Example.Scenes
{
    /// <summary>
    /// The test level prefabs. A level's halves Up (y 0) and Down (y -8) scroll past the actors;
    /// an object at x meets an actor after about |x| + 5 units. Ground height is y 1 in normal
    /// gravity and y 7 upside down.
    /// </summary>
    public static class Levels
    {
        private const string Obstacle = "Obstacle";
        private const string Obstacle1 = "ObstaclePlayer1";
        private const string Obstacle2 = "ObstaclePlayer2";

        /// <summary>Played first: a tutorial, all eight modes, a level to win or lose, a level behind the unlock key.</summary>
        public static GameObject[] Pack1()
        {
            var tutorial = Level("Pack1Level0", 8, Mode.DefaultPlayerState);
            var screen = EngineHost.CreatePrefab("TutorialJumpScreen");
            Text("Hint", screen.transform, "Tap left to jump");
            Add<TutorialController>(tutorial, ("_popup", screen), ("_tutorialName", Tutorial.Basic));
            Add<TutorialProperties>(Thing(tutorial, "Up", "TutorialJump", "TutorialProperties", 8, 4, 8),
                ("_tutorialPrefab", screen), ("_isRightButtonEnabled", false));
            Thing(tutorial, "Up", "StopLine", "TutorialPlayerStopLine", 12, 4, 8);
            Add<HedgehogObstacleCantroller>(Thing(tutorial, "Up", "Hedgehog", Obstacle, 14, 1));
            Thing(tutorial, "Up", "TutorialEnd", "TutorialEnd", 20, 4, 8);
            Exit(tutorial, 26);

            var modes = Level("Pack1Level1", 12, Mode.DefaultPlayerState);
            var mode = Mode.AsyncSeparatePlayerState;
            // mode starts at AsyncSeparatePlayerState and steps through the enum with i, so six
            // switchers at x 15 to 90 cover modes 1 to 6. For example, i 2 gives
            // AsyncSeparateViceVersaPlayerState at x 30, the only one with reverse gravity. With
            // the default start mode and the win mode below, the level shows all eight modes.
            for (int i = 1; i < 7; i++, mode++)
            {
                Switcher(modes, "Up", 15 * i, 4, 8, mode, Mode.AsyncSeparateViceVersaPlayerState == mode);
            }
            // The pass sits in the lower half at x 100, after the juggler switcher at x 90.
            Add<JugglerObstacleController>(Thing(modes, "Down", "JugglerPass", null, 100, 1));
            // Only the upper of the stacked jugglers meets this one.
            Switcher(modes, "Down", 105, 3.5f, 1, Mode.LastLevelWinPlayerState, false);
            Exit(modes, 135);

            var jumps = Level("Pack1Level2", 10, Mode.DefaultPlayerState);
            Thing(jumps, "Up", "Rock", Obstacle, 15, 1);
            Thing(jumps, "Down", "Thorn1", Obstacle1, 25, 1);
            Exit(jumps, 35);

            // downLeft false clears _downLevelMoveLeft for this level only.
            var locked = Level("Pack1Level3", 10, Mode.DefaultPlayerState, downLeft: false);
            Exit(locked, 32);
            return new[] { tutorial, modes, jumps, locked };
        }

        /// <summary>Played second, with the modern background; its first level has the obstacle sounds, its last ends the game.</summary>
        public static GameObject[] Pack0()
        {
            var first = Level("Pack0Level0", 10, Mode.DefaultPlayerState, true);
            Thing(first, "Up", "Thorn2", Obstacle2, 15, 1);
            // The sounds: the bat and the spider overhead on sight, the fire under the switched actor 1.
            Add<BatObstacleController>(Sprite(Thing(first, "Up", "Bat", Obstacle, 14, 6)));
            Add<SpiderObstacleController>(Sprite(Thing(first, "Down", "Spider", Obstacle, 14, 6)));
            var fire = Thing(first, "Down", "Fire", Obstacle1, 22, 1);
            // The fire's _playerObstacle field takes the particle system added to its Flames
            // child.
            Add<FireObstacleController>(fire, ("_playerObstacle", Add<ParticleSystem>(Make("Flames", fire.transform))));
            Exit(first, 30);

            var upsideDown = Level("Pack0Level1", 10, Mode.DefaultPlayerState, true, true);
            // y 7 is the ground height under reversed gravity, which this level turns on.
            Thing(upsideDown, "Up", "Rock", Obstacle, 20, 7);
            Exit(upsideDown, 30);

            var last = Level("Pack0Level2", 10, Mode.DefaultPlayerState, true);
            Thing(last, "Up", "LevelEnd", "LevelEnd", 15, 4, 8);
            Exit(last, 25);
            return new[] { first, upsideDown, last };
        }

        private static GameObject Level(string name, int speed, Mode mode, bool modern = false, bool reverse = false, bool downLeft = true)
        {
            var level = EngineHost.CreatePrefab(name);
            Add<LevelProperties>(level, ("_speed", speed), ("_playerState", mode), ("_isReverseGravity", reverse),
                ("_isJumpEnabled", true), ("_downLevelMoveLeft", downLeft), ("_cameraBgColor", modern ? Color.black : Color.white));
            Make("Up", level.transform);
            // Thing finds these two children by name, so they must stay Up and Down. Down sits 8
            // below Up, so a height-8 collider at y 4 fills one half.
            Make("Down", level.transform).transform.localPosition = new Vector3(0, -8);
            var background = Make("Background", level.transform);
            // Ten layers for the modern background, two for the classic one.
            var layers = new GameObject[modern ? 10 : 2];
            for (int i = 0; i < layers.Length; i++)
            {
                layers[i] = Make("Layer" + i, background.transform);
            }
            if (modern)
            {
                var fields = new (string, object)[10];
                for (int i = 0; i < 10; i++)
                {
                    // Layers 0 to 4 fill _upBg0 to _upBg4, and layers 5 to 9 fill _downBg0 to
                    // _downBg4; i 7, for example, gives ("_downBg2", layers[7]).
                    fields[i] = ((i < 5 ? "_upBg" : "_downBg") + i % 5, layers[i]);
                }
                Add<ModernLevelBackgroundController>(background, fields);
            }
            else
            {
                // The classic controller moves layer 0 at a quarter of the game speed and layer 1
                // at half, each wrapping back after one tile width.
                Add<LevelBackgroundController>(background, ("_layers", new[] { layers[0].transform, layers[1].transform }),
                    ("_speedFactors", new[] { .25f, .5f }));
            }
            return level;
        }

        /// <summary>A box collider in a half at x, y; tall things span the whole half.</summary>
        private static GameObject Thing(GameObject level, string half, string name, string tag, float x, float y, float height = 1)
        {
            // half must name one of the Up or Down children made in Level; x and y are local to
            // that half.
            var thing = Make(name, level.transform.Find(half), tag);
            thing.transform.localPosition = new Vector3(x, y);
            Add<BoxCollider2D>(thing, ("size", new Vector2(1, height)));
            return thing;
        }

        private static GameObject Sprite(GameObject thing)
        {
            Add<SpriteRenderer>(thing);
            return thing;
        }

        private static void Switcher(GameObject level, string half, float x, float y, float height, Mode mode, bool reverse)
        {
            // The name appends the enum name, e.g. SwitcherJugglerPlayerState. The Switcher tag is
            // how LevelController.Restart re-enables the collider and the Skeleton child.
            var switcher = Thing(level, half, "Switcher" + mode, "Switcher", x, y, height);
            Add<StateProperties>(switcher, ("_state", mode), ("_isReverseGravity", reverse));
            Add<SkeletonAnimation>(Make("Skeleton", switcher.transform));
        }

        private static void Exit(GameObject level, float x)
        {
            // LevelController computes the level size from the x of the first object tagged Exit,
            // so each level places exactly one.
            Thing(level, "Up", "Exit", "Exit", x, 4, 8);
        }
    }
}
