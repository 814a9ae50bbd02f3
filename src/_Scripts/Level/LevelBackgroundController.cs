using System;
using UnityEngine;

namespace Assets._Scripts.Level
{
    /// <summary>
    /// The classic scrolling background.
    /// </summary>
    public class LevelBackgroundController : MonoBehaviour
    {
        public void SetSpeed(int speed) { throw new NotImplementedException(); }
        public void MoveBackgrounds() { throw new NotImplementedException(); }
        public void Restart() { throw new NotImplementedException(); }
    }
}
