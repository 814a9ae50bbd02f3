using UnityEngine;

namespace Assets._Scripts.Popup
{
    /// <summary>
    /// The tutorial popup.
    /// </summary>
    public class PopupTutorialController : MonoBehaviour
    {
    }
}
