/*
 * Submits per-level scores to the platform leaderboard service, Game Center on iPhone and Google
 * Play on Android, and opens the leaderboard screen. Awake finds the natives controller and Start
 * builds the id table, so scores can be submitted only after Start.
 */
using Assets._Scripts.Popup;
using SA.Pattern;
using UnityEngine;

namespace Assets._Scripts.GameServices
{
    public class LeaderboardController : MonoBehaviour
    {
        private NativesController _nativesController;
        private LeaderboardId _leaderboardsId;

        private void Awake()
        {
            _nativesController = FindObjectOfType<NativesController>();
        }

        private void Start()
        {
            _leaderboardsId = new LeaderboardId();
        }

        public void LoadGooglePlay()
        {
            // The handler is removed before it is added, so repeated loads keep a single handler,
            // and it detaches itself after the first result.
            GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
            GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;

            Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
        }

        private void OnLeaderBoardsLoaded(GooglePlayResult result)
        {
            GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
        }

        public void Show()
        {
            Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();

            if (Singleton<GooglePlayConnection>.Instance.IsConnected == false)
            {
                _nativesController.Connect();
            }
        }

        public void SubmitCompleteLevelScore(int levelId, int score)
        {
            // Level 1 has no leaderboard. levelId 2 uses index 0, so valid levels run from 2 to
            // 15.
            if (1 >= levelId) return;
            var index = levelId - 2;
            var leaderboardId = _leaderboardsId.CompleteLevelList[index];
            SubmitScore(leaderboardId, score);
        }

        public void SubmitScore(string leaderboardId, int score)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    // Game Center gets the score divided by 100 as a double, so 1234 becomes
                    // 12.34, while Android gets the raw integer.
                    GameCenterManager.ReportScore(score / 100d, leaderboardId);
                    break;
                case RuntimePlatform.Android:
                    Singleton<GooglePlayManager>.Instance.SubmitScoreById(leaderboardId, score);
                    break;
            }
        }
    }
}
