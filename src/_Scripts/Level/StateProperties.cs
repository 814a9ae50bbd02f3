using Assets._Scripts.Player;
using UnityEngine;

namespace Assets._Scripts.Level
{
    /// <summary>
    /// Inspector data of a switcher: the mode the players change to and its gravity.
    /// </summary>
    public class StateProperties : MonoBehaviour
    {
        [SerializeField]
        private Mode _state;
        [SerializeField]
        private bool _isReverseGravity;

        public Mode State
        {
            get { return _state; }
        }

        public bool IsReverseGravity
        {
            get { return _isReverseGravity; }
        }
    }
}
