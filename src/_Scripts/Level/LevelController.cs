using System;
using System.Collections;
using UnityEngine;

namespace Assets._Scripts.Level
{
    /// <summary>
    /// Loads the last played level and scrolls and measures it.
    /// </summary>
    public class LevelController : MonoBehaviour
    {
        public float LevelSize { get { throw new NotImplementedException(); } }

        public IEnumerator LoadLevel() { throw new NotImplementedException(); }
        public LevelProperties GetLevelProperties() { throw new NotImplementedException(); }
        public void Move(int speed) { throw new NotImplementedException(); }
        public int PassDistancePercent(Vector3 hitLocalPosition) { throw new NotImplementedException(); }
        public float PassDistance(Vector3 hitLocalPosition) { throw new NotImplementedException(); }
        public void Restart() { throw new NotImplementedException(); }
    }
}
