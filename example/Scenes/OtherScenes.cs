using Assets._Scripts;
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
            var canvas = Add<Canvas>(Make("Canvas")).transform;
            Add<CreditsController>(Make("CreditsController"),
                ("_textTitles", Text("Titles", canvas, "Design, code, art, music")),
                ("_textDescription", Text("Description", canvas, "Thanks for playing")));
        }

        public static void BuildGameWin()
        {
            Camera();
            var video = Video("game-win.mp4", 3);
            Add<GameWinController>(Make("GameWinController"), ("_scrMedia", video));
        }

        public static void BuildTrailer()
        {
            Camera();
            var video = Video("trailer.mp4", 5);
            Add<TrailerController>(Make("TrailerController"), ("_scrMedia", video));
        }

        public static void BuildThankYou()
        {
            Camera();
            var canvas = Add<Canvas>(Make("Canvas")).transform;
            var controller = Add<ThankYouController>(Make("ThankYouController"));
            Button("MapButton", canvas, controller.GoMap);
        }

        private static MediaPlayerCtrl Video(string fileName, float seconds)
        {
            return Add<MediaPlayerCtrl>(Make("VideoManager"), ("VideoFileName", fileName), ("VideoLengthSeconds", seconds));
        }
    }
}
