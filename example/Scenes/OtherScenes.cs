using UnityEngine;
using UnityEngine.UI;
using static Example.Editor;

namespace Example.Scenes
{
    /// <summary>
    /// The credits, game-win, trailer and thank-you scenes.
    /// </summary>
    public static class OtherScenes
    {
        public static void BuildCredits()
        {
            Camera();
        }

        public static void BuildGameWin()
        {
            Camera();
        }

        public static void BuildTrailer()
        {
            Camera();
        }

        public static void BuildThankYou()
        {
            Camera();
        }
    }
}
