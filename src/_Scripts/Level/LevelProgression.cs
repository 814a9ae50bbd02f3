/*
 * Plain settable values, read and written by UserDataController's serializer and merge; Id is not
 * part of the saved text.
 */
namespace Assets._Scripts.Level
{
    /// <summary>
    /// Saved progress of one level.
    /// </summary>
    public class LevelProgression
    {
        public int Id { get; set; }
        public int AttemptCount { get; set; }
        public int DieCount { get; set; }
        public int PassedDistancePercent { get; set; }
        public float PassedDistance { get; set; }
        public bool IsUnlocked { get; set; }
    }
}
