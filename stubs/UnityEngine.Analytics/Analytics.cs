// Stand-in for the engine's analytics service (not the service): each custom event is printed with its fields.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> fields = new List<string>();
            foreach (KeyValuePair<string, object> field in eventData)
            {
                fields.Add(field.Key + "=" + Convert.ToString(field.Value, CultureInfo.InvariantCulture));
            }
            Console.WriteLine("Analytics: " + customEventName + " {" + string.Join(", ", fields) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
