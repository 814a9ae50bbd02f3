using System.Collections;
using Assets._Scripts.Data;
using Spine.Unity;
using UnityEngine;

namespace Assets._Scripts.Level
{
    /// <summary>
    /// Loads the last played level and scrolls and measures it. A level holds its upper and lower
    /// halves as the children named Up and Down; positions in a half are measured along its
    /// movement, from the level's start position.
    /// </summary>
    public class LevelController : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _pack0Levels;
        [SerializeField]
        private GameObject[] _pack1Levels;

        private GameObject _level;
        private LevelProperties _levelProperties;
        private Transform _upHalf;
        private Transform _downHalf;
        private Vector3 _upStart;
        private Vector3 _downStart;

        public float LevelSize { get; private set; }

        public IEnumerator LoadLevel()
        {
            var userData = FindObjectOfType<UserData>();
            var packId = userData.LastPlayedPackId;
            var levels = 0 == packId ? _pack0Levels : _pack1Levels;
            _level = Instantiate(levels[userData.GetLastPlayedLevelId(packId)]);
            _level.transform.SetParent(transform, false);
            _levelProperties = _level.GetComponent<LevelProperties>();
            _upHalf = _level.transform.Find("Up");
            _downHalf = _level.transform.Find("Down");
            _upStart = _upHalf.localPosition;
            _downStart = _downHalf.localPosition;
            LevelSize = PassDistance(GameObject.FindGameObjectsWithTag("Exit")[0].transform.localPosition);
            yield return null;
        }

        public LevelProperties GetLevelProperties()
        {
            return _levelProperties;
        }

        public void Move(int speed)
        {
            _upHalf.localPosition += _levelProperties.GetUpLevelMovementSide() * speed * Time.deltaTime;
            _downHalf.localPosition += _levelProperties.GetDownLevelMovementSide() * speed * Time.deltaTime;
        }

        public int PassDistancePercent(Vector3 hitLocalPosition)
        {
            return (int)(100 * PassDistance(hitLocalPosition) / LevelSize);
        }

        public float PassDistance(Vector3 hitLocalPosition)
        {
            return Mathf.Abs(hitLocalPosition.x) - _levelProperties.StartPosition();
        }

        /// <summary>
        /// The halves go back to their start with every switcher armed and shown again.
        /// </summary>
        public void Restart()
        {
            _upHalf.localPosition = _upStart;
            _downHalf.localPosition = _downStart;
            foreach (var switcher in GameObject.FindGameObjectsWithTag("Switcher"))
            {
                switcher.GetComponent<Collider2D>().enabled = true;
                switcher.GetComponentInChildren<SkeletonAnimation>(true).gameObject.SetActive(true);
            }
        }
    }
}
