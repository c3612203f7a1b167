#region

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace cyreno.Unity.Infrastructure.Purchasing
{
    /// <summary>
    /// Reads the native stores' responses: JSON objects holding "productId", "receipt" and, on
    /// Android, "json" (the purchase data). A missing key reads as an empty string.
    /// </summary>
    public static class BillingResponseHelper
    {
        public static string AndroidExtractProductId(string response)
        {
            return Extract(response, "productId");
        }

        public static string AndroidExtractReceipt(string response)
        {
            return Extract(response, "receipt");
        }

        public static string AndroidExtractJson(string response)
        {
            return Extract(response, "json");
        }

        /// <summary>
        /// True only for "true" (any case).
        /// </summary>
        public static bool AndrpodExtractIsTransactionRestored(string successString)
        {
            bool success;
            return bool.TryParse((successString ?? string.Empty).Trim(), out success) && success;
        }

        public static string iOSExtractProductId(string response)
        {
            return Extract(response, "productId");
        }

        public static string iOSExtractReceipt(string response)
        {
            return Extract(response, "receipt");
        }

        private static string Extract(string response, string key)
        {
            JToken token = JObject.Parse(response)[key];
            if (token == null || token.Type == JTokenType.Null)
            {
                return string.Empty;
            }
            return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }
    }
}
