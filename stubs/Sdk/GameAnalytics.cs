// Stands in for the GameAnalytics SDK (namespace GameAnalyticsSDK): GameAnalytics events and their enums.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    /// <summary>Logs each event and keeps it in Events.</summary>
    public static class GameAnalytics
    {
        private static readonly List<string> _events = new List<string>();

        static GameAnalytics()
        {
            StandIn.Resetting += () => _events.Clear();
        }

        /// <summary>Host/test hook: every event sent, one line each, e.g. "Progression Complete Pack1 Level2 100".</summary>
        public static IReadOnlyList<string> Events
        {
            get { return _events; }
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Add("Progression " + progressionStatus + " " + progression01 + " " + progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            Add("Progression " + progressionStatus + " " + progression01 + " " + progression02 + " " + score);
        }

        public static void NewDesignEvent(string eventName)
        {
            Add("Design " + eventName);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Add("Business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType
                + " receipt \"" + receipt + "\" signature \"" + signature + "\"");
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Add("Resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }

        private static void Add(string line)
        {
            // Nothing is sent anywhere here: the real SDK delivers each event to the GameAnalytics
            // service, while this stub only appends the formatted line to Events and logs it.
            _events.Add(line);
            StandIn.Log("GameAnalytics", line);
        }
    }

    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public enum GAResourceFlowType
    {
        Source,
        Sink
    }
}
