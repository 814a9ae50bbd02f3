/*
 * Loads, saves and prunes Google Play saved-game snapshots whose description carries the
 * serialized pack progression. Load subscribes to the plugin's conflict and load events; loaded
 * descriptions are appended to PackProgressionStringList, conflicting ones to
 * ConflictedPackProgressionStringList, and the matching action then tells listeners to read that
 * list. CreateNewSnapshot saves through a coroutine and, on success, deletes snapshots with other
 * titles. Start must have run before any callback arrives, since it creates both lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Android.Utilities;
using SA.Pattern;

namespace Assets._Scripts.Data
{
public class GooglePlaySaveController : MonoBehaviour
{
    #region Actions

    public System.Action GameSaveLoadedAction;
    public System.Action GameSaveConflictLoadedAction;

    #endregion

    /// <summary>
    /// Neither list is ever cleared, so strings from earlier loads stay and are handed to listeners
    /// again.
    /// </summary>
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

    /*
     * opens native UI to see my saved games
     */

    public void Show()
    {
        GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("See MY Saves", 333, true, true);
    }

    /*
     * gets all available game saves
     */

    public void Load()
    {
        // ActionConflict stays subscribed after it fires, so each Load call adds another
        // subscription; only the load handler removes itself.
        GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
        GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
    }

    /* handles Google play game service snapshot conflict */

    private void ActionConflict(GP_SnapshotConflict result)
    {
        UnityEngine.Debug.Log("Conflict Detected: ");
        GP_Snapshot loacalSnapshot = result.Snapshot;
        GP_Snapshot serverConflictedSnapshot = result.ConflictingSnapshot;
        GP_Snapshot resolveSnapshot = loacalSnapshot;

        // The newer LastModifiedTimestamp wins; on a tie the local snapshot is kept.
        if (loacalSnapshot.meta.LastModifiedTimestamp < serverConflictedSnapshot.meta.LastModifiedTimestamp)
        {
            resolveSnapshot = serverConflictedSnapshot;
        }

        // Both descriptions are queued whichever snapshot wins, so the listener merges both
        // progressions.
        _conflictedPackProgressionStringList.Add(loacalSnapshot.meta.Description);
        _conflictedPackProgressionStringList.Add(serverConflictedSnapshot.meta.Description);
        result.Resolve(resolveSnapshot); //choosing the one with last change time

        DispatchGameSavesConflictLoadesAction();
    }

    /* Handles actions when server game saves load finished */

    private void ActionAvailableGameSavesLoaded(GooglePlayResult res)
    {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
        if (res.IsSucceeded)
        {
            foreach (var snapshot in GooglePlaySavedGamesManager.Instance.AvailableGameSaves)
            {
                _packProgressionStringList.Add(snapshot.Description);
            }
            DispatchGameSavesLoadesAction();
        }
        else
        {
            UnityEngine.Debug.Log("Available Game Saves Load failed");
        }
    }

    public void CreateNewSnapshot(string userData)
    {
        StartCoroutine(MakeScreenshotAndSaveGameData(userData));
    }

    /*
     * a coroutine method, takes a screenshot and saves the game data as a cloud snapshot.
    */

    private IEnumerator MakeScreenshotAndSaveGameData(string packProgression)
    {
        // ReadPixels copies from the frame being rendered, so the capture waits until rendering of
        // the frame is done.
        yield return new WaitForEndOfFrame();

        // make screenshot 
        int width = UnityEngine.Screen.width;
        int height = UnityEngine.Screen.height;
        Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenshot.Apply();

        // Seconds since app start, truncated, are reported as the played time.
        long totalPlayedTime = (long) UnityEngine.Time.realtimeSinceStartup;
        // Every save uses this same name, so RemoveAllSnapsotExceptLast later drops any snapshot
        // with a different title.
        string currentSaveName = "Parralyzed";
        string description = packProgression;
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(currentSaveName,
            description,
            screenshot,
            description,
            totalPlayedTime);
        Object.Destroy(screenshot);
    }

    private void ActionGameSaveResult(GP_SpanshotLoadResult result)
    {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
        UnityEngine.Debug.Log("ActionGameSaveResult: " + result.Message);
        if (result.IsSucceeded)
        {
            SA_StatusBar.text = "Games Saved: " + result.Snapshot.meta.Title;
            RemoveAllSnapsotExceptLast(result.Snapshot.meta.Title);
        }
        else
        {
            SA_StatusBar.text = "Games Save Failed";
        }
    }

    private void RemoveAllSnapsotExceptLast(string snapshotName)
    {
        // Walks the saves the manager currently holds and deletes each one whose title differs
        // from the one just saved.
        foreach (GP_SnapshotMeta meta in GooglePlaySavedGamesManager.Instance.AvailableGameSaves)
        {
            if (!snapshotName.Equals(meta.Title))
            {
                Remove(meta.Title);
            }
        }
    }

    /* Deleting existing game snapshot from Google play game services */

    public void Remove(string snapshotName)
    {
        // Each call adds one handler and each delete result removes one, so removals in a loop
        // stay balanced.
        GooglePlaySavedGamesManager.ActionGameSaveRemoved += ActionGameSaveRemoved;
        GooglePlaySavedGamesManager.Instance.DeleteSpanshotByName(snapshotName);
    }

    private void ActionGameSaveRemoved(GP_DeleteSnapshotResult result)
    {
        GooglePlaySavedGamesManager.ActionGameSaveRemoved -= ActionGameSaveRemoved;
    }
}
}
