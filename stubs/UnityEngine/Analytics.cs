// Plain stand-in of Unity Analytics: a custom event is written to the log as one line.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + Convert(p.Value)));
            Debug.Log("Analytics.CustomEvent " + customEventName + data);
            // Always Ok and only logged here; Unity sends the event and may return a failure
            // result.
            return AnalyticsResult.Ok;
        }

        static string Convert(object value) { return System.Convert.ToString(value, CultureInfo.InvariantCulture); }
    }
}
