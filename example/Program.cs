using Assets._Scripts.Data;
using Assets._Scripts.Popup;
using Example.Scenes;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The engine's part: registers each scene's builder, builds the persistent objects, loads
    /// IntroScene and runs the commands it reads.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start();
            var input = 0 < args.Length ? new StreamReader(args[0]) : Console.In;
            string line;
            while (null != (line = input.ReadLine()))
            {
                if (!Run(line))
                {
                    break;
                }
            }
        }

        public static void Start()
        {
            EngineHost.RegisterScene("IntroScene", IntroScene.Build);
            EngineHost.RegisterScene("GameScene", GameScene.Build);
            EngineHost.RegisterScene("CreditsScene", OtherScenes.BuildCredits);
            EngineHost.RegisterScene("GameWinScene", OtherScenes.BuildGameWin);
            EngineHost.RegisterScene("TrailerScene", OtherScenes.BuildTrailer);
            EngineHost.RegisterScene("ThankYouScene", OtherScenes.BuildThankYou);
            EngineHost.Build(Persistent.Build);
            EngineHost.LoadScene("IntroScene");
        }

        /// <summary>Runs one command; false once the session should end.</summary>
        public static bool Run(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (0 == words.Length || words[0].StartsWith("#"))
            {
                return true;
            }
            Console.WriteLine("> " + line.Trim());
            var argument = 1 < words.Length ? words[1] : string.Empty;
            switch (words[0])
            {
                case "frames":
                    EngineHost.Step(int.Parse(argument));
                    break;
                case "press":
                    Press(argument);
                    break;
                case "key":
                    if (Enum.TryParse<KeyCode>(argument, out var key))
                    {
                        Input.ReleaseKey(key);
                    }
                    else
                    {
                        Input.PressButton(argument);
                    }
                    EngineHost.Frame();
                    break;
                case "pause":
                    EngineHost.SendApplicationPause(true);
                    break;
                case "resume":
                    EngineHost.SendApplicationPause(false);
                    break;
                case "scene":
                    EngineHost.LoadScene(argument);
                    break;
                case "state":
                    PrintState();
                    break;
                case "testmode":
                    Editor.Set(Object.FindObjectOfType<Assets._Scripts.ApplicationController>(), "_isTestMode", true);
                    EngineHost.SceneObjects.First(o => "ButtonTestPopup" == o.name).SetActive(true);
                    break;
                case "platform":
                    Application.platform = Enum.Parse<RuntimePlatform>(argument);
                    break;
                case "quit":
                    EngineHost.SendApplicationQuit();
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        /// <summary>Clicks the interactable UI button on the active object of that name.</summary>
        public static void Press(string name)
        {
            var button = EngineHost.SceneObjects.Where(o => o.name == name && o.activeInHierarchy)
                .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => null != b && b.interactable);
            if (null == button)
            {
                Console.WriteLine("no active button " + name);
                return;
            }
            button.onClick.Invoke();
        }

        private static void PrintState()
        {
            Console.WriteLine("scene " + EngineHost.ActiveScene + ", timeScale " + Time.timeScale);
            IntroScene.PrintButtons();
            Console.WriteLine("GUI label " + GUI.LastLabel);
            try
            {
                var popups = Object.FindObjectOfType<PopupController>();
                Console.WriteLine("popup " + (popups.IsPopupShown() ? popups.CurrentPopup().name : "none"));
                var userData = Object.FindObjectOfType<UserData>();
                var pack = userData.LastPlayedPackId;
                Console.WriteLine("coins " + userData.Coins + ", pack " + pack + ", level " + userData.GetLastPlayedLevelId(pack));
                for (int level = 0; !userData.IsLastLevel(pack, -1) && level <= 100; level++)
                {
                    Console.WriteLine("  level " + level + ": attempts " + userData.GetLevelAttemptCount(pack, level)
                        + ", deaths " + userData.GetLevelDieCount(pack, level) + ", percent " + userData.GetLevelPassedDistancePercent(pack, level)
                        + ", " + (userData.IsLevelUnlocked(pack, level) ? "unlocked" : "locked"));
                    if (userData.IsLastLevel(pack, level))
                    {
                        break;
                    }
                }
                foreach (var actor in GameObject.FindGameObjectsWithTag("Actor1").Concat(GameObject.FindGameObjectsWithTag("Actor2")))
                {
                    Console.WriteLine("  " + actor.tag + " in " + actor.transform.parent.name + " at " + actor.transform.localPosition + ", scale " + actor.transform.localScale);
                }
                GameScene.PrintLevel();
            }
            catch (Exception e)
            {
                Console.WriteLine("state incomplete: " + e.Message);
            }
        }
    }
}
