/*
 * Holds inspector data for a tutorial trigger: the prefab to show and whether the right button is
 * enabled. Both values are exposed only through getters, so runtime code cannot change them.
 */
using UnityEngine;

namespace Assets._Scripts.Level
{
    public class TutorialProperties : MonoBehaviour
    {
        [SerializeField]
        private GameObject _tutorialPrefab;
        /// <summary>
        /// Read by other code through IsRightButtonEnabled; it defaults to false when not set in
        /// the inspector.
        /// </summary>
        [SerializeField]
        private bool _isRightButtonEnabled;

        public GameObject TutorialPrefab
        {
            get
            {
                return _tutorialPrefab;
            }
        }

        public bool IsRightButtonEnabled
        {
            get
            {
                return _isRightButtonEnabled;
            }
        }
    }
}
