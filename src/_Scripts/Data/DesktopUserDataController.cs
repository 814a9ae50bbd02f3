/*
 * Syncs one Steam integer, the last unlocked level id of the last played pack, with local
 * progression, while the full progression stays in the base save. When Steam stats arrive, a
 * higher Steam value marks levels passed locally; on SaveInServer a higher local value is written
 * to Steam, so the stored value only grows.
 */
using Assets._Scripts.Control;
using UnityEngine;

namespace Assets._Scripts.Data
{
public class DesktopUserDataController : UserDataController
{
    private const string LastUnlockLevelId = "LastUnlockLevelId";
    private SteamworksWrapper _steamworks;


    public DesktopUserDataController(GeneralController controllers)
        : base(controllers)
    {
    }

    public override void Init()
    {
        _steamworks = Object.FindObjectOfType<SteamworksWrapper>();
        if (null == _steamworks)
        {
            return;
        }
        _steamworks.StatsReceivedListener -= SteamStatesRecievedListener;
        _steamworks.StatsReceivedListener += SteamStatesRecievedListener;
    }

    private void SteamStatesRecievedListener()
    {
        _controllers.ChangeText("Recieved");
        _steamworks.StatsReceivedListener -= SteamStatesRecievedListener;

        int steamUnlockLevelId = _steamworks.GetInt(LastUnlockLevelId, 0);
        int lastUnlockLevelId = GetLastUnlockLevelId(LastPlayedPackId);
        if (steamUnlockLevelId > lastUnlockLevelId)
        {
            // Marks every level below the Steam value as fully passed. Example: Steam 5 and local
            // 3 set levels 0 to 4 to 100 percent and distance 100, then notify
            // UserDataUpdatedAction listeners.
            for (int i = 0; i < steamUnlockLevelId; i++)
            {
                SetLevelPassedDistancePercent(LastPlayedPackId, i, 100, 100);
            }
            if (null != UserDataUpdatedAction)
            {
                UserDataUpdatedAction();
            }
        }
    }

    public override void SaveInServer()
    {
        SaveLastUnlockLevelId();
        _controllers.ChangeText("SaveStringInFile");
        base.SaveInServer();
    }

    private void SaveLastUnlockLevelId()
    {
        // Without a SteamworksWrapper in the scene only the local save runs.
        if (null == _steamworks)
        {
            return;
        }
        var lastUnlockLevelId = GetLastUnlockLevelId(LastPlayedPackId);
        var steamUnlockLevelId = _steamworks.GetInt(LastUnlockLevelId, 0);
        if (lastUnlockLevelId > steamUnlockLevelId)
        {
            _steamworks.SetInt(LastUnlockLevelId, lastUnlockLevelId, true);
        }
    }
}
}
