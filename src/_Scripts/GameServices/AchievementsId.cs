/*
 * Holds the achievement id strings that AchievementsController passes to the game services, as
 * read-only properties set once in the constructor. The constructor assigns each single id first
 * and then copies the fourteen level ids into CompleteLevelList. This order is needed because the
 * array takes the values the properties hold at that moment. Platinum and the counter ids are read
 * by name. The level ids are read only through the list, at index levelId - 2, so game level 2
 * unlocks CompleteLevel1 and game level 15 unlocks CompleteLevel14.
 */
using UnityEngine;

namespace Assets._Scripts.GameServices
{
    public class AchievementsId
    {
        public AchievementsId()
        {
            // Only the Android ids are loaded here; InitIOS is never called, so iPhone uses these
            // same strings.
            InitAndroid();
            // This must come after the ids are assigned: built first, the array would hold
            // fourteen nulls, and a CompleteLevel property reassigned later would not change the
            // list.
            InitLevelCompleteAchievementList();
        }

        /// <summary>
        /// Granted only after all fourteen level ids and the four top-tier counter ids read as
        /// unlocked.
        /// </summary>
        public string Platinum { get; private set; }
        public string Die1 { get; private set; }
        /// <summary>
        /// Die100, Switch1000, Airswitch50 and Jump300 are the top tiers that the Platinum check
        /// reads. The lower tiers are only incremented.
        /// </summary>
        public string Die100 { get; private set; }
        public string Switch250 { get; private set; }
        public string Switch500 { get; private set; }
        public string Switch1000 { get; private set; }
        public string Airswitch50 { get; private set; }
        public string Jump100 { get; private set; }
        public string Jump200 { get; private set; }
        public string Jump300 { get; private set; }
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
        /// Fourteen entries in level order, read from index 0 with callers' levels offset by 2. Any
        /// level above 15 falls outside the array.
        /// </summary>
        public string[] CompleteLevelList { get; private set; }

        /// <summary>
        /// Placeholders for the real Google Play ids.
        /// </summary>
        private void InitAndroid()
        {
            // Every property except CompleteLevelList is assigned here. A property skipped here
            // would stay null and be passed on as a null id.
            Platinum = "ANDROID_ACHIEVEMENT_ID_PLATINUM";
            Die1 = "ANDROID_ACHIEVEMENT_ID_DIE1";
            Die100 = "ANDROID_ACHIEVEMENT_ID_DIE100";
            Switch250 = "ANDROID_ACHIEVEMENT_ID_SWITCH250";
            Switch500 = "ANDROID_ACHIEVEMENT_ID_SWITCH500";
            Switch1000 = "ANDROID_ACHIEVEMENT_ID_SWITCH1000";
            Airswitch50 = "ANDROID_ACHIEVEMENT_ID_AIRSWITCH50";
            Jump100 = "ANDROID_ACHIEVEMENT_ID_JUMP100";
            Jump200 = "ANDROID_ACHIEVEMENT_ID_JUMP200";
            Jump300 = "ANDROID_ACHIEVEMENT_ID_JUMP300";
            CompleteLevel1 = "ANDROID_ACHIEVEMENT_ID_LEVEL1";
            CompleteLevel2 = "ANDROID_ACHIEVEMENT_ID_LEVEL2";
            CompleteLevel3 = "ANDROID_ACHIEVEMENT_ID_LEVEL3";
            CompleteLevel4 = "ANDROID_ACHIEVEMENT_ID_LEVEL4";
            CompleteLevel5 = "ANDROID_ACHIEVEMENT_ID_LEVEL5";
            CompleteLevel6 = "ANDROID_ACHIEVEMENT_ID_LEVEL6";
            CompleteLevel7 = "ANDROID_ACHIEVEMENT_ID_LEVEL7";
            CompleteLevel8 = "ANDROID_ACHIEVEMENT_ID_LEVEL8";
            CompleteLevel9 = "ANDROID_ACHIEVEMENT_ID_LEVEL9";
            CompleteLevel10 = "ANDROID_ACHIEVEMENT_ID_LEVEL10";
            CompleteLevel11 = "ANDROID_ACHIEVEMENT_ID_LEVEL11";
            CompleteLevel12 = "ANDROID_ACHIEVEMENT_ID_LEVEL12";
            CompleteLevel13 = "ANDROID_ACHIEVEMENT_ID_LEVEL13";
            CompleteLevel14 = "ANDROID_ACHIEVEMENT_ID_LEVEL14";
            
        }

        private void InitIOS()
        {
            Platinum = "com.miridex.parallyzed.platinum";
            Die1 = "com.miridex.parallyzed.die1";
            Die100 = "com.miridex.parallyzed.die100";
            Switch250 = "com.miridex.parallyzed.switch250";
            Switch500 = "com.miridex.parallyzed.switch500";
            Switch1000 = "com.miridex.parallyzed.switch1000";
            Airswitch50 = "com.miridex.parallyzed.airswitch50";
            Jump100 = "com.miridex.parallyzed.jump100";
            Jump200 = "com.miridex.parallyzed.jump200";
            Jump300 = "com.miridex.parallyzed.jump300";
            CompleteLevel1 = "com.miridex.parallyzed.level1";
            CompleteLevel2 = "com.miridex.parallyzed.level2";
            CompleteLevel3 = "com.miridex.parallyzed.level3";
            CompleteLevel4 = "com.miridex.parallyzed.level4";
            CompleteLevel5 = "com.miridex.parallyzed.level5";
            CompleteLevel6 = "com.miridex.parallyzed.level6";
            CompleteLevel7 = "com.miridex.parallyzed.level7";
            CompleteLevel8 = "com.miridex.parallyzed.level8";
            CompleteLevel9 = "com.miridex.parallyzed.level9";
            CompleteLevel10 = "com.miridex.parallyzed.level10";
            CompleteLevel11 = "com.miridex.parallyzed.level11";
            CompleteLevel12 = "com.miridex.parallyzed.level12";
            CompleteLevel13 = "com.miridex.parallyzed.level13";
            CompleteLevel14 = "com.miridex.parallyzed.level14";
        }

        /// <summary>
        /// A new array is built on each call, and its order sets which game level maps to which
        /// achievement id.
        /// </summary>
        private void InitLevelCompleteAchievementList()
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
