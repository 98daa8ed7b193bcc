// Stand-in for the game engine's analytics service: custom events are recorded and printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Each event sent: its name and parameters.</summary>
        public static readonly List<(string name, IDictionary<string, object> data)> Sent = new List<(string, IDictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Sent.Add((customEventName, eventData));
            Debug.Log("Analytics.CustomEvent " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Assertions
{
    // Imported by the game's files; none of its members is used.
    public static class Assert { }
}
