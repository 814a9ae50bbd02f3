/*
 * Holds the fourteen per-level leaderboard id strings as read-only properties. It gathers them in
 * level order into CompleteLevelList, which LeaderboardController reads at index levelId - 2. The
 * constructor assigns the ids and then builds the list, because the list copies the values the
 * properties hold at that moment. As a result, game level 2 submits to CompleteLevel1 and game
 * level 15 to CompleteLevel14.
 */
using UnityEngine;

namespace Assets._Scripts.GameServices
{
    public class LeaderboardId
    {
        public LeaderboardId()
        {
            // Only the Android ids are set, because InitIOS is not called; the list must be built
            // after them.
            InitAndroid();
            // Building the list before assigning the ids would fill all fourteen slots with null,
            // since the array takes the current property values and not links to the properties.
            InitLevelCompleteLeaderboardList();
        }

        public string CompleteLevel1 { get; private set; }
        public string CompleteLevel2 { get; private set; }
        public string CompleteLevel3 { get; private set; }
        public string CompleteLevel4 { get; private set; }
        public string CompleteLevel5 { get; private set; }
        public string CompleteLevel6 { get; private set; }
        public string CompleteLevel7 { get; private set; }
        public string CompleteLevel8 { get; private set; }
        public string CompleteLevel9 { get; private set; }
        public string CompleteLevel10 { get; private set; }
        public string CompleteLevel11 { get; private set; }
        public string CompleteLevel12 { get; private set; }
        public string CompleteLevel13 { get; private set; }
        public string CompleteLevel14 { get; private set; }
        /// <summary>
        /// Fourteen entries, with index 0 holding CompleteLevel1. A level above 15 falls outside
        /// the array when the controller indexes it.
        /// </summary>
        public string[] CompleteLevelList { get; private set; }

        /// <summary>
        /// Sets all fourteen level properties. CompleteLevelList is built afterwards in a separate
        /// step.
        /// </summary>
        private void InitAndroid()
        {
            CompleteLevel1 = "ANDROID_LEADERBOARD_ID_LEVEL1";
            CompleteLevel2 = "ANDROID_LEADERBOARD_ID_LEVEL2";
            CompleteLevel3 = "ANDROID_LEADERBOARD_ID_LEVEL3";
            CompleteLevel4 = "ANDROID_LEADERBOARD_ID_LEVEL4";
            CompleteLevel5 = "ANDROID_LEADERBOARD_ID_LEVEL5";
            CompleteLevel6 = "ANDROID_LEADERBOARD_ID_LEVEL6";
            CompleteLevel7 = "ANDROID_LEADERBOARD_ID_LEVEL7";
            CompleteLevel8 = "ANDROID_LEADERBOARD_ID_LEVEL8";
            CompleteLevel9 = "ANDROID_LEADERBOARD_ID_LEVEL9";
            CompleteLevel10 = "ANDROID_LEADERBOARD_ID_LEVEL10";
            CompleteLevel11 = "ANDROID_LEADERBOARD_ID_LEVEL11";
            CompleteLevel12 = "ANDROID_LEADERBOARD_ID_LEVEL12";
            CompleteLevel13 = "ANDROID_LEADERBOARD_ID_LEVEL13";
            CompleteLevel14 = "ANDROID_LEADERBOARD_ID_LEVEL14";
        }

        private void InitIOS()
        {
            CompleteLevel1 = "com.miridex.parallyzed.leaderboard.level1";
            CompleteLevel2 = "com.miridex.parallyzed.leaderboard.level2";
            CompleteLevel3 = "com.miridex.parallyzed.leaderboard.level3";
            CompleteLevel4 = "com.miridex.parallyzed.leaderboard.level4";
            CompleteLevel5 = "com.miridex.parallyzed.leaderboard.level5";
            CompleteLevel6 = "com.miridex.parallyzed.leaderboard.level6";
            CompleteLevel7 = "com.miridex.parallyzed.leaderboard.level7";
            CompleteLevel8 = "com.miridex.parallyzed.leaderboard.level8";
            CompleteLevel9 = "com.miridex.parallyzed.leaderboard.level9";
            CompleteLevel10 = "com.miridex.parallyzed.leaderboard.level10";
            CompleteLevel11 = "com.miridex.parallyzed.leaderboard.level11";
            CompleteLevel12 = "com.miridex.parallyzed.leaderboard.level12";
            CompleteLevel13 = "com.miridex.parallyzed.leaderboard.level13";
            CompleteLevel14 = "com.miridex.parallyzed.leaderboard.level14";
        }

        /// <summary>
        /// The order of this array sets the level-to-leaderboard mapping, so reordering it changes
        /// which board each level reports to.
        /// </summary>
        private void InitLevelCompleteLeaderboardList()
        {
            CompleteLevelList = new[] {
                CompleteLevel1,
                CompleteLevel2,
                CompleteLevel3,
                CompleteLevel4,
                CompleteLevel5,
                CompleteLevel6,
                CompleteLevel7,
                CompleteLevel8,
                CompleteLevel9,
                CompleteLevel10,
                CompleteLevel11,
                CompleteLevel12,
                CompleteLevel13,
                CompleteLevel14
            };
        }
    }
}
