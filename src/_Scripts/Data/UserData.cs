/*
 * Gives the rest of the game one persistent entry point to player data. Awake picks a platform
 * UserDataController, Start calls its Init, and every property and method here forwards to that
 * controller, which holds the data and talks to the cloud services. Data is saved when the app
 * quits and when it goes into the background. Because the controller is built in Awake, members
 * used before then throw, except Save, which returns.
 */
using Assets._Scripts.Control;
using UnityEngine;

namespace Assets._Scripts.Data
{
public class UserData : MonoBehaviour
{
    #region Instance Variables

    private UserDataController _userDataController;
    private GeneralController _controllers;

    #endregion

    /// <summary>
    /// Hands out the controller itself for members this class does not forward.
    /// </summary>
    public UserDataController GetUserData()
    {
        return _userDataController;
    }

    #region Properties
    
    public bool IsTrailerShown
    {
        get { return _userDataController.IsTrailerShown; }
        set { _userDataController.IsTrailerShown = value; }
    }
    
    public int LastPlayedPackId
    {
        get { return _userDataController.LastPlayedPackId; }
        set { _userDataController.LastPlayedPackId = value; }
    }

    public int PackMaxCount
    {
        get { return _userDataController.PackMaxCount; }
        set { _userDataController.PackMaxCount = value; }
    }

    public bool IsPremiumVersion
    {
        get { return _userDataController.IsPremiumVersion; }
        set { _userDataController.IsPremiumVersion = value; }
    }

    public bool NoAdsBought
    {
        get { return _userDataController.NoAdsBought; }
        set { _userDataController.NoAdsBought = value; }
    }

    public bool IsSoundOn
    {
        get { return _userDataController.IsSoundOn; }
        set { _userDataController.IsSoundOn = value; }
    }

    public bool IsMusicOn
    {
        get { return _userDataController.IsMusicOn; }
        set { _userDataController.IsMusicOn = value; }
    }

    public bool IsRatePopupShown
    {
        get { return _userDataController.IsRatePopupShown; }
        set { _userDataController.IsRatePopupShown = value; }
    }

    /// <summary>
    /// Maps to IsRoofbotCrossPromoButtonPressed on the controller, so this popup flag and that
    /// button flag are one stored value.
    /// </summary>
    public bool IsRoofbotCrossPromoPopupShown
    {
        get { return _userDataController.IsRoofbotCrossPromoButtonPressed; }
        set { _userDataController.IsRoofbotCrossPromoButtonPressed = value; }
    }

    public bool IsNewIslandPopupShown
    {
        get { return _userDataController.IsNewIslandPopupShown; }
        set { _userDataController.IsNewIslandPopupShown = value; }
    }

    /// <summary>
    /// Read-only here; callers change coins through AddCoins and DenudeCoins.
    /// </summary>
    public int Coins
    {
        get { return _userDataController.Coins; }
    }

    public int DieCount
    {
        get { return _userDataController.DieCount; }
    }

    public bool IsFreeReviveShown
    {
        get { return _userDataController.IsFreeReviveShown; }
        set { _userDataController.IsFreeReviveShown = value; }
    }

    public int PopupTutorialHedgehogShownCount
    {
        get { return _userDataController.PopupTutorialHedgehogShownCount; }
        set { _userDataController.PopupTutorialHedgehogShownCount = value; }
    }

    #endregion

    #region Unity lifecycle

    private void OnApplicationQuit()
    {
        Save();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Unity passes true when the app goes to the background and false when it returns, so only
        // pausing saves; quitting saves through OnApplicationQuit.
        if (false == pauseStatus)
        {
            return;
        }
        Save();
    }

    private void Awake()
    {
        // The object outlives scene loads, so one controller and its loaded data serve every
        // scene.
        DontDestroyOnLoad(gameObject);
        // The GeneralController found here is handed to the platform controller, whose Init
        // reaches the save controllers through it.
        _controllers = FindObjectOfType<GeneralController>();
        // Builds the platform's controller; the Android one on every other platform.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                _userDataController = new IosUserDataController(_controllers);
                break;
            case RuntimePlatform.tvOS:
                _userDataController = new TvOsUserDataController(_controllers);
                break;
            default:
                _userDataController = new AndroidUserDataController(_controllers);
                break;
        }
    }

    /// <summary>
    /// Start runs after every Awake in the scene, so Init sees objects already set up in their own
    /// Awake.
    /// </summary>
    private void Start()
    {
        _userDataController.Init();
    }

    #endregion

    #region Public methods
    /// <summary>
    /// Calling Init again re-arms the cloud listeners that removed themselves after firing; the
    /// platform Init removes before adding, so nothing is subscribed twice.
    /// </summary>
    public void Init()
    {
        _userDataController.Init();
    }

    public void DeleteData()
    {
        _userDataController.DeleteData();
    }

    /// <summary>
    /// Forwards to the platform controller; the Android override only calls the base version.
    /// </summary>
    public void InitPack(int packId, int levelCount, int lastUnlockLevelId)
    {
        _userDataController.InitPack(packId, levelCount, lastUnlockLevelId);
    }

    public int GetLastPlayedLevelId(int packId)
    {
        return _userDataController.GetLastPlayedLevelId(packId);
    }
    
    public void SetLastPlayedLevel(int packId, int levelId)
    {
        _userDataController.SetLastPlayedLevel(packId, levelId);
    }

    public int GetLevelAttemptCount(int packId, int levelId)
    {
        return _userDataController.GetLevelAttemptCount(packId, levelId);
    }

    public int GetLevelDieCount(int packId, int levelId)
    {
        return _userDataController.GetLevelDieCount(packId, levelId);
    }
    
    public float GetLevelPassedDistance(int packId, int levelId)
    {
        return _userDataController.GetLevelPassedDistance(packId, levelId);
    }

    public int GetLevelPassedDistancePercent(int packId, int levelId)
    {
        return _userDataController.GetLevelPassedDistancePercent(packId, levelId);
    }
    public void SetLevelPassedDistancePercent(int packId, int levelId, int currentPassedDistancePercent, float currentPassedDistance)
    {
        _userDataController.SetLevelPassedDistancePercent(packId, levelId, currentPassedDistancePercent, currentPassedDistance);
    }

    public bool IsLevelPassed(int packId, int levelId)
    {
        return _userDataController.IsLevelPassed(packId, levelId);
    }

    public bool IsLevelUnlocked(int packId, int levelId)
    {
        return _userDataController.IsLevelUnlocked(packId, levelId);
    }
    public void SetLevelUnlocked(int packId, int levelId)
    {
        _userDataController.SetLevelUnlocked(packId, levelId);
    }

    public int GetLastUnlockLevelId(int packId)
    {
        return _userDataController.GetLastUnlockLevelId(packId);
    }

    public bool UnlockNextLevel(int packId)
    {
        return _userDataController.UnlockNextLevel(packId);
    }

    public bool IsLastLevel(int packId, int levelId)
    {
        return _userDataController.IsLastLevel(packId, levelId);
    }
    
    public bool IsLastPack(int packId)
    {
        return _userDataController.IsLastPack(packId);
    }

    public void GotoNextPack()
    {
        _userDataController.GotoNextPack();
    }

    public void IncrementLevelAttemptCount(int packId, int levelId)
    {
        _userDataController.IncrementLevelAttemptCount(packId, levelId);
    }

    public void IncrementLevelDieCount(int packId, int levelId)
    {
        _userDataController.IncrementLevelDieCount(packId, levelId);
    }
    
    public void IncreaseJumpCount(int count)
    {
        _userDataController.IncreaseJumpCount(count);
    }

    public void IncreaseAirSwitchCount(int count)
    {
        _userDataController.IncreaseAirSwitchCount(count);
    }

    public void IncreaseSwitchCount(int count)
    {
        _userDataController.IncreaseSwitchCount(count);
    }

    public bool AddCoins(int count)
    {
        return _userDataController.AddCoins(count);
    }

    public bool DenudeCoins(int count)
    {
        return _userDataController.DenudeCoins(count);
    }

    public bool CanDenudeCoins(int count)
    {
        return _userDataController.CanDenudeCoins(count);
    }

    public bool IsCanUnlockLevel(int packId, int levelId)
    {
        return _userDataController.IsCanUnlockLevel(packId, levelId);
    }

    /// <summary>
    /// On Android and iOS this writes the progression to PlayerPrefs and then to the cloud; the
    /// quit and pause hooks call Save instead.
    /// </summary>
    public void SaveInServer()
    {
        _userDataController.SaveInServer();
    }

    public void Save()
    {
        if (null == _userDataController)
        {
            return;
        }

        _userDataController.Save();
    }

    #endregion
}
}
