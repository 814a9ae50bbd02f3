/*
 * Holds progress for one pack's levels: attempt and death counts, best passed-distance percent and
 * unlock state for each level. It tracks the last unlocked and last played level indexes.
 * Recording a percent grants the economy reward. A new best of 100 reports the achievement and
 * leaderboard score, unlocks the next level if allowed and saves to the server. InitControllers
 * must run before recording progress, because those steps use the controllers it sets. Level
 * lookups fall back to a fresh unsaved record for indexes outside the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._Scripts.Data;
using Assets._Scripts.Level;

namespace Assets._Scripts.Pack
{
    public class PackProgression
    {
        public int Id { get; protected set; }
        public int LevelCount { get; protected set; }
        /// <summary>
        /// Zero-based index; levels at or below it are created unlocked, and it only ever moves
        /// forward in this class.
        /// </summary>
        public int LastUnlockedLevelId { get; set; }
        public int LastPlayedLevelId { get; set; }
        public List<LevelProgression> LevelProgressionList;
        public Action<int, int, string> WrongLevelIdAction;

        private UserDataController _userDataController;
        private GeneralController _controllers;

        /// <summary>
        /// Sets LastUnlockedLevelId before Init, because Init uses it to decide which new level
        /// records start unlocked.
        /// </summary>
        public PackProgression(int id, int levelCount, int lastUnlockLevelId)
        {
            Id = id;
            LevelCount = levelCount;
            LastUnlockedLevelId = lastUnlockLevelId;
            LastPlayedLevelId = 0;
            Init();
        }

        private void Init()
        {
            // Builds one record per level in index order, with levels 0 to LastUnlockedLevelId
            // unlocked; a count of 0 gives an empty list.
            LevelProgressionList = new List<LevelProgression>(LevelCount);
            for (int i = 0; i < LevelCount; i++)
            {
                LevelProgressionList.Insert(i, CreateLevelProgression(i));
            }
        }

        /// <summary>
        /// Only grows the list: if a pack gains levels, records are added for the new indexes, and
        /// a smaller count changes nothing.
        /// </summary>
        public void CheckLevelsCountChanges(int levelCount)
        {
            if (LevelProgressionList.Count < levelCount)
            {
                LevelCount = levelCount;
                for (int i = LevelProgressionList.Count; i < LevelCount; i++)
                {
                    // New levels are unlocked only if their index is at or below
                    // LastUnlockedLevelId.
                    LevelProgressionList.Add(CreateLevelProgression(i));
                }
            }
        }

        public void InitControllers(UserDataController userDataController, GeneralController controllers)
        {
            _userDataController = userDataController;
            _controllers = controllers;
        }

        /// <summary>
        /// For an out-of-range index the increment lands on a temporary record and is lost.
        /// </summary>
        public void IncrementLevelAttemptCount(int levelId)
        {
            GetLevelProgression(levelId).AttemptCount++;
        }

        public void IncrementLevelDieCount(int levelId)
        {
            GetLevelProgression(levelId).DieCount++;
        }


        public void SetLevelPassedDistancePercent(int currentPassedDistancePercent, float currentPassedDistance)
        {
            // Uses LastPlayedLevelId as the target level.
            SetLevelPassedDistancePercent(LastPlayedLevelId, currentPassedDistancePercent, currentPassedDistance);
        }

        public void SetLevelPassedDistancePercent(int levelId, int currentPassedDistancePercent, float currentPassedDistance)
        {
            // Only an in-range index becomes the last played level; UnlockNextLevel below reads
            // LastPlayedLevelId, not levelId.
            if (levelId < LevelCount)
            {
                LastPlayedLevelId = levelId;
            }
            var currentLevel = GetLevelProgression(levelId);
            // Only exactly 100 counts as completing the level.
            var isCompleteNow = 100.Equals(currentPassedDistancePercent);
            // The reward call runs on every submission, before the best-score check, and gets
            // whether the level was already passed before this run.
            _controllers.Economy.CompleteLevelReward(isCompleteNow, IsLevelPassed(currentLevel.Id), currentLevel.Id);
            // Keeps the best result: with a stored 60, a 45 returns here while a 60 or higher is
            // saved.
            if (currentPassedDistancePercent < currentLevel.PassedDistancePercent)
            {
                return;
            }
            currentLevel.PassedDistancePercent = currentPassedDistancePercent;
            currentLevel.PassedDistance = currentPassedDistance;
            // Runs on every new or equal best; it acts only when the stored percent is 100.
            UnlockNextLevel();
        }

        /// <summary>
        /// Reports the achievement and leaderboard score for a completed last played level and
        /// saves to the server. It unlocks the next level only when this level is the last unlocked
        /// one, a next level exists and UserDataController allows it. With 10 levels and level 3
        /// last unlocked, completing 3 unlocks 4.
        /// </summary>
        private void UnlockNextLevel()
        {
            var currentLevel = GetLevelProgression(LastPlayedLevelId);
            if (!100.Equals(currentLevel.PassedDistancePercent))
            {
                return;
            }
            _controllers.Achievements.UnlockCompleteLevelAchievement(LastPlayedLevelId, Id);
            _controllers.Leaderboard.SubmitCompleteLevelScore(LastPlayedLevelId, currentLevel.AttemptCount);
            // The unlock permission is checked against UserDataController's LastPlayedPackId, not
            // this pack's Id.
            if (currentLevel.Id.Equals(LastUnlockedLevelId) && LastUnlockedLevelId + 1 < LevelCount && _userDataController.IsCanUnlockLevel(_userDataController.LastPlayedPackId, LastUnlockedLevelId + 1))
            {
                LastUnlockedLevelId++;
                _controllers.WizzoCtrl.TrackAction(Wizzo.ACTION.LEVELCOMPLETE);
                GetLevelProgression(LastUnlockedLevelId).IsUnlocked = true;
            }
            // The save runs after every completion, whether or not a level was unlocked.
            _userDataController.SaveInServer();
        }

        public float GetLevelPassedDistance(int levelId)
        {
            return GetLevelProgression(levelId).PassedDistance;
        }

        public bool IsLastLevel()
        {
            return IsLastLevel(LastPlayedLevelId);
        }

        /// <summary>
        /// True only for index LevelCount - 1; with 10 levels that is 9.
        /// </summary>
        public bool IsLastLevel(int levelId)
        {
            return levelId.Equals(LevelCount - 1);
        }

        public int GetLevelAttemptCount()
        {
            return GetLevelAttemptCount(LastPlayedLevelId);
        }

        public int GetLevelAttemptCount(int levelId)
        {
            return GetLevelProgression(levelId).AttemptCount;
        }

        public int GetLevelDieCount()
        {
            return GetLevelDieCount(LastPlayedLevelId);
        }

        public int GetLevelDieCount(int levelId)
        {
            return GetLevelProgression(levelId).DieCount;
        }

        public int GetLevelPassedDistancePercent()
        {
            return GetLevelPassedDistancePercent(LastPlayedLevelId);
        }

        public int GetLevelPassedDistancePercent(int levelId)
        {
            return GetLevelProgression(levelId).PassedDistancePercent;
        }

        public bool IsLevelPassed(int levelId)
        {
            // Passed means a stored best of exactly 100 percent.
            return 100.Equals(GetLevelProgression(levelId).PassedDistancePercent);
        }

        public bool IsLevelUnlocked(int levelId)
        {
            return GetLevelProgression(levelId).IsUnlocked;
        }

        /// <summary>
        /// Marks the level unlocked and raises LastUnlockedLevelId only if the level is beyond it,
        /// so unlocking an earlier level leaves it unchanged.
        /// </summary>
        public void SetLevelUnlocked(int levelId)
        {
            GetLevelProgression(levelId).IsUnlocked = true;
            if (levelId > LastUnlockedLevelId)
            {
                LastUnlockedLevelId = levelId;
            }
        }

        private LevelProgression CreateLevelProgression(int levelId)
        {
            return new LevelProgression()
            {
                Id = levelId,
                AttemptCount = 0,
                DieCount = 0,
                PassedDistancePercent = 0,
                IsUnlocked = (levelId <= LastUnlockedLevelId),
            };
        }

        /// <summary>
        /// Returns a new detached record for a negative or too-large index, or a null slot, so
        /// reads give defaults and writes are not kept.
        /// </summary>
        private LevelProgression GetLevelProgression(int levelId)
        {
            if (LevelProgressionList.ElementAtOrDefault(levelId) == null)
            {
                return CreateLevelProgression(levelId);
            }
            return LevelProgressionList[levelId];
        }
    }
}
