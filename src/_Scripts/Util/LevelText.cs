namespace Assets._Scripts.Util
{
    /// <summary>
    /// Captions that name a pack and a level; levels are shown 1-based.
    /// </summary>
    public static class LevelText
    {
        /// <summary>
        /// "Level 3", or "Pack 1 - Level 3" with the pack named (the loading caption).
        /// </summary>
        public static string GetById(int packId, int levelId, bool withPack)
        {
            var level = "Level " + (levelId + 1);
            return withPack ? "Pack " + packId + " - " + level : level;
        }
    }
}
