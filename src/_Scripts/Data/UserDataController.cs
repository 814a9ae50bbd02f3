/*
 * Holds the player's progress and settings in memory, loading them from PlayerPrefs when
 * constructed and writing them back only when Save is called. Per-pack level progress lives in a
 * list of PackProgression objects that the pack methods look up by id, creating an empty pack on
 * first use. That list is stored under one PlayerPrefs key as a single delimited string. The
 * counter methods raise both per-level and global totals and pass each new global total to the
 * achievements controller. Saves from elsewhere arrive as that same string format and are merged
 * level by level, after which UserDataUpdatedAction tells listeners to redraw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets._Scripts.Pack;
using UnityEngine;

namespace Assets._Scripts.Data
{
/// <summary>
/// The player's progress: packs, flags and counters, restored from PlayerPrefs on creation and
/// written back by Save. Platform subclasses add the cloud saves.
/// </summary>
public abstract class UserDataController
{
    /// <summary>
    /// PlayerPrefs key of the serialized pack list; protected so subclasses read and write the same
    /// key.
    /// </summary>
    protected const string PackProgressionString = "PackProgressionString";
    /// <summary>
    /// Default for LastPlayedPackId, and the pack that IsLastPack expects to follow the last one.
    /// </summary>
    private const int FirstPackId = 1;
    /// <summary>
    /// Levels below this index are unlocked by passing the one before; the others need a key or
    /// the premium version.
    /// </summary>
    private const int FreeLevelCount = 3;

    /// <summary>
    /// Raised in this class only at the end of MergeDeserializePackProgressionByList; the instance
    /// keeps its subscribers until they remove themselves.
    /// </summary>
    public Action UserDataUpdatedAction;

    protected GeneralController _controllers;
    /// <summary>
    /// Replaced as a whole by Restore; lookups use FirstOrDefault, so if a saved string held the
    /// same id twice, only the first pack with that id is ever used.
    /// </summary>
    protected List<PackProgression> _packProgressionList;

    private bool _isTrailerShown;
    private int _lastPlayedPackId;
    private int _packMaxCount;
    private bool _isPremiumVersion;
    private bool _noAdsBought;
    private bool _isSoundOn;
    private bool _isMusicOn;
    private bool _isRatePopupShown;
    private bool _isRoofbotCrossPromoButtonPressed;
    private bool _isNewIslandPopupShown;
    private bool _isFreeReviveShown;
    private int _popupTutorialHedgehogShownCount;
    private int _coins;
    private int _dieCount;
    private int _jumpCount;
    private int _switchCount;
    private int _switchCountInTheAir;

    /// <summary>
    /// Restore runs from the base constructor, so saved values are in place before a subclass
    /// constructor body runs.
    /// </summary>
    protected UserDataController(GeneralController controllers)
    {
        _controllers = controllers;
        Restore();
    }

    #region Properties

    /// <summary>
    /// The properties are virtual so a subclass can keep values elsewhere; Save reads every value
    /// through them, while Restore writes the fields directly except for Coins.
    /// </summary>
    public virtual bool IsTrailerShown { get { return _isTrailerShown; } set { _isTrailerShown = value; } }
    public virtual int LastPlayedPackId { get { return _lastPlayedPackId; } set { _lastPlayedPackId = value; } }
    public virtual int PackMaxCount { get { return _packMaxCount; } set { _packMaxCount = value; } }
    public virtual bool IsPremiumVersion { get { return _isPremiumVersion; } set { _isPremiumVersion = value; } }
    public virtual bool NoAdsBought { get { return _noAdsBought; } set { _noAdsBought = value; } }
    public virtual bool IsSoundOn { get { return _isSoundOn; } set { _isSoundOn = value; } }
    public virtual bool IsMusicOn { get { return _isMusicOn; } set { _isMusicOn = value; } }
    public virtual bool IsRatePopupShown { get { return _isRatePopupShown; } set { _isRatePopupShown = value; } }
    public virtual bool IsRoofbotCrossPromoButtonPressed { get { return _isRoofbotCrossPromoButtonPressed; } set { _isRoofbotCrossPromoButtonPressed = value; } }
    public virtual bool IsNewIslandPopupShown { get { return _isNewIslandPopupShown; } set { _isNewIslandPopupShown = value; } }
    public virtual bool IsFreeReviveShown { get { return _isFreeReviveShown; } set { _isFreeReviveShown = value; } }
    public virtual int PopupTutorialHedgehogShownCount { get { return _popupTutorialHedgehogShownCount; } set { _popupTutorialHedgehogShownCount = value; } }
    /// <summary>
    /// Coins and the counters can be set only from this class or a subclass, through AddCoins,
    /// DenudeCoins and the increment methods.
    /// </summary>
    public virtual int Coins { get { return _coins; } protected set { _coins = value; } }
    public virtual int DieCount { get { return _dieCount; } protected set { _dieCount = value; } }
    public virtual int JumpCount { get { return _jumpCount; } protected set { _jumpCount = value; } }
    public virtual int SwitchCount { get { return _switchCount; } protected set { _switchCount = value; } }
    public virtual int SwitchCountInTheAir { get { return _switchCountInTheAir; } protected set { _switchCountInTheAir = value; } }

    #endregion

    /// <summary>
    /// Reads the saved values into the base fields, and the coins through their property, so an
    /// override that holds them in memory starts from the saved amount.
    /// </summary>
    private void Restore()
    {
        // A missing key gives an empty string, which deserializes to an empty list.
        _packProgressionList = DeserializePackProgression(PlayerPrefs.GetString(PackProgressionString, string.Empty));
        _isTrailerShown = 1 == PlayerPrefs.GetInt("IsTrailerShown", 0);
        // These defaults apply on first run and after DeleteData: pack 1, a pack count of 2, sound
        // and music on, every other flag off and every count zero.
        _lastPlayedPackId = PlayerPrefs.GetInt("LastPlayedPackId", FirstPackId);
        _packMaxCount = PlayerPrefs.GetInt("PackMaxCount", 2);
        _isPremiumVersion = 1 == PlayerPrefs.GetInt("IsPremiumVersion", 0);
        _noAdsBought = 1 == PlayerPrefs.GetInt("NoAdsBought", 0);
        // Bools are stored as ints, and only a stored 1 reads as true.
        _isSoundOn = 1 == PlayerPrefs.GetInt("IsSoundOn", 1);
        _isMusicOn = 1 == PlayerPrefs.GetInt("IsMusicOn", 1);
        _isRatePopupShown = 1 == PlayerPrefs.GetInt("IsRatePopupShown", 0);
        _isRoofbotCrossPromoButtonPressed = 1 == PlayerPrefs.GetInt("IsRoofbotCrossPromoButtonPressed", 0);
        _isNewIslandPopupShown = 1 == PlayerPrefs.GetInt("IsNewIslandPopupShown", 0);
        _isFreeReviveShown = 1 == PlayerPrefs.GetInt("IsFreeReviveShown", 0);
        _popupTutorialHedgehogShownCount = PlayerPrefs.GetInt("PopupTutorialHedgehogShownCount", 0);
        Coins = PlayerPrefs.GetInt("Coins", 0);
        _dieCount = PlayerPrefs.GetInt("DieCount", 0);
        _jumpCount = PlayerPrefs.GetInt("JumpCount", 0);
        _switchCount = PlayerPrefs.GetInt("SwitchCount", 0);
        _switchCountInTheAir = PlayerPrefs.GetInt("SwitchCountInTheAir", 0);
    }

    /// <summary>
    /// Empty in the base class; a hook for subclasses, and unlike Restore it is not called from the
    /// constructor.
    /// </summary>
    public virtual void Init()
    {
    }

    public virtual void DeleteData()
    {
        // Clears every PlayerPrefs key, not only the ones this class writes, flushes that to disk,
        // then Restore reloads the defaults and an empty pack list; later pack calls recreate
        // packs empty through Pack.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Restore();
    }

    /// <summary>
    /// SetInt and SetString only buffer values; the PlayerPrefs.Save call at the end writes them to
    /// disk.
    /// </summary>
    public virtual void Save()
    {
        PlayerPrefs.SetString(PackProgressionString, SerializePackProgression());
        PlayerPrefs.SetInt("IsTrailerShown", IsTrailerShown ? 1 : 0);
        PlayerPrefs.SetInt("LastPlayedPackId", LastPlayedPackId);
        PlayerPrefs.SetInt("PackMaxCount", PackMaxCount);
        PlayerPrefs.SetInt("IsPremiumVersion", IsPremiumVersion ? 1 : 0);
        PlayerPrefs.SetInt("NoAdsBought", NoAdsBought ? 1 : 0);
        PlayerPrefs.SetInt("IsSoundOn", IsSoundOn ? 1 : 0);
        PlayerPrefs.SetInt("IsMusicOn", IsMusicOn ? 1 : 0);
        PlayerPrefs.SetInt("IsRatePopupShown", IsRatePopupShown ? 1 : 0);
        PlayerPrefs.SetInt("IsRoofbotCrossPromoButtonPressed", IsRoofbotCrossPromoButtonPressed ? 1 : 0);
        PlayerPrefs.SetInt("IsNewIslandPopupShown", IsNewIslandPopupShown ? 1 : 0);
        PlayerPrefs.SetInt("IsFreeReviveShown", IsFreeReviveShown ? 1 : 0);
        PlayerPrefs.SetInt("PopupTutorialHedgehogShownCount", PopupTutorialHedgehogShownCount);
        PlayerPrefs.SetInt("Coins", Coins);
        PlayerPrefs.SetInt("DieCount", DieCount);
        PlayerPrefs.SetInt("JumpCount", JumpCount);
        PlayerPrefs.SetInt("SwitchCount", SwitchCount);
        PlayerPrefs.SetInt("SwitchCountInTheAir", SwitchCountInTheAir);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// In the base class this is only a local save; subclasses can override it to upload as well.
    /// </summary>
    public virtual void SaveInServer()
    {
        Save();
    }

    #region Packs

    /// <summary>
    /// Creates the pack, or grows a saved one to the level count, and hands it the controllers.
    /// </summary>
    public virtual void InitPack(int packId, int levelCount, int lastUnlockLevelId)
    {
        var pack = _packProgressionList.FirstOrDefault(p => p.Id == packId);
        if (null == pack)
        {
            pack = new PackProgression(packId, levelCount, lastUnlockLevelId);
            _packProgressionList.Add(pack);
        }
        else
        {
            pack.CheckLevelsCountChanges(levelCount);
        }
        // Runs for new and existing packs alike, so calling InitPack again hands the controllers
        // over again.
        pack.InitControllers(this, _controllers);
    }

    /// <summary>
    /// A pack that no level-select page has set up yet starts empty.
    /// </summary>
    private PackProgression Pack(int packId)
    {
        var pack = _packProgressionList.FirstOrDefault(p => p.Id == packId);
        if (null == pack)
        {
            // Level count 0 and last unlocked level 0; the base InitPack adds the pack to the
            // list, so the First call below finds it.
            InitPack(packId, 0, 0);
            pack = _packProgressionList.First(p => p.Id == packId);
        }
        return pack;
    }

    public int GetLastPlayedLevelId(int packId)
    {
        return Pack(packId).LastPlayedLevelId;
    }

    /// <summary>
    /// The chosen level's pack becomes the last played pack too.
    /// </summary>
    public void SetLastPlayedLevel(int packId, int levelId)
    {
        LastPlayedPackId = packId;
        Pack(packId).LastPlayedLevelId = levelId;
    }

    public int GetLevelAttemptCount(int packId, int levelId)
    {
        return Pack(packId).GetLevelAttemptCount(levelId);
    }

    public int GetLevelDieCount(int packId, int levelId)
    {
        return Pack(packId).GetLevelDieCount(levelId);
    }

    public float GetLevelPassedDistance(int packId, int levelId)
    {
        return Pack(packId).GetLevelPassedDistance(levelId);
    }

    public int GetLevelPassedDistancePercent(int packId, int levelId)
    {
        return Pack(packId).GetLevelPassedDistancePercent(levelId);
    }

    public void SetLevelPassedDistancePercent(int packId, int levelId, int currentPassedDistancePercent, float currentPassedDistance)
    {
        Pack(packId).SetLevelPassedDistancePercent(levelId, currentPassedDistancePercent, currentPassedDistance);
    }

    public bool IsLevelPassed(int packId, int levelId)
    {
        return Pack(packId).IsLevelPassed(levelId);
    }

    public bool IsLevelUnlocked(int packId, int levelId)
    {
        return Pack(packId).IsLevelUnlocked(levelId);
    }

    public void SetLevelUnlocked(int packId, int levelId)
    {
        Pack(packId).SetLevelUnlocked(levelId);
    }

    public int GetLastUnlockLevelId(int packId)
    {
        return Pack(packId).LastUnlockedLevelId;
    }

    /// <summary>
    /// Unlocks the level after the last unlocked one; false when that was the pack's last level.
    /// </summary>
    public bool UnlockNextLevel(int packId)
    {
        var pack = Pack(packId);
        // Example: if the last unlocked id is 2 and level 2 is not the pack's last, level 3 is
        // unlocked and the method returns true.
        if (pack.IsLastLevel(pack.LastUnlockedLevelId))
        {
            return false;
        }
        pack.SetLevelUnlocked(pack.LastUnlockedLevelId + 1);
        return true;
    }

    public bool IsLastLevel(int packId, int levelId)
    {
        return Pack(packId).IsLastLevel(levelId);
    }

    /// <summary>
    /// Packs are played from pack 1 upwards and wrap to pack 0, so the last is the one before pack 1.
    /// </summary>
    public bool IsLastPack(int packId)
    {
        // Example with PackMaxCount 2: pack 0 gives (0 + 1) % 2 = 1, which equals FirstPackId, so
        // it is last; pack 1 gives 2 % 2 = 0, so it is not.
        return FirstPackId == (packId + 1) % PackMaxCount;
    }

    public void GotoNextPack()
    {
        // Example with PackMaxCount 2: pack 1 becomes 0 and pack 0 becomes 1; only
        // LastPlayedPackId changes, and nothing is saved until Save runs.
        LastPlayedPackId = (LastPlayedPackId + 1) % PackMaxCount;
    }

    /// <summary>
    /// Whether passing the level before this one is enough to unlock it, without a key or the
    /// premium version.
    /// </summary>
    public bool IsCanUnlockLevel(int packId, int levelId)
    {
        // With FreeLevelCount 3, level ids 0, 1 and 2 return true in any pack.
        return levelId < FreeLevelCount;
    }

    #endregion

    #region Counters and coins

    public void IncrementLevelAttemptCount(int packId, int levelId)
    {
        Pack(packId).IncrementLevelAttemptCount(levelId);
    }

    public void IncrementLevelDieCount(int packId, int levelId)
    {
        // Both the level's own death count and the global DieCount go up; the achievements receive
        // the new global total, not the increment.
        Pack(packId).IncrementLevelDieCount(levelId);
        DieCount++;
        _controllers.Achievements.IncrementDieAchievements(DieCount);
    }

    public void IncreaseJumpCount(int count)
    {
        // The count is added as given, and the achievements controller receives the running total;
        // the switch and air-switch methods below follow the same pattern.
        JumpCount += count;
        _controllers.Achievements.IncrementJumpAchievements(JumpCount);
    }

    public void IncreaseSwitchCount(int count)
    {
        SwitchCount += count;
        _controllers.Achievements.IncrementSwitchAchievements(SwitchCount);
    }

    public void IncreaseAirSwitchCount(int count)
    {
        SwitchCountInTheAir += count;
        _controllers.Achievements.IncrementAirSwitchAchievements(SwitchCountInTheAir);
    }

    public bool AddCoins(int count)
    {
        // Negative amounts are refused and Coins is left unchanged; zero is accepted and returns
        // true.
        if (count < 0)
        {
            return false;
        }
        Coins += count;
        return true;
    }

    public bool CanDenudeCoins(int count)
    {
        // Example with 10 coins: 10 gives true, 11 gives false, -1 gives false.
        return 0 <= count && count <= Coins;
    }

    public bool DenudeCoins(int count)
    {
        // A refused amount returns false without touching Coins, so this method cannot take Coins
        // below zero.
        if (!CanDenudeCoins(count))
        {
            return false;
        }
        Coins -= count;
        return true;
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Packs separated by ';'; a pack is "id,levelCount,lastUnlocked,lastPlayed:" and its levels
    /// separated by '/', each "attempts|deaths|percent|distance|unlocked".
    /// </summary>
    public string SerializePackProgression()
    {
        // Example: a pack with id 1 and two levels could give "1,2,0,0:3|1|45|12.5|1/0|0|0|0|0".
        // The distance is written with the invariant culture so it always uses '.', which matches
        // the float.Parse in DeserializePackProgression.
        return string.Join(";", _packProgressionList.Select(p =>
            string.Join(",", p.Id, p.LevelCount, p.LastUnlockedLevelId, p.LastPlayedLevelId) + ":" +
            string.Join("/", p.LevelProgressionList.Select(l => string.Join("|", l.AttemptCount, l.DieCount,
                l.PassedDistancePercent, l.PassedDistance.ToString(CultureInfo.InvariantCulture), l.IsUnlocked ? 1 : 0)))));
    }

    private static List<PackProgression> DeserializePackProgression(string data)
    {
        var packs = new List<PackProgression>();
        // Null or empty data, as on first run or after DeleteData, yields no packs.
        if (string.IsNullOrEmpty(data))
        {
            return packs;
        }
        try
        {
            foreach (var packText in data.Split(';'))
            {
                // A pack with no levels is written with nothing after ':', which the empty-text
                // check below turns into zero levels.
                var parts = packText.Split(':');
                var head = parts[0].Split(',').Select(int.Parse).ToArray();
                // The header order is id, level count, last unlocked, last played, as
                // SerializePackProgression writes it; LastPlayedLevelId is not a constructor
                // argument, so it is set afterwards.
                var pack = new PackProgression(head[0], head[1], head[2]) { LastPlayedLevelId = head[3] };
                var levels = 0 == parts[1].Length ? new string[0] : parts[1].Split('/');
                // Saved levels beyond the pack's list are skipped; if fewer were saved, the
                // remaining levels keep the values the constructor gave them.
                for (int i = 0; i < levels.Length && i < pack.LevelProgressionList.Count; i++)
                {
                    var values = levels[i].Split('|');
                    var level = pack.LevelProgressionList[i];
                    level.AttemptCount = int.Parse(values[0]);
                    level.DieCount = int.Parse(values[1]);
                    level.PassedDistancePercent = int.Parse(values[2]);
                    level.PassedDistance = float.Parse(values[3], CultureInfo.InvariantCulture);
                    // Only the text "1" marks a level as unlocked.
                    level.IsUnlocked = "1" == values[4];
                }
                packs.Add(pack);
            }
        }
        catch (Exception e)
        {
            // Any malformed part, such as a missing field or a bad number, discards every pack in
            // this string, not only the broken one, and the caller gets an empty list.
            Debug.Log("Saved progress could not be read: " + e.Message);
            return new List<PackProgression>();
        }
        return packs;
    }

    /// <summary>
    /// Merges saves from elsewhere into this one: per level the best percent and distance, the
    /// larger counts and any unlock, and the furthest last unlocked level.
    /// </summary>
    public void MergeDeserializePackProgressionByList(List<string> packProgressionStringList)
    {
        // Each string is parsed on its own, so one that cannot be read adds no packs while the
        // others still merge.
        foreach (var remote in packProgressionStringList.SelectMany(DeserializePackProgression))
        {
            var local = _packProgressionList.FirstOrDefault(p => p.Id == remote.Id);
            if (null == local)
            {
                // A pack that is unknown locally is taken as it is and given the controllers, as
                // InitPack does for new packs.
                _packProgressionList.Add(remote);
                remote.InitControllers(this, _controllers);
                continue;
            }
            // The loop below indexes the local list with the remote pack's level count, so the
            // local pack must hold at least that many levels once this call returns.
            local.CheckLevelsCountChanges(remote.LevelCount);
            for (int i = 0; i < remote.LevelProgressionList.Count; i++)
            {
                var mine = local.LevelProgressionList[i];
                var theirs = remote.LevelProgressionList[i];
                // Example: local 40% with 5 attempts against remote 70% with 3 attempts gives 70%
                // and 5 attempts. Because only maxima and ORs are taken, merging the same save
                // twice changes nothing.
                mine.PassedDistancePercent = Math.Max(mine.PassedDistancePercent, theirs.PassedDistancePercent);
                mine.PassedDistance = Math.Max(mine.PassedDistance, theirs.PassedDistance);
                mine.AttemptCount = Math.Max(mine.AttemptCount, theirs.AttemptCount);
                mine.DieCount = Math.Max(mine.DieCount, theirs.DieCount);
                mine.IsUnlocked = mine.IsUnlocked || theirs.IsUnlocked;
            }
            // Only pack progress is merged; LastPlayedLevelId, coins and the flags stay local, and
            // nothing is saved here.
            local.LastUnlockedLevelId = Math.Max(local.LastUnlockedLevelId, remote.LastUnlockedLevelId);
        }
        // Fires once after all strings are processed, even if none of them changed anything.
        if (null != UserDataUpdatedAction)
        {
            UserDataUpdatedAction();
        }
    }

    #endregion
}
}
