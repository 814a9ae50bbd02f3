using UnityEngine;
using UnityEngine.UI;
using static Example.Editor;

namespace Example.Scenes
{
    /// <summary>
    /// The level-select scene.
    /// </summary>
    public static class IntroScene
    {
        public static void Build()
        {
            Camera();
            Add<Canvas>(Make("Canvas"));
        }
    }
}
