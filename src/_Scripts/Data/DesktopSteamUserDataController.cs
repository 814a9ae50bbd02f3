/*
 * Keeps pack progression in a Steam cloud file as UTF-8 text alongside the base save. Init finds
 * the scene's SteamworksWrapper and waits for its stats callback; the listener then reads the file
 * once, unsubscribes, and merges the decoded string into local progression. SaveInServer writes
 * the Steam file before calling the base save. The ChangeText calls pass each step's status to the
 * general controller.
 */
using System.Collections.Generic;
using System.Text;
using Assets._Scripts.Control;
using UnityEngine;

namespace Assets._Scripts.Data
{
public class DesktopSteamUserDataController : UserDataController
{
    private const string Parallalyzed = "Parallyzed.sav";
    private SteamworksWrapper _steamworks;

    public DesktopSteamUserDataController(GeneralController controllers)
        : base(controllers)
    {
    }

    public override void Init()
    {
        // Without a SteamworksWrapper in the scene this returns early and the field stays null, so
        // saves then skip the Steam file.
        _steamworks = Object.FindObjectOfType<SteamworksWrapper>();
        if (null == _steamworks)
        {
            return;
        }
        // Remove-then-add keeps a repeated Init from subscribing the listener twice.
        _steamworks.StatsReceivedListener -= SteamStatesRecievedListener;
        _steamworks.StatsReceivedListener += SteamStatesRecievedListener;
    }

    private void SteamStatesRecievedListener()
    {
        _controllers.ChangeText("Recieved");
        _steamworks.StatsReceivedListener -= SteamStatesRecievedListener;

        var progressByte = _steamworks.ReadFile(Parallalyzed);
        var length = null == progressByte ? 0 : progressByte.Length;
        _controllers.ChangeText("progressByte: " + length);
        Debug.Log("progressByte ************************: " + length);

        // A missing or empty file means there is no cloud save, and local progress is left as it is.
        if (progressByte == null || 0 == progressByte.Length)
        {
            return;
        }
        _controllers.ChangeText("ReadFile(Parallalyzed)");
        var progressString = Encoding.UTF8.GetString(progressByte);
        _controllers.ChangeText("progressString: " + progressString);
        if (progressString.Equals(string.Empty))
        {
            return;
        }
        _controllers.ChangeText("progressString.Equals()");
        // Wrapped in a one-item list because the merge takes a list of progression strings, the
        // same form the cloud save controllers supply.
        MergeDeserializePackProgressionByList(new List<string> { progressString });
    }

    private void SaveStringInFile()
    {
        // Skips the Steam write when there is no progression yet or no wrapper; SaveInServer still
        // runs the base save afterwards.
        if (null == _packProgressionList || null == _steamworks)
        {
            return;
        }
        string data = SerializePackProgression();
        byte[] dataByte = Encoding.UTF8.GetBytes(data);
        bool isSave = _steamworks.SaveFile(Parallalyzed, dataByte);
        _controllers.ChangeText("IsSave: " + isSave);
    }

    public override void SaveInServer()
    {
        SaveStringInFile();
        _controllers.ChangeText("SaveStringInFile");
        base.SaveInServer();
    }
}
}
