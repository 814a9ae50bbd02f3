using UnityEngine;

namespace Assets._Scripts.Popup
{
    /// <summary>
    /// The popup shown when the tutorial ends.
    /// </summary>
    public class PopupEndTutorialController : MonoBehaviour
    {
    }
}
