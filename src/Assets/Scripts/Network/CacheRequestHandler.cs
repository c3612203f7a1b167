/*
 * Sends a cache command for the current user to the server's CacheApi endpoint and passes the
 * reply's value to an optional callback. The string overload validates the input and builds the
 * Cache message; the int overload converts its number to text and delegates to it.
 */
using System;
using ProtocolBuffers.Data;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;

namespace Assets.Scripts.Network
{
    public class CacheRequestHandler : BaseRequestHandler
    {
        public static void HandleCacheRequest(Cache.Types.Action action, string key, string value = "", 
                                                    int expire = 0, Action<string> callbackAction = null)
        {
            switch (action)
            {
                case Cache.Types.Action.SET:
                case Cache.Types.Action.MOD:
                case Cache.Types.Action.APPEND:
                case Cache.Types.Action.PREPEND:
                    // Write-type actions need a value; without one the method logs an error and
                    // returns without sending anything or calling the callback.
                    if (string.IsNullOrEmpty(value))
                    {
                        LogMessage.Log(string.Format("Value cannot be null when trying to {0}", action), LogMessage.LogType.Error);
                        return;
                    }
                    break;
            }

            Cache.Builder builder = Cache.CreateBuilder();
            builder.SetUid(UserDataManager.Instance.UserProto.Uid);
            builder.SetSid(UserDataManager.Instance.UserProto.Sid);
            builder.SetAction(action);
            builder.SetExpire(expire);
            builder.SetKey(key);

            if (!string.IsNullOrEmpty(value))
            {
                // MOD sends the value as an integer in the Mod field instead of as text, so "5"
                // becomes 5. Non-numeric text makes Convert.ToInt32 throw before any request is
                // sent.
                if (action != Cache.Types.Action.MOD)
                    builder.SetValue(value);
                else
                    builder.SetMod(Convert.ToInt32(value));
            }

            Cache cacheRequest = builder.Build();

            string url = ServerAddress + "CacheApi";

            LogRequest("HandleCacheRequest", cacheRequest.ToString(), url);

            MakeDataRequest<Cache, Cache>(url, cacheRequest).Then(result =>
            {
                CacheResponseHandler.HandleCacheResponse(result, callbackAction);

            }).Catch(ex =>
            {
                // On failure the callback receives null, so callbacks must treat null as the error
                // signal.
                LogMessage.Log(ex.Message, LogMessage.LogType.Error);
                if (callbackAction != null)
                    callbackAction(null);
            });
        }

        public static void HandleCacheRequest(Cache.Types.Action action, string key, int value = 0,
                                                      int expire = 0, Action<string> callbackAction = null)
        {
            // Because 0 becomes "0", the int form never trips the empty-value check, even with its
            // default value.
            HandleCacheRequest(action, key, value.ToString(), expire, callbackAction);
        }

    }
}
