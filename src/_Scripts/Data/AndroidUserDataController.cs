/*
 * Connects the shared user-data logic to Google Play saved games. Init subscribes to the save
 * controller's load and conflict events; each listener removes itself after firing, merges the
 * strings the save controller collected into local progression, and needs another Init to fire
 * again. SaveInServer writes the serialized progression to PlayerPrefs and then sends the same
 * string to a new cloud snapshot.
 */
using Assets._Scripts.Control;
using UnityEngine;

namespace Assets._Scripts.Data
{
public class AndroidUserDataController : UserDataController
{
    public AndroidUserDataController(GeneralController controllers)
        : base(controllers)
    {
    }

    public override void Init()
    {
        // Removing before adding keeps repeated Init calls from subscribing a listener twice.
        _controllers.GooglePlaySave.GameSaveLoadedAction -= GameSaveLoadedListener;
        _controllers.GooglePlaySave.GameSaveConflictLoadedAction -= GameSaveConflictLoadedListener;

        _controllers.GooglePlaySave.GameSaveLoadedAction += GameSaveLoadedListener;
        _controllers.GooglePlaySave.GameSaveConflictLoadedAction += GameSaveConflictLoadedListener;
    }

    public override void InitPack(int packId, int levelCount, int lastUnlockLevelId)
    {
        base.InitPack(packId, levelCount, lastUnlockLevelId);
    }

    private void GameSaveLoadedListener()
    {
        _controllers.GooglePlaySave.GameSaveLoadedAction -= GameSaveLoadedListener;
        MergeDeserializePackProgressionByList(_controllers.GooglePlaySave.PackProgressionStringList);
    }

    private void GameSaveConflictLoadedListener()
    {
        _controllers.GooglePlaySave.GameSaveConflictLoadedAction -= GameSaveConflictLoadedListener;
        MergeDeserializePackProgressionByList(_controllers.GooglePlaySave.ConflictedPackProgressionStringList);
    }

    public override void SaveInServer()
    {
        string data = SerializePackProgression();
        PlayerPrefs.SetString(PackProgressionString, data);
        PlayerPrefs.Save();

        _controllers.GooglePlaySave.CreateNewSnapshot(data);
    }
}
}
