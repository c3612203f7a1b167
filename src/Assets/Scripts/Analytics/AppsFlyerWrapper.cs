/*
 * Holds the attribution event names and attribute keys as lookup tables, plus two tracking methods
 * that write each event to the Unity log as "AppsFlyer event name: value". TrackRichEvent takes a
 * dictionary keyed by the strings in Attributes and formats it on one line.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Analytics
{
    /// <summary>
    /// The attribution events (revenue, deep-link login, out of coins) and their attribute keys.
    /// With no attribution service in the build, each event goes to the log.
    /// </summary>
    public static class AppsFlyerWrapper
    {
        public enum AttributeTypes
        {
            Atfc,
            Ac,
            Apr,
            LoginResult,
            ResultReason,
            Credits
        }

        public enum EventTypes
        {
            Revenue,
            DeeplinkLogin
        }

        /// <summary>
        /// Maps each enum value to its wire key: Atfc, Ac and Apr become af_currency, af_revenue
        /// and af_quantity.
        /// </summary>
        public static readonly Dictionary<AttributeTypes, string> Attributes = new Dictionary<AttributeTypes, string>
        {
            { AttributeTypes.Atfc, "af_currency" },
            { AttributeTypes.Ac, "af_revenue" },
            { AttributeTypes.Apr, "af_quantity" },
            { AttributeTypes.LoginResult, "login_result" },
            { AttributeTypes.ResultReason, "result_reason" },
            { AttributeTypes.Credits, "credits" }
        };

        public static readonly Dictionary<EventTypes, string> Events = new Dictionary<EventTypes, string>
        {
            { EventTypes.Revenue, "af_purchase" },
            { EventTypes.DeeplinkLogin, "deeplink_login" }
        };

        public static void TrackEvent(string eventName, string eventValue)
        {
            Debug.Log(string.Format("AppsFlyer event {0}: {1}", eventName, eventValue));
        }

        /// <summary>
        /// Example: {af_revenue: 4.99, af_currency: USD} logs "af_revenue=4.99, af_currency=USD" in
        /// the dictionary's enumeration order. An empty dictionary logs nothing after the colon,
        /// and a null one throws at the foreach.
        /// </summary>
        public static void TrackRichEvent(string eventName, Dictionary<string, string> eventValues)
        {
            var values = new List<string>();
            foreach (var pair in eventValues)
            {
                values.Add(pair.Key + "=" + pair.Value);
            }
            Debug.Log(string.Format("AppsFlyer event {0}: {1}", eventName, string.Join(", ", values.ToArray())));
        }
    }
}
