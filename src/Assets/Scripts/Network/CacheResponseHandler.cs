/*
 * Logs a cache reply and passes its value to the caller's callback. A missing value only triggers
 * a warning, and the callback still runs with whatever Value returns.
 */
using ProtocolBuffers.Data;
using System;
using System.Text;

namespace Assets.Scripts.Network
{
    public class CacheResponseHandler
    {
        public static void HandleCacheResponse(Cache response, Action<string> callbackAction)
        {
            LogResponse("HandleCacheResponse", response.ToString());

            if (!response.HasValue)
                LogMessage.Log("Cache response value is null", LogMessage.LogType.Warning);

            if (callbackAction != null)
                callbackAction(response.Value);
        }

        /// <summary>
        /// Emits a short Info line naming the method, plus the full reply text at Debug level.
        /// </summary>
        private static void LogResponse(string methodName, string response)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("### RESPONSE ### " + methodName + "<CacheServerMessageResponse> ### RESPONSE ###");
            sb.Append(response);

            LogMessage.Log("Response received from server: " + methodName, LogMessage.LogType.Info);
            LogMessage.Log(sb.ToString(), LogMessage.LogType.Debug);
        }
    }
}
