// Stand-in for Unity Analytics: custom events are recorded here, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            lock (Sent) Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            // Always Ok here; Unity's CustomEvent can also return error results.
            return AnalyticsResult.Ok;
        }
    }
}
