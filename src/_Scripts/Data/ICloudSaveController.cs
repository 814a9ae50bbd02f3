/*
 * Loads and saves pack progression as one string under the iCloud key PackProgressionString. Load
 * subscribes to external-change and init events and starts the manager; after a successful init
 * the stored value is requested, appended to PackProgressionStringList and announced through
 * GameSaveLoadedAction. External changes append their values to
 * ConflictedPackProgressionStringList and raise GameSaveConflictLoadedAction. Start creates both
 * lists, which are never cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._Scripts.Data
{
public class ICloudSaveController : MonoBehaviour
{
    #region Actions

    public System.Action GameSaveLoadedAction;
    public System.Action GameSaveConflictLoadedAction;

    #endregion

    private const string PackProgressionString = "PackProgressionString";

    private List<string> _packProgressionStringList;
    private List<string> _conflictedPackProgressionStringList;

    private void Start()
    {
        _packProgressionStringList = new List<string>();
        _conflictedPackProgressionStringList = new List<string>();
    }

    public List<string> PackProgressionStringList
    {
        get { return _packProgressionStringList; }
    }

    public List<string> ConflictedPackProgressionStringList
    {
        get { return _conflictedPackProgressionStringList; }
    }

    /*
     * notifies listeners that game saves were loaded
     */

    public void DispatchGameSavesLoadesAction()
    {
        if (null != GameSaveLoadedAction)
        {
            GameSaveLoadedAction();
        }
    }

    /*
     * notifies listeners that conflicting game saves were loaded
     */

    public void DispatchGameSavesConflictLoadesAction()
    {
        if (null != GameSaveConflictLoadedAction)
        {
            GameSaveConflictLoadedAction();
        }
    }

    public void Load()
    {
        iCloudManager.OnStoreDidChangeExternally += HandleOnStoreDidChangeExternally;
        iCloudManager.OnCloudInitAction += OnCloudInitAction;
        iCloudManager.Instance.init();
    }

    private void OnCloudInitAction(ISN_Result result)
    {
        // A failed init requests nothing and raises no action.
        if (result.IsSucceeded)
        {
            iCloudManager.OnCloudDataReceivedAction += OnCloudDataReceivedAction;
            iCloudManager.Instance.requestDataForKey(PackProgressionString);
        }
    }

    private void OnCloudDataReceivedAction(iCloudData data)
    {
        iCloudManager.OnCloudDataReceivedAction -= OnCloudDataReceivedAction;
        // An empty value adds nothing and raises no action, so load listeners stay subscribed.
        if (false == data.IsEmpty)
        {
            _packProgressionStringList.Add(data.stringValue);
            DispatchGameSavesLoadesAction();
        }
    }

    private void HandleOnStoreDidChangeExternally(List<iCloudData> changedData)
    {
        // Values of every changed key are appended, not only PackProgressionString, and the action
        // fires even when the batch is empty.
        foreach (iCloudData data in changedData)
        {
            Debug.Log("Cloud data with key:  " + data.key + " was chnaged");
            _conflictedPackProgressionStringList.Add(data.stringValue);
        }
        DispatchGameSavesConflictLoadesAction();
    }

    public void Save(string packProgression)
    {
        // Writes only to iCloud; the caller saves the local PlayerPrefs copy first.
        iCloudManager.Instance.setString(PackProgressionString, packProgression);
    }
}
}
