using System;

namespace Assets._Scripts.Util
{
    /// <summary>
    /// Captions that name a pack and a level.
    /// </summary>
    public static class LevelText
    {
        public static string GetById(int packId, int levelId, bool flag) { throw new NotImplementedException(); }
    }
}
