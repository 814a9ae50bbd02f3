using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh engine with its own PlayerPrefs file, started as the example starts the game.
    /// </summary>
    public sealed class Game : IDisposable
    {
        private readonly string _prefsFile;
        private readonly bool _ownsFile;

        /// <summary>A game on a PlayerPrefs file of its own, or on the one given, which it then leaves.</summary>
        public Game(bool start = true, string prefsFile = null)
        {
            _ownsFile = null == prefsFile;
            _prefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".prefs");
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", _prefsFile);
            EngineHost.Reset();
            if (start)
            {
                Example.Program.Start();
            }
        }

        /// <summary>Runs the example's commands, one per line.</summary>
        public void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Example.Program.Run(command);
            }
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public void Dispose()
        {
            if (_ownsFile)
            {
                File.Delete(_prefsFile);
            }
        }
    }
}
