// Stand-in helper shared by the SDK stand-ins: one printed line per call that reached a stand-in,
// and a reset hook so tests can start each run with empty stand-in state.
using System;

public static class StandIn
{
    /// <summary>Raised by UnityEngine.EngineHost.Reset; stand-ins with static state clear it here.</summary>
    public static event Action Resetting;

    /// <summary>Prints one line that shows what reached a stand-in.</summary>
    public static void Log(string sdk, string line)
    {
        Console.WriteLine("[" + sdk + "] " + line);
    }

    public static void Reset()
    {
        if (null != Resetting)
        {
            Resetting();
        }
    }
}
