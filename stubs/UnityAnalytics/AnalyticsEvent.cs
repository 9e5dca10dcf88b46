// Stand-in for Unity Analytics (not the real service): custom events are logged and kept in a list tests read.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        public static readonly List<(string name, IDictionary<string, object> data)> events = new List<(string name, IDictionary<string, object> data)>();

        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            events.Add((customEventName, eventData));
            var parts = new List<string>();
            if (eventData != null)
                foreach (var pair in eventData)
                    parts.Add(pair.Key + "=" + pair.Value);
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", parts) + "}");
            return AnalyticsResult.Ok;
        }

        public static void Reset() => events.Clear();
    }
}
