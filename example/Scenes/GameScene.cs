using UnityEngine;
using UnityEngine.UI;
using static Example.Editor;

namespace Example.Scenes
{
    /// <summary>
    /// The scene where a level is played.
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
            Camera();
            Add<Canvas>(Make("Canvas"));
        }
    }
}
