/*
 * Persists across scenes and links platform services to the save, achievement and leaderboard
 * controllers it finds by type when it wakes. Connect starts a Google Play connection only when
 * not already connected. The result handler unsubscribes itself, then on success loads
 * achievements, leaderboards and the Google Play save, and on failure logs the code.
 * OnAuthFinished loads the iCloud save after a successful authentication.
 */
using Assets._Scripts.Data;
using Assets._Scripts.GameServices;
using Assets._Scripts.Store;
using UnityEngine;

namespace Assets._Scripts
{
    public class NativesController : MonoBehaviour
    {
        private AchievementsController _achievmentsController;
        private LeaderboardController _leaderboardController;
        private InAppPurchaseController _inAppPurchaseController;
        private GooglePlaySaveController _googlePlaySaveController;
        private ICloudSaveController _cloudSaveController;

        private void Awake()
        {
            // Survives scene loads; the controllers below are looked up only once, so they must
            // exist in the scene at that moment.
            DontDestroyOnLoad(gameObject);
            _achievmentsController = FindObjectOfType<AchievementsController>();
            _leaderboardController = FindObjectOfType<LeaderboardController>();
            _googlePlaySaveController = FindObjectOfType<GooglePlaySaveController>();
            _cloudSaveController = FindObjectOfType<ICloudSaveController>();
            _inAppPurchaseController = FindObjectOfType<InAppPurchaseController>();
        }

        public void Connect()
        {
            if (GooglePlayConnection.Instance.IsConnected == false)
            {
                // Removing the handler before adding it keeps exactly one subscription, even when
                // Connect is called repeatedly before a result arrives.
                GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
                GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
                GooglePlayConnection.Instance.Connect();
            }
        }

        void ActionConnectionResultReceived(GooglePlayConnectionResult result)
        {
            // Unsubscribing first makes each Connect call deliver at most one result to this
            // handler.
            GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
            if (result.IsSuccess)
            {
                Debug.Log("Connected!");
                // Loading runs only after a confirmed connection, because these loads depend on
                // it.
                _achievmentsController.LoadGooglePlay();
                _leaderboardController.LoadGooglePlay();
                _googlePlaySaveController.Load();
            }
            else
            {
                Debug.Log("Connection failed with code: " + result.code.ToString());
            }
        }

        /// <summary>
        /// Loads the cloud save only when authentication succeeded; failure is ignored without
        /// logging.
        /// </summary>
        private void OnAuthFinished(ISN_Result res)
        {
            if (res.IsSucceeded)
            {
                _cloudSaveController.Load();
            }
        }
    }
}
