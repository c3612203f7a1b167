/*
 * Static request helpers that send protobuf, form or query requests to fully formed URLs and
 * return promises, plus a debug logger for outgoing requests. Derived handlers such as the cache
 * and game handlers build their URL from ServerAddress, log the request with LogRequest and then
 * call MakeDataRequest. The form and GET helpers log the JSON reply and map it into TResponse.
 */
using ProtocolBuffers.Data;
using RSG;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Assets.Scripts.Helpers;
using Assets.Scripts.Managers;
using Google.ProtocolBuffers;
using BRIRENEX.Common.Serialization;
using BRIRENEX.Common.Serialization.Json;
using Assets.Scripts.Infra;

namespace Assets.Scripts.Network
{
    [Obsolete("Use ApiHandler instead")]
    public class BaseRequestHandler
    {
        /// <summary>
        /// Returns the stored remote server address followed by "/VegasSlots/", so callers append
        /// only the endpoint name, as in ServerAddress + "CacheApi".
        /// </summary>
        public static string ServerAddress
        {
            get
            {
                if (Helpers.Helpers.IsAdmin())
                {
                    if (!string.IsNullOrEmpty(LocalSettingsManager.Instance.LocalData.RemoteServerAddress))
                    {
                        return LocalSettingsManager.Instance.LocalData.RemoteServerAddress + "/VegasSlots/";
                    }
                    return LocalSettingsManager.Instance.LocalData.RemoteServerAddress + "/VegasSlots/";
                }

                return LocalSettingsManager.Instance.LocalData.RemoteServerAddress + "/VegasSlots/";
            }
        }

        /// <summary>
        /// Works like ApiHandler's protobuf Post but takes a complete URL: a binary body with an
        /// octet-stream header, and a reply merged into a partially built TResponse.
        /// </summary>
        public static IPromise<TResponse> MakeDataRequest<TRequest, TResponse>(string url, TRequest param, float timeout = 20f) where TRequest : IMessageLite where TResponse : IMessageLite
        {
            byte[] requestBody = param.ToByteArray();

            var headers = new System.Collections.Generic.Dictionary<string, string>() {
                { "Content-type", "application/octet-stream" }
            };

            WWW www = new WWW(url, requestBody, headers); 

            return www.AsPromise(timeout).Then(x => {

                IMessageLite message = MessageUtil.GetDefaultMessage(typeof(TResponse));

                IBuilderLite builder = message.WeakCreateBuilderForType();

                CodedInputStream stream = CodedInputStream.CreateInstance(x.bytes);
                stream.CheckLastTagWas(0);

                var response = builder.WeakMergeFrom(stream).WeakBuildPartial();

                return (TResponse)response;
            });
        }

        public static IPromise<TResponse> MakeDataRequestByJson<TResponse>(string url, System.Collections.Generic.Dictionary<string, object> httpParams, float timeout = 20f)
        {
            WWWForm form = new WWWForm();
            // Each entry becomes form fields. An int[] adds one field per element under the same
            // key, an int is added as a number, and any other value is added as its ToString text;
            // for example, ids = [4, 9] sends ids=4 and ids=9.
            foreach(var entry in httpParams)
            {
                if(entry.Value is int[])
                {
                    int[] numbers = entry.Value as int[];
                    for(int i = 0; i < numbers.Length; i++)
                    {
                        form.AddField(entry.Key, numbers[i]);
                    }
                }
                else if(entry.Value is int)
                {
                    form.AddField(entry.Key, (int)entry.Value);
                }
                else
                    form.AddField(entry.Key, entry.Value.ToString());
            }
            WWW www = new WWW(url, form);

            return www.AsPromise(timeout).Then(x => 
            {
                 Debug.Log("URL: " + url + " Request result: " + x.text);
                // Resolve promise
                return JsonMapper.Default.ToObject<TResponse>(x.text);
            });
        }

        public static IPromise<TResponse> MakeGetRequest<TResponse>(string url, System.Collections.Generic.Dictionary<string, object> httpParams, float timeout = 20f)
        {
            StringBuilder uri = new StringBuilder(url);
            // Every pair is appended with a trailing "&", and the last character is removed
            // afterwards. With a=1 and b=2 the URL becomes "url?a=1&b=2"; with no parameters the
            // removed character is the "?" itself, leaving the bare URL.
            uri.Append("?");

            foreach(var entry in httpParams)
            {
                uri.Append(entry.Key + "=" + entry.Value + "&");
            }

            uri = uri.Remove(uri.Length - 1, 1);
            WWW www = new WWW(uri.ToString());

            return www.AsPromise(timeout).Then(x =>
            {
                Debug.Log("URL: " + uri + " Request result: " + x.text);
                // Resolve promise
                return JsonMapper.Default.ToObject<TResponse>(x.text);
            });
        }

        /// <summary>
        /// Writes a header naming the method, a URL line and the request text as one Debug-level
        /// log entry.
        /// </summary>
        public static void LogRequest(string methodName, string request, string url)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("### REQUEST ### " + methodName + " ### REQUEST ###");
            sb.AppendLine("~~~ URL ~~~ " + url + " ~~~ URL ~~~");
            sb.Append(request);

            LogMessage.Log(sb.ToString(), LogMessage.LogType.Debug);
        }
    }
}
