/*
 * Turns endpoint paths into full URLs and sends requests through Unity's WWW, exposing each
 * request as a promise. Get puts parameters in the query string and the form Post sends them as
 * form fields; both log the raw reply and map it into TResponse with JsonMapper. The protobuf Post
 * sends a serialized message body and parses the reply bytes into TResponse. All URLs start from
 * BaseURL, which reads the remote server address from LocalSettingsManager on every access, so a
 * changed setting applies to the next request.
 */
using Google.ProtocolBuffers;
using RSG;
using BRIRENEX.Common.Serialization;
using BRIRENEX.Common.Serialization.Json;
using UnityEngine;

namespace Assets.Scripts.Network
{
    public class ApiHandler : MonoBehaviour
    {
        public const string PROD_URL = "https://bjackpot.example";
        public const string DEV_URL = "http://bjdev.example";
        public const int Brand = 12;

        public const string DO_GUEST_ACCOUNT_LOGIN = "BestJackpot/login/DoGuestAccountLogin";
        public const string DO_SOCIAL_NETWORK_LOGIN = "BestJackpot/login/DoSocialNetworkLogin/";
        public const string GET_BRAND_USER_INFO = "BestJackpot/Account/GetBrandUserInfo";
        public const string PROCESS_DAILY_BONUS = "BestJackpot/Incentives/ProcessDailyBonus";
        public const string SPIN_SLOT = "BestJackpot/SlotServer/SpinSlot";
        public const string GET_SLOT_MACHINE_INFO = "BestJackpot/SlotServer/GetSlotMachineInfo";
        public const string GET_GLOBAL_JACKPOT_INFO = "BestJackpot/Jackpot/GetGlobalJackpotData";
        public const string COLLECT_TIMER_BONUS = "BestJackpot/Incentives/CollectTimerBonus";
        public const string MERGE_GUEST_AND_FACEBOOK = "BestJackpot/login/MergeGuestAndFacebookAccounts";
        public const string GET_USER_STORE_PACKAGES = "BestJackpot/Shop/GetPackages";
        public const string FAKE_BUY_PACKAGE = "BestJackpot/Shop/Buy/";
        public const string MOBILE_PAYMENT = "BestJackpot/MobilePayments/ReportPurchase";
        public const string DYNAMIC_DIALOG = "UserNotifications/GetUserNotificationInfo";
        public const string GET_LOBBY = "BestJackpot/SlotServer/GetLobby";

        public const string CHEAT_LEVEL_UP = "BestJackpot/Cheats/LevelUp";
        public const string CHEAT_WIN_JACKPOT = "BestJackpot/Cheats/WinJackpot";
        public const string CHEAT_DAILY_WHEEL = "BestJackpot/Cheats/DailyWheel";
        public const string CHEAT_NEXT_SPIN_WIN = "BestJackpot/Cheats/SetNextSpinWin";


        /// <summary>
        /// Starts as Dev, the enum's zero value, until something assigns it.
        /// </summary>
        public static ServerType Environment;
        
        public static string BaseURL
        {
            get
            {
                string url = string.Empty;
                switch (Environment)
                {
                    case ServerType.Production:
                        url = PROD_URL;
                        break;
                    case ServerType.Dev:
                    default:
                        url = DEV_URL;
                        break;
                }

                // The result is the locally stored remote server address, read fresh on each
                // access.
                return Managers.LocalSettingsManager.Instance.LocalData.RemoteServerAddress;
            }
        }

        /// <summary>
        /// ParamList.ToString turns the parameters into a query string. Once AsPromise completes
        /// within the timeout (20 seconds by default), the body text is logged and deserialized as
        /// TResponse.
        /// </summary>
        public static IPromise<TResponse> Get<TResponse>(string path, ParamList httpParams = null, float timeout = 20f)
        {
            string fullPath = GetFullURL(path, httpParams);
            WWW www = new WWW(fullPath);

            return www.AsPromise(timeout).Then(x =>
            {
                Debug.Log(string.Format("URL: {0}; Request result: {1}", fullPath, x.text));

                return JsonMapper.Default.ToObject<TResponse>(x.text);
            });
        }

        public static IPromise<TResponse> Post<TResponse>(string path, ParamList httpParams = null, float timeout = 20f)
        {
            string fullPath = GetFullURL(path, null);
            // A null parameter list is replaced by an empty one, so the request still goes out as
            // a form POST with no fields.
            WWW www = new WWW(fullPath, (httpParams ?? new ParamList()).ToForm());

            return www.AsPromise(timeout).Then(x => 
            {
                Debug.Log(string.Format("URL: {0} \nHTTP Params: {2} \nRequest result: {1}", fullPath, x.text, httpParams));

                return JsonMapper.Default.ToObject<TResponse>(x.text);
            });
        }

        /// <summary>
        /// Sends the message's binary encoding as an octet-stream body with no query string. It
        /// rebuilds the reply by creating a builder from TResponse's default instance and merging
        /// the raw bytes into it.
        /// </summary>
        public static IPromise<TResponse> Post<TRequest, TResponse>(string path, TRequest param, float timeout = 20f) where TRequest : IMessageLite where TResponse : IMessageLite
        {
            byte[] requestBody = param.ToByteArray();

            var headers = new System.Collections.Generic.Dictionary<string, string>()
            {
                { "Content-type", "application/octet-stream" }
            };

            string fullPath = GetFullURL(path, null);
            WWW www = new WWW(fullPath, requestBody, headers);

            return www.AsPromise(timeout).Then(x => 
            {
                IMessageLite message = MessageUtil.GetDefaultMessage(typeof(TResponse));

                IBuilderLite builder = message.WeakCreateBuilderForType();

                CodedInputStream stream = CodedInputStream.CreateInstance(x.bytes);
                stream.CheckLastTagWas(0);

                // BuildPartial does not reject a reply that lacks required fields, so the cast
                // result may be incomplete instead of failing the promise.
                var response = builder.WeakMergeFrom(stream).WeakBuildPartial();
                
                return (TResponse)response;
            });
        }

        /// <summary>
        /// For example, BaseURL "host", path "a/b" and parameters x=1, y=2 give
        /// "host/a/b?x=1&amp;y=2". A non-null but empty list yields a URL ending in "?".
        /// </summary>
        public static string GetFullURL(string path, ParamList httpParams = null)
        {
            string url = string.Empty;

            if (httpParams == null)
                url = string.Format("{0}/{1}", BaseURL, path);
            else
                url = string.Format("{0}/{1}?{2}", BaseURL, path, httpParams);

            return url;
        }

        public static string GetAssetUrl(string assetUrl)
        {
            return string.Format("{0}/{1}", BaseURL, assetUrl);
        }

        public enum ServerType
        {
            Dev,
            Production
        }
    }
}
