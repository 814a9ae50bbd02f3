using UnityEngine;

namespace Assets._Scripts.Level
{
    /// <summary>
    /// The classic scrolling background: each layer moves left at the game speed times its factor
    /// and starts over once it has moved a whole tile width.
    /// </summary>
    public class LevelBackgroundController : MonoBehaviour
    {
        [SerializeField]
        private Transform[] _layers;
        [SerializeField]
        private float[] _speedFactors;
        [SerializeField]
        private float _tileWidth = 20f;

        private Vector3[] _origins;
        private int _speed;

        private void Awake()
        {
            _origins = new Vector3[_layers.Length];
            for (int i = 0; i < _layers.Length; i++)
            {
                _origins[i] = _layers[i].localPosition;
            }
        }

        public void SetSpeed(int speed)
        {
            _speed = speed;
        }

        public void MoveBackgrounds()
        {
            for (int i = 0; i < _layers.Length; i++)
            {
                var position = _layers[i].localPosition + Vector3.left * _speed * _speedFactors[i] * Time.deltaTime;
                if (position.x <= _origins[i].x - _tileWidth)
                {
                    position.x += _tileWidth;
                }
                _layers[i].localPosition = position;
            }
        }

        public void Restart()
        {
            for (int i = 0; i < _layers.Length; i++)
            {
                _layers[i].localPosition = _origins[i];
            }
        }
    }
}
