using Assets._Scripts;
using Assets._Scripts.GameServices;
using Assets._Scripts.Pack;
using Assets._Scripts.Popup;
using Assets._Scripts.Util;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Example.Editor;

namespace Example.Scenes
{
    /// <summary>
    /// The level-select scene: a page per pack (pack 1 with 4 levels, pack 0 with 3), the
    /// leaderboard and achievements buttons, the settings and coins buttons.
    /// </summary>
    public static class IntroScene
    {
        public static void Build()
        {
            Camera();
            var canvas = Add<Canvas>(Make("Canvas")).transform;
            var pack1 = Page(canvas, 1, 4);
            var pack0 = Page(canvas, 0, 3);
            Add<IntroController>(Make("IntroController"), ("_packControllers", new[] { pack0, pack1 }));
            var leaderboard = Button("LeaderboardButton", canvas, Object.FindObjectOfType<LeaderboardController>().Show).gameObject;
            Add<SkeletonGraphic>(leaderboard);
            Add<LeaderboardButton>(leaderboard);
            Button("AchievementsButton", canvas, Object.FindObjectOfType<AchievementsController>().Show);
            var popups = Object.FindObjectOfType<PopupController>();
            Button("SettingsButton", canvas, popups.ShowPopupSettings);
            Button("CoinsButton", canvas, popups.ShowPopupPurchaseCoins);
        }

        private static PackController Page(Transform canvas, int packId, int levelCount)
        {
            var page = Make("Pack" + packId + "Page", canvas);
            var buttons = new Button[levelCount];
            for (int i = 0; i < levelCount; i++)
            {
                var name = "Pack" + packId + "Level" + i;
                buttons[i] = Button(name, page.transform);
                var t = buttons[i].transform;
                var content = Make("UnlockContent", t).transform;
                Add<LevelButtonController>(buttons[i].gameObject,
                    ("_levelText", Text("Level", t)), ("_percentText", Text("Percent", t)), ("_dieCountText", Text("Deaths", t)),
                    ("_arrow", Make("Arrow", t)), ("_lock", Make("Lock", t)), ("_key", Make("Key", t)), ("_unlockContent", content.gameObject),
                    ("_buyButton", Button(name + "Buy", content)), ("_buyButtonText", Text("Price", content)));
            }
            return Add<PackController>(page, ("_firstScene", page), ("_packId", packId), ("_unlockedLevelInitialCount", 1), ("_levelButtons", buttons));
        }

        /// <summary>Prints each level button with its shown parts, the selected button and the loading caption.</summary>
        public static void PrintButtons()
        {
            foreach (var button in Object.FindObjectsOfType<LevelButtonController>())
            {
                Console.WriteLine("  " + (button.GetComponent<Button>().interactable ? "" : "(off) ") + Describe(button.transform));
            }
            var caption = Get<Text>(Object.FindObjectOfType<LoadingScreenController>(), "_text");
            Console.WriteLine("selected " + (null != EngineHost.Selected ? EngineHost.Selected.name : "none")
                + (caption.gameObject.activeInHierarchy ? ", loading caption '" + caption.text + "'" : ""));
        }

        public static string Describe(Transform t)
        {
            var text = t.GetComponent<Text>();
            var parts = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(Describe).ToList();
            return t.name + (null != text ? " '" + text.text + "'" : "") + (0 < parts.Count ? " [" + string.Join(", ", parts) + "]" : "");
        }
    }
}
