// Stands in for the iOS plugin's iCloud key-value storage: iCloudManager and iCloudData.
using System;
using System.Collections.Generic;

/// <summary>
/// iCloud key-value storage. The store is static, so a second game in the same process (another
/// "device") sees what the first one stored.
/// </summary>
public class iCloudManager : ISN_Singleton<iCloudManager>
{
    public static event Action<ISN_Result> OnCloudInitAction;
    public static event Action<iCloudData> OnCloudDataReceivedAction;
    public static event Action<List<iCloudData>> OnStoreDidChangeExternally;

    private static readonly Dictionary<string, string> _store = new Dictionary<string, string>();

    static iCloudManager()
    {
        StandIn.Resetting += () =>
        {
            OnCloudInitAction = null;
            OnCloudDataReceivedAction = null;
            OnStoreDidChangeExternally = null;
            _store.Clear();
        };
    }

    /// <summary>Host/test hook: the stored value of a key, or null.</summary>
    public static string GetStoredString(string key)
    {
        string value;
        _store.TryGetValue(key, out value);
        return value;
    }

    /// <summary>
    /// Host/test hook: another device changes a key; stores the value and raises
    /// OnStoreDidChangeExternally with it.
    /// </summary>
    public static void ChangeExternally(string key, string value)
    {
        _store[key] = value;
        StandIn.Log("iCloud", "changed externally: " + key + " = \"" + value + "\"");
        if (null != OnStoreDidChangeExternally)
        {
            OnStoreDidChangeExternally(new List<iCloudData> { new iCloudData(key, value) });
        }
    }

    /// <summary>Raises OnCloudInitAction with a succeeded result.</summary>
    public void init()
    {
        StandIn.Log("iCloud", "init");
        if (null != OnCloudInitAction)
        {
            OnCloudInitAction(new ISN_Result(true));
        }
    }

    public void setString(string key, string val)
    {
        _store[key] = val;
        StandIn.Log("iCloud", "setString " + key + " = \"" + val + "\"");
    }

    /// <summary>Raises OnCloudDataReceivedAction with the key's value (empty when none is stored).</summary>
    public void requestDataForKey(string key)
    {
        string value = GetStoredString(key);
        StandIn.Log("iCloud", "requestDataForKey " + key + (null == value ? " -> empty" : " -> \"" + value + "\""));
        if (null != OnCloudDataReceivedAction)
        {
            OnCloudDataReceivedAction(new iCloudData(key, value));
        }
    }
}

/// <summary>One key and its string value; IsEmpty when no value is stored.</summary>
public class iCloudData
{
    public iCloudData(string key, string stringValue)
    {
        this.key = key;
        this.stringValue = stringValue;
    }

    public string key { get; private set; }

    public string stringValue { get; private set; }

    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(stringValue); }
    }
}
