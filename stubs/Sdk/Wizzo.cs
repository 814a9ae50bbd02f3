// Stands in for the Wizzo tracking SDK: the Wizzo.ACTION values and TrackAction.
using System.Collections.Generic;

/// <summary>Logs each tracked action and keeps it in Tracked.</summary>
public static class Wizzo
{
    public enum ACTION
    {
        LEVELCOMPLETE,
        ACHIEVEMENT
    }

    private static readonly List<ACTION> _tracked = new List<ACTION>();

    static Wizzo()
    {
        StandIn.Resetting += () => _tracked.Clear();
    }

    /// <summary>Host/test hook: every action tracked so far.</summary>
    public static IReadOnlyList<ACTION> Tracked
    {
        get { return _tracked; }
    }

    public static void TrackAction(ACTION action)
    {
        _tracked.Add(action);
        StandIn.Log("Wizzo", "TrackAction " + action);
    }
}
