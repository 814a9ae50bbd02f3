using System;
using UnityEngine;

namespace Assets._Scripts.Pack
{
    /// <summary>
    /// One level button of the level-select page.
    /// </summary>
    public class LevelButtonController : MonoBehaviour
    {
        public Action BuyAction;

        public void SetId(int packId, int levelId, bool isUnlocked) { throw new NotImplementedException(); }
        public void SetBuyButtonText(string text) { throw new NotImplementedException(); }
        public void Unlocked(bool showArrow, int passPercent, int dieCount) { throw new NotImplementedException(); }
        public void Locked() { throw new NotImplementedException(); }
        public void EnableKey() { throw new NotImplementedException(); }
        public void ShowUnlockContent() { throw new NotImplementedException(); }
    }
}
