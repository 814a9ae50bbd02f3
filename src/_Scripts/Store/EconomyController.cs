using Assets._Scripts.Data;
using Assets._Scripts.Util;
using UnityEngine;

namespace Assets._Scripts.Store
{
    /// <summary>
    /// Coins given for completing a level: one amount the first time, another on a replay.
    /// </summary>
    public class EconomyController : MonoBehaviour
    {
        [SerializeField]
        private int _firstCompleteReward;
        [SerializeField]
        private int _replayCompleteReward;

        private UserData _userData;
        private AnalyticsController _analyticsController;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            _userData = FindObjectOfType<UserData>();
            _analyticsController = FindObjectOfType<AnalyticsController>();
        }

        /// <summary>
        /// Called on every run's result; only a run completed now is rewarded.
        /// </summary>
        public void CompleteLevelReward(bool isCompleteNow, bool isLevelPassedBefore, int levelId)
        {
            if (!isCompleteNow)
            {
                return;
            }
            var amount = isLevelPassedBefore ? _replayCompleteReward : _firstCompleteReward;
            _userData.AddCoins(amount);
            _analyticsController.TrackVirtualEconomyBalanceLevelComplete(amount, !isLevelPassedBefore);
        }
    }
}
