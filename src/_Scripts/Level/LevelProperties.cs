/*
 * Holds a level's inspector-set settings, exposed through read-only getters: scroll speed, player
 * mode, gravity and jump flags, start position and camera background colour. Two booleans choose
 * whether the upper and lower halves move left or right, and are turned into direction vectors on
 * request.
 */
using Assets._Scripts.Player;
using UnityEngine;

namespace Assets._Scripts.Level
{
    public class LevelProperties : MonoBehaviour
    {
        [SerializeField]
        private int _speed = 8;
        [SerializeField]
        private Mode _playerState;
        [SerializeField]
        private bool _isReverseGravity = false;
        [SerializeField]
        private bool _isJumpEnabled = false;
        [SerializeField]
        private int _startPosition = 0;
        /// <summary>
        /// True means the upper half moves toward Vector3.left, false toward Vector3.right; the
        /// lower flag below works the same way.
        /// </summary>
        [SerializeField]
        private bool _upLevelMoveLeft = true;
        [SerializeField]
        private bool _downLevelMoveLeft = true;
        [SerializeField]
        private Color _cameraBgColor;

        public int GetSpeed()
        {
            return _speed;
        }

        public Mode GetPlayerState()
        {
            return _playerState;
        }

        public bool IsReverseGravity()
        {
            return _isReverseGravity;
        }

        public bool IsJumpEnabled()
        {
            return _isJumpEnabled;
        }

        public int StartPosition()
        {
            return _startPosition;
        }

        public Color GetCameraBackgroundColor()
        {
            return _cameraBgColor;
        }

        public Vector3 GetUpLevelMovementSide()
        {
            // Maps the flag to a unit vector, so callers can multiply it by a speed and delta time
            // to get a displacement.
            return _upLevelMoveLeft ? Vector3.left : Vector3.right;
        }

        public Vector3 GetDownLevelMovementSide()
        {
            return _downLevelMoveLeft ? Vector3.left : Vector3.right;
        }
    }
}
