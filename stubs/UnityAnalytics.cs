// Stand-in for Unity Analytics (UnityEngine.Analytics): CustomEvent prints the event and its data.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(e => e.Key + ": " + e.Value)) + "}";
            Host.Print("[analytics] " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}
