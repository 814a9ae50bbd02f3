// Stands in for the SteamworksWrapper component: Steam stats (ints) and Steam cloud files.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises StatsReceivedListener in its Start. Int stats and cloud files are kept in static stores,
/// so a new game in the same process sees what an earlier one saved.
/// </summary>
public class SteamworksWrapper : MonoBehaviour
{
    private static readonly Dictionary<string, int> _stats = new Dictionary<string, int>();
    private static readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();

    static SteamworksWrapper()
    {
        StandIn.Resetting += () =>
        {
            _stats.Clear();
            _files.Clear();
        };
    }

    /// <summary>Raised when the user's stats have been received (in Start).</summary>
    public event Action StatsReceivedListener;

    private void Start()
    {
        StandIn.Log("Steam", "stats received (" + _stats.Count + " stats, " + _files.Count + " files)");
        if (null != StatsReceivedListener)
        {
            StatsReceivedListener();
        }
    }

    /// <summary>The stored stat, or defaultValue when none is stored.</summary>
    public int GetInt(string name, int defaultValue)
    {
        int value;
        if (!_stats.TryGetValue(name, out value))
        {
            value = defaultValue;
        }
        StandIn.Log("Steam", "GetInt " + name + " -> " + value);
        return value;
    }

    public void SetInt(string name, int value, bool storeStats)
    {
        _stats[name] = value;
        StandIn.Log("Steam", "SetInt " + name + " = " + value + (storeStats ? " (stored)" : string.Empty));
    }

    /// <summary>The file's bytes, or null when there is no such file.</summary>
    public byte[] ReadFile(string fileName)
    {
        byte[] data;
        if (!_files.TryGetValue(fileName, out data))
        {
            StandIn.Log("Steam", "ReadFile " + fileName + " -> no file");
            return null;
        }
        StandIn.Log("Steam", "ReadFile " + fileName + " -> " + data.Length + " bytes");
        return (byte[]) data.Clone();
    }

    /// <summary>Keeps a copy of the bytes under the file name.</summary>
    public bool SaveFile(string fileName, byte[] data)
    {
        _files[fileName] = (byte[]) data.Clone();
        StandIn.Log("Steam", "SaveFile " + fileName + " " + data.Length + " bytes");
        return true;
    }
}
