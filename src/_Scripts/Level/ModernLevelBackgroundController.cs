/*
 * Scrolls two stacks of five background layers, upper and lower, at speeds that fall off with
 * depth to give a parallax effect. Awake records each layer's starting local position, SetParams
 * sets the speeds and directions, MoveBackgrounds advances every layer by one frame, and Restart
 * puts every layer back. SetParams must run before MoveBackgrounds, because the speeds start at
 * zero and nothing moves until they are set. MoveBackgrounds must be called every frame by its
 * owner, since this component has no Update of its own.
 */
using UnityEngine;

namespace Assets._Scripts.Level
{
    public class ModernLevelBackgroundController : MonoBehaviour
    {
        /// <summary>
        /// Upper layers ordered from front (0) to back (4); each index shares its speed with the
        /// matching lower layer.
        /// </summary>
        [SerializeField]
        private GameObject _upBg0;
        [SerializeField]
        private GameObject _upBg1;
        [SerializeField]
        private GameObject _upBg2;
        [SerializeField]
        private GameObject _upBg3;
        [SerializeField]
        private GameObject _upBg4;

        [SerializeField]
        private GameObject _downBg0;
        [SerializeField]
        private GameObject _downBg1;
        [SerializeField]
        private GameObject _downBg2;
        [SerializeField]
        private GameObject _downBg3;
        [SerializeField]
        private GameObject _downBg4;

        /// <summary>
        /// Per-depth speeds shared by the upper and lower layer of the same index; they are set
        /// only in SetParams.
        /// </summary>
        private float _speedBg0;
        private float _speedBg1;
        private float _speedBg2;
        private float _speedBg3;
        private float _speedBg4;

        /// <summary>
        /// Starting local positions captured in Awake and restored by Restart.
        /// </summary>
        private Vector3 _originUpPosition0;
        private Vector3 _originUpPosition1;
        private Vector3 _originUpPosition2;
        private Vector3 _originUpPosition3;
        private Vector3 _originUpPosition4;

        private Vector3 _originDownPosition0;
        private Vector3 _originDownPosition1;
        private Vector3 _originDownPosition2;
        private Vector3 _originDownPosition3;
        private Vector3 _originDownPosition4;

        /// <summary>
        /// Direction vectors for each half, usually unit left or right; they are multiplied by the
        /// speed, so a zero vector stops that half.
        /// </summary>
        private Vector3 _downBgMovementSide;
        private Vector3 _upBgMovementSide;

        /// <summary>
        /// Captures the positions before any movement can happen; calling Restart before Awake
        /// would restore zero vectors.
        /// </summary>
        private void Awake()
        {
            _originUpPosition0 = _upBg0.transform.localPosition;
            _originUpPosition1 = _upBg1.transform.localPosition;
            _originUpPosition2 = _upBg2.transform.localPosition;
            _originUpPosition3 = _upBg3.transform.localPosition;
            _originUpPosition4 = _upBg4.transform.localPosition;
            _originDownPosition0 = _downBg0.transform.localPosition;
            _originDownPosition1 = _downBg1.transform.localPosition;
            _originDownPosition2 = _downBg2.transform.localPosition;
            _originDownPosition3 = _downBg3.transform.localPosition;
            _originDownPosition4 = _downBg4.transform.localPosition;
        }

        /// <summary>
        /// Derives each layer's speed by dividing the base speed by a larger number for deeper
        /// layers. For speed 8 the layers get 8, 1, about 0.615, about 0.381 and about 0.235 units
        /// per second.
        /// </summary>
        public void SetParams(int speed, Vector3 upBgMovementSide, Vector3 downBgMovementSide)
        {
            _speedBg0 = speed;
            // The float literal forces float division; plain integer division would drop to 0 for
            // any speed under 8.
            _speedBg1 = speed / 8f;
            _speedBg2 = speed / 13f;
            _speedBg3 = speed / 21f;
            _speedBg4 = speed / 34f;
            _upBgMovementSide = upBgMovementSide;
            _downBgMovementSide = downBgMovementSide;
        }

        /// <summary>
        /// Moves all ten layers by one frame's worth; upper layers move before lower ones, but the
        /// order has no effect on the result.
        /// </summary>
        public void MoveBackgrounds()
        {
            MoveUpBackgrounds();
            MoveDownBackgrounds();
        }

        private void MoveUpBackgrounds()
        {
            MoveUpBg0();
            MoveUpBg1();
            MoveUpBg2();
            MoveUpBg3();
            MoveUpBg4();
        }

        private void MoveUpBg0()
        {
            // Scaling by Time.deltaTime keeps the distance per second independent of frame rate,
            // for example 8 units per second at 60 or 30 fps. The movement uses world position
            // while origins are stored as local positions.
            _upBg0.transform.position += _upBgMovementSide * _speedBg0 * Time.deltaTime;
        }

        private void MoveUpBg1()
        {
            _upBg1.transform.position += _upBgMovementSide * _speedBg1 * Time.deltaTime;
        }

        private void MoveUpBg2()
        {
            _upBg2.transform.position += _upBgMovementSide * _speedBg2 * Time.deltaTime;
        }

        private void MoveUpBg3()
        {
            _upBg3.transform.position += _upBgMovementSide * _speedBg3 * Time.deltaTime;
        }

        private void MoveUpBg4()
        {
            _upBg4.transform.position += _upBgMovementSide * _speedBg4 * Time.deltaTime;
        }

        private void MoveDownBackgrounds()
        {
            MoveDownBg0();
            MoveDownBg1();
            MoveDownBg2();
            MoveDownBg3();
            MoveDownBg4();
        }

        private void MoveDownBg0()
        {
            _downBg0.transform.position += _downBgMovementSide * _speedBg0 * Time.deltaTime;
        }

        private void MoveDownBg1()
        {
            _downBg1.transform.position += _downBgMovementSide * _speedBg1 * Time.deltaTime;
        }

        private void MoveDownBg2()
        {
            _downBg2.transform.position += _downBgMovementSide * _speedBg2 * Time.deltaTime;
        }

        private void MoveDownBg3()
        {
            _downBg3.transform.position += _downBgMovementSide * _speedBg3 * Time.deltaTime;
        }

        private void MoveDownBg4()
        {
            _downBg4.transform.position += _downBgMovementSide * _speedBg4 * Time.deltaTime;
        }

        /// <summary>
        /// Restores the local positions saved in Awake, undoing all scrolling; speeds and
        /// directions are left as they are.
        /// </summary>
        public void Restart()
        {
            _upBg0.transform.localPosition = _originUpPosition0;
            _upBg1.transform.localPosition = _originUpPosition1;
            _upBg2.transform.localPosition = _originUpPosition2;
            _upBg3.transform.localPosition = _originUpPosition3;
            _upBg4.transform.localPosition = _originUpPosition4;
            _downBg0.transform.localPosition = _originDownPosition0;
            _downBg1.transform.localPosition = _originDownPosition1;
            _downBg2.transform.localPosition = _originDownPosition2;
            _downBg3.transform.localPosition = _originDownPosition3;
            _downBg4.transform.localPosition = _originDownPosition4;
        }

    }
}
