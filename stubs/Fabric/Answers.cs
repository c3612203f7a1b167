// Stand-in for Fabric's Answers kit (app analytics): each event the game logs goes to the log (Debug.Log).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    /// <summary>
    /// Formats each event as its type, then name: value pairs (a null value prints empty), then
    /// custom attributes, all in one log line, whereas Fabric's kit sends events to its analytics
    /// service.
    /// </summary>
    public static class Answers
    {
        public static void LogContentView(string contentName = null, string contentType = null, string contentId = null, Dictionary<string, object> customAttributes = null)
        {
            Log("ContentView", customAttributes, "contentName", contentName, "contentType", contentType, "contentId", contentId);
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Log("Custom", customAttributes, "eventName", eventName);
        }

        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null, string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            Log("Purchase", customAttributes, "price", price, "currency", currency, "success", success,
                "itemName", itemName, "itemType", itemType, "itemId", itemId);
        }

        /// <summary>
        /// Logs the event with its named values (name, value, name, value ...) and then its custom attributes.
        /// </summary>
        private static void Log(string eventType, Dictionary<string, object> customAttributes, params object[] namesAndValues)
        {
            var parts = new List<string>();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                parts.Add(namesAndValues[i] + ": " + namesAndValues[i + 1]);
            }
            if (customAttributes != null)
            {
                parts.AddRange(customAttributes.Select(attribute => attribute.Key + ": " + attribute.Value));
            }
            Debug.Log("Answers " + eventType + " { " + string.Join(", ", parts.ToArray()) + " }");
        }
    }
}
