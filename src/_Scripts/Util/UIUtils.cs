using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts.Util
{
    /// <summary>
    /// UI helpers for the TV remote.
    /// </summary>
    public static class UIUtils
    {
        /// <summary>
        /// Gives the focus to the first selectable button of the scene.
        /// </summary>
        public static void SetHighlight()
        {
            var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.interactable);
            if (null != button)
            {
                button.Select();
            }
        }
    }
}
