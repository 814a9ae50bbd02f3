using Assets._Scripts.Control;
using UnityEngine;

namespace Assets._Scripts.Data
{
/// <summary>
/// Uses iCloud in place of Google Play; the local-then-cloud save order is the same as on Android.
/// </summary>
public class IosUserDataController : UserDataController
{
    public IosUserDataController(GeneralController controllers)
        : base(controllers)
    {
    }

    /// <summary>
    /// Overrides Coins with a plain auto-property; the base restores it from PlayerPrefs, and Save
    /// writes it back.
    /// </summary>
    public override int Coins { get; protected set; }

    /// <summary>
    /// Removing each handler before adding it keeps repeated Init calls from doubling
    /// subscriptions.
    /// </summary>
    public override void Init()
    {
        _controllers.ICloudSave.GameSaveLoadedAction -= ICloudGameSaveLoadedListener;
        _controllers.ICloudSave.GameSaveConflictLoadedAction -= ICloudGameSaveConflictLoadedListener;

        _controllers.ICloudSave.GameSaveLoadedAction += ICloudGameSaveLoadedListener;
        _controllers.ICloudSave.GameSaveConflictLoadedAction += ICloudGameSaveConflictLoadedListener;
    }

    private void ICloudGameSaveLoadedListener()
    {
        _controllers.ICloudSave.GameSaveLoadedAction -= ICloudGameSaveLoadedListener;
        MergeDeserializePackProgressionByList(_controllers.ICloudSave.PackProgressionStringList);
    }

    /// <summary>
    /// Stays subscribed, so every external change of the cloud store is merged.
    /// </summary>
    private void ICloudGameSaveConflictLoadedListener()
    {
        MergeDeserializePackProgressionByList(_controllers.ICloudSave.ConflictedPackProgressionStringList);
    }

    public override void SaveInServer()
    {
        string data = SerializePackProgression();
        PlayerPrefs.SetString(PackProgressionString, data);
        PlayerPrefs.Save();

        _controllers.ICloudSave.Save(data);
    }
}
}
