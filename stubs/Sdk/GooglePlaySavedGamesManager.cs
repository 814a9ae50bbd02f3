// Stands in for the Google Play plugin's saved games: GooglePlaySavedGamesManager and the GP_Snapshot* types.
using System;
using System.Collections.Generic;
using System.IO;
using SA.Pattern;
using UnityEngine;

/// <summary>
/// Keeps snapshots by name (title, description, timestamp), as the server would across starts: in
/// the file named by the environment variable GOOGLEPLAY_SAVES (one line each: timestamp, title and
/// description, tab-separated), else in memory only. A load lists them and then raises any
/// conflicts the host queued.
/// </summary>
public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action<GP_DeleteSnapshotResult> ActionGameSaveRemoved;

    private readonly List<GP_Snapshot> _snapshots = new List<GP_Snapshot>();
    private readonly List<GP_SnapshotConflict> _pendingConflicts = new List<GP_SnapshotConflict>();
    private readonly List<GP_SnapshotMeta> _availableGameSaves = new List<GP_SnapshotMeta>();

    /// <summary>The saves file, or null to keep the snapshots in memory only.</summary>
    private static string FilePath
    {
        get { return Environment.GetEnvironmentVariable("GOOGLEPLAY_SAVES"); }
    }

    /// <summary>Reads the snapshots that the saves file holds.</summary>
    public GooglePlaySavedGamesManager()
    {
        if (null != FilePath && File.Exists(FilePath))
        {
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t', 3);
                _snapshots.Add(new GP_Snapshot(parts[1], parts[2], long.Parse(parts[0])));
            }
        }
    }

    static GooglePlaySavedGamesManager()
    {
        StandIn.Resetting += () =>
        {
            ActionAvailableGameSavesLoaded = null;
            ActionConflict = null;
            ActionGameSaveResult = null;
            ActionGameSaveRemoved = null;
        };
    }

    /// <summary>The snapshots listed by the last LoadAvailableSavedGames (not changed by later saves or deletes).</summary>
    public List<GP_SnapshotMeta> AvailableGameSaves
    {
        get { return _availableGameSaves; }
    }

    /// <summary>
    /// Host/test hook: the next LoadAvailableSavedGames raises ActionConflict with these two versions;
    /// the one passed to Resolve is stored under its title.
    /// </summary>
    public void AddConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
    {
        _pendingConflicts.Add(new GP_SnapshotConflict(snapshot, conflictingSnapshot));
    }

    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        StandIn.Log("GooglePlay", "ShowSavedGamesUI \"" + title + "\" max " + maxNumberOfSavedGamesToShow
            + " add " + allowAddButton + " delete " + allowDelete + " (" + _snapshots.Count + " saves)");
    }

    /// <summary>Lists the stored snapshots, raises ActionAvailableGameSavesLoaded, then the queued conflicts.</summary>
    public void LoadAvailableSavedGames()
    {
        _availableGameSaves.Clear();
        foreach (GP_Snapshot snapshot in _snapshots)
        {
            _availableGameSaves.Add(snapshot.meta);
        }
        StandIn.Log("GooglePlay", "LoadAvailableSavedGames -> " + _availableGameSaves.Count + " saves, "
            + _pendingConflicts.Count + " conflicts");
        if (null != ActionAvailableGameSavesLoaded)
        {
            ActionAvailableGameSavesLoaded(new GooglePlayResult(GP_GamesStatusCodes.STATUS_OK));
        }

        List<GP_SnapshotConflict> conflicts = new List<GP_SnapshotConflict>(_pendingConflicts);
        _pendingConflicts.Clear();
        foreach (GP_SnapshotConflict conflict in conflicts)
        {
            if (null != ActionConflict)
            {
                ActionConflict(conflict);
            }
        }
    }

    /// <summary>Stores (or replaces) the snapshot with this name and raises ActionGameSaveResult.</summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string snapshotData, long playedTime)
    {
        GP_Snapshot snapshot = new GP_Snapshot(name, description, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        Store(snapshot);
        StandIn.Log("GooglePlay", "CreateNewSnapshot " + name + " \"" + description + "\" played " + playedTime + " s");
        if (null != ActionGameSaveResult)
        {
            ActionGameSaveResult(new GP_SpanshotLoadResult(snapshot));
        }
    }

    /// <summary>Removes the snapshot with this name and raises ActionGameSaveRemoved.</summary>
    public void DeleteSpanshotByName(string name)
    {
        int removed = _snapshots.RemoveAll(s => s.meta.Title == name);
        Write();
        StandIn.Log("GooglePlay", "DeleteSpanshotByName " + name + (0 < removed ? string.Empty : " (none stored)"));
        if (null != ActionGameSaveRemoved)
        {
            ActionGameSaveRemoved(new GP_DeleteSnapshotResult());
        }
    }

    /// <summary>Puts a snapshot in place of any stored one with the same title.</summary>
    internal void Store(GP_Snapshot snapshot)
    {
        _snapshots.RemoveAll(s => s.meta.Title == snapshot.meta.Title);
        _snapshots.Add(snapshot);
        Write();
    }

    /// <summary>Writes the snapshots to the saves file, when there is one.</summary>
    private void Write()
    {
        if (null != FilePath)
        {
            File.WriteAllLines(FilePath, _snapshots.ConvertAll(s => s.meta.LastModifiedTimestamp + "\t" + s.meta.Title + "\t" + s.meta.Description));
        }
    }
}

/// <summary>Title, description and last-modified time (Unix milliseconds) of a snapshot.</summary>
public class GP_SnapshotMeta
{
    public GP_SnapshotMeta(string title, string description, long lastModifiedTimestamp)
    {
        Title = title;
        Description = description;
        LastModifiedTimestamp = lastModifiedTimestamp;
    }

    public string Title { get; private set; }

    public string Description { get; private set; }

    public long LastModifiedTimestamp { get; private set; }
}

/// <summary>A saved game: its meta and the data it was saved with.</summary>
public class GP_Snapshot
{
    public GP_Snapshot(string title, string description, long lastModifiedTimestamp)
    {
        meta = new GP_SnapshotMeta(title, description, lastModifiedTimestamp);
    }

    public GP_SnapshotMeta meta { get; private set; }
}

/// <summary>Two versions of one snapshot; Resolve stores the chosen one.</summary>
public class GP_SnapshotConflict
{
    public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
    {
        Snapshot = snapshot;
        ConflictingSnapshot = conflictingSnapshot;
    }

    public GP_Snapshot Snapshot { get; private set; }

    public GP_Snapshot ConflictingSnapshot { get; private set; }

    public void Resolve(GP_Snapshot snapshot)
    {
        StandIn.Log("GooglePlay", "Conflict Resolve " + snapshot.meta.Title + " -> "
            + (snapshot == Snapshot ? "snapshot" : "conflicting snapshot") + " (" + snapshot.meta.LastModifiedTimestamp + ")");
        GooglePlaySavedGamesManager.Instance.Store(snapshot);
    }
}

/// <summary>Outcome of a snapshot save.</summary>
public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_SpanshotLoadResult(GP_Snapshot snapshot)
        : base(GP_GamesStatusCodes.STATUS_OK)
    {
        Snapshot = snapshot;
    }

    public GP_Snapshot Snapshot { get; private set; }
}

/// <summary>Outcome of a snapshot delete.</summary>
public class GP_DeleteSnapshotResult : GooglePlayResult
{
    public GP_DeleteSnapshotResult()
        : base(GP_GamesStatusCodes.STATUS_OK)
    {
    }
}
