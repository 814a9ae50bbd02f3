/*
 * Reports player progress to the platform game service: Game Center calls on iPhone and the Google
 * Play manager on Android, chosen by Application.platform on each call, while other platforms do
 * nothing. Awake finds the natives and Wizzo controllers and Start builds the id table, so the
 * public unlock and increment methods can only run after Start. Each counter method passes one
 * count to every tier of that counter. On Android, an unlock is sent and tracked in Wizzo only
 * while the achievement still reads as locked. Platinum is granted only once every level
 * achievement and four top-tier achievements all read as unlocked.
 */
using Assets._Scripts.Popup;
using SA.Pattern;
using UnityEngine;

namespace Assets._Scripts.GameServices
{
    public class AchievementsController : MonoBehaviour
    {
        private NativesController _nativesController;
        private WizzoController _wizzoController;
        /// <summary>
        /// Created in Start rather than Awake, and every id lookup below reads it, so no public
        /// method may be called before this object's Start has run.
        /// </summary>
        private AchievementsId _achievementsId;

        private void Awake()
        {
            _nativesController = FindObjectOfType<NativesController>();
            _wizzoController = FindObjectOfType<WizzoController>();
        }

        private void Start()
        {
            _achievementsId = new AchievementsId();
        }

        public void LoadGooglePlay()
        {
            // Removing the handler before adding it keeps repeated LoadGooglePlay calls from
            // stacking duplicate handlers on the static events.
            GooglePlayManager.ActionAchievementsLoaded -= OnAchivmentsLoaded;
            GooglePlayManager.ActionAchievementsLoaded += OnAchivmentsLoaded;

            GooglePlayManager.ActionAchievementUpdated -= OnAchivmentsUpdated;
            GooglePlayManager.ActionAchievementUpdated += OnAchivmentsUpdated;

            Singleton<GooglePlayManager>.Instance.LoadAchievements();
        }

        private void OnAchivmentsLoaded(GooglePlayResult result)
        {
            // The loaded handler detaches itself after the first result, while the update handler
            // stays attached and keeps tracking unlocks.
            GooglePlayManager.ActionAchievementsLoaded -= OnAchivmentsLoaded;
        }

        private void OnAchivmentsUpdated(GP_AchievementResult result)
        {
            // Only updates that report an unlocked achievement count as a Wizzo action; any other
            // status code is ignored.
            if (result.Response == GP_GamesStatusCodes.STATUS_ACHIEVEMENT_UNLOCKED)
            {
                Debug.Log("Unlocked Incremental Achievement Wizzo - " + result.achievementId + " " + result.Response);
                _wizzoController.TrackAction(Wizzo.ACTION.ACHIEVEMENT);
            }
        }

        public void Show()
        {
            Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();

            // The connection check runs on every platform, not only on Android, after the
            // achievements UI has been requested.
            if (Singleton<GooglePlayConnection>.Instance.IsConnected == false)
            {
                _nativesController.Connect();
            }
        }

        public void Reset()
        {
            Singleton<UM_GameServiceManager>.Instance.ResetAchievements();
        }

        /// <summary>
        /// Returns false for an id the service has not loaded and on any platform other than iPhone
        /// or Android. On iPhone only a progress of exactly 100 counts, so a partial 99.6 reads as
        /// locked.
        /// </summary>
        private bool IsAchievementUnlocked(string achievementId)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    var gcAchievementTemplate = GameCenterManager.GetAchievement(achievementId);
                    if (gcAchievementTemplate == null)
                    {
                        return false;
                    }

                    return 100.0f == gcAchievementTemplate.Progress;

                case RuntimePlatform.Android:
                    var achievement = Singleton<GooglePlayManager>.Instance.GetAchievement(achievementId);
                    if (achievement == null)
                    {
                        return false;
                    }

                    return achievement.State == GPAchievementState.STATE_UNLOCKED;
            }

            return false;
        }

        private void UnlockAchievement(string achievementId)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    // Sent at 100 percent on every call, with no unlocked check first and no Wizzo
                    // tracking on this branch.
                    GameCenterManager.SubmitAchievement(100, achievementId, true);
                    break;

                case RuntimePlatform.Android:
                    // Skips ids that already read as unlocked; Die1 is unlocked on every death
                    // report, so this check keeps it from being resent and tracked again.
                    if (IsAchievementUnlocked(achievementId) == false)
                    {
                        Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievementId);
                        Debug.Log("Unlock Achievement Wizzo");
                        _wizzoController.TrackAction(Wizzo.ACTION.ACHIEVEMENT);
                    }
                    break;
            }
        }

        private void IncrementAchievement(string achievementId, int count, int unlockedCount)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    // A float percentage, e.g. count 1 of 250 gives 0.4, capped at 100 once the
                    // count passes unlockedCount.
                    float progress = Mathf.Min(count * 100f / unlockedCount, 100f);
                    GameCenterManager.SubmitAchievement(progress, achievementId, true);
                    break;
                case RuntimePlatform.Android:
                    // Here count goes to the service unchanged as an increment; unlockedCount
                    // matters only for the iPhone percentage.
                    Singleton<GooglePlayManager>.Instance.IncrementAchievementById(achievementId, count);
                    break;
            }
        }

        /// <summary>
        /// Each death report unlocks Die1 and also advances Die100 toward its target of 100.
        /// </summary>
        public void IncrementDieAchievements(int count)
        {
            UnlockAchievement(_achievementsId.Die1);
            IncrementAchievement(_achievementsId.Die100, count, 100);
        }

        public void IncrementSwitchAchievements(int count)
        {
            // One count advances all three tiers; on iPhone a count of 500 gives 100, 100 and 50
            // percent.
            IncrementAchievement(_achievementsId.Switch250, count, 250);
            IncrementAchievement(_achievementsId.Switch500, count, 500);
            IncrementAchievement(_achievementsId.Switch1000, count, 1000);
        }

        public void IncrementAirSwitchAchievements(int count)
        {
            IncrementAchievement(_achievementsId.Airswitch50, count, 50);
        }

        public void IncrementJumpAchievements(int count)
        {
            IncrementAchievement(_achievementsId.Jump100, count, 100);
            IncrementAchievement(_achievementsId.Jump200, count, 200);
            IncrementAchievement(_achievementsId.Jump300, count, 300);
        }

        /// <summary>
        /// Level 1 has no achievement and calls with id 1 return before the level is read. levelId
        /// 2 maps to index 0 and levelId 15 to index 13, the last of 14 entries, so valid levels
        /// run from 2 to 15.
        /// </summary>
        public void UnlockCompleteLevelAchievement(int levelId, int id)
        {
            if (id == 1) return;

            if (1 >= levelId) return;

            var index = levelId - 2;
            var achievementId = _achievementsId.CompleteLevelList[index];

            UnlockAchievement(achievementId);
        }

        public void UnlockPlatinumAchievement()
        {
            // An already unlocked Platinum returns early and skips up to eighteen state lookups.
            if (IsAchievementUnlocked(_achievementsId.Platinum))
            {
                return;
            }

            if (IsAllAchievementsAreUnlocked())
            {
                // Sent as 100 of 100, which submits 100 percent on iPhone and increments by 100 on
                // Android.
                IncrementAchievement(_achievementsId.Platinum, 100, 100);
            }
        }

        private bool IsAllAchievementsAreUnlocked()
        {
            bool levelCompleteUnlocked = IsAllLevelCompleteAchievementUnlocked();
            // Only the top tier of each counter is checked, and Die1 and the lower tiers are not
            // consulted; the chain stops at the first locked one.
            bool customUnlocked = IsAchievementUnlocked(_achievementsId.Airswitch50) &&
                                  IsAchievementUnlocked(_achievementsId.Switch1000) &&
                                  IsAchievementUnlocked(_achievementsId.Die100) &&
                                  IsAchievementUnlocked(_achievementsId.Jump300);
            return levelCompleteUnlocked && customUnlocked;
        }

        private bool IsAllLevelCompleteAchievementUnlocked()
        {
            // Returns false at the first locked level achievement; an empty list would count as
            // all unlocked.
            for (int i = 0; i < _achievementsId.CompleteLevelList.Length; ++i)
            {
                var achievementsId = _achievementsId.CompleteLevelList[i];

                if (IsAchievementUnlocked(achievementsId) == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
