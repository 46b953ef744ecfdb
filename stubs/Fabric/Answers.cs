// Stand-in for the analytics kit's event log (not the kit): each event is printed with its fields.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogLevelStart(string level = null, Dictionary<string, object> customAttributes = null)
        {
            Print("LevelStart", customAttributes, "level", level);
        }

        public static void LogLevelEnd(string level = null, double? score = null, bool? success = null,
            Dictionary<string, object> customAttributes = null)
        {
            Print("LevelEnd", customAttributes, "level", level, "score", score, "success", success);
        }

        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            Print("Purchase", customAttributes, "price", price, "currency", currency, "success", success,
                "itemName", itemName, "itemType", itemType, "itemId", itemId);
        }

        public static void LogShare(string method = null, string contentName = null, string contentType = null,
            string contentId = null, Dictionary<string, object> customAttributes = null)
        {
            Print("Share", customAttributes, "method", method, "contentName", contentName, "contentType", contentType,
                "contentId", contentId);
        }

        /// <summary>Prints the event, its named values (name, value pairs), then its custom attributes.</summary>
        private static void Print(string eventName, Dictionary<string, object> customAttributes, params object[] values)
        {
            List<string> fields = new List<string>();
            for (int i = 0; i < values.Length; i += 2)
            {
                fields.Add(values[i] + "=" + Convert.ToString(values[i + 1], CultureInfo.InvariantCulture));
            }
            if (customAttributes != null)
            {
                foreach (KeyValuePair<string, object> field in customAttributes)
                {
                    fields.Add(field.Key + "=" + Convert.ToString(field.Value, CultureInfo.InvariantCulture));
                }
            }
            Console.WriteLine("Answers: " + eventName + " {" + string.Join(", ", fields) + "}");
        }
    }
}
