using static Example.Editor;

namespace Example.Scenes
{
    /// <summary>
    /// The PopupController and its popups, persistent across scenes.
    /// </summary>
    public static class Popups
    {
        public static void Build()
        {
            Add<Assets._Scripts.Popup.PopupController>(Make("PopupController"));
        }
    }
}
