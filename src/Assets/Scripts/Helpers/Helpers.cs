using System;
using System.Globalization;
using Assets.Scripts.Managers;
using ProtocolBuffers.Data;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Time, version and platform helpers shared by the managers and the request handlers.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Admin tools (the admin panel, its web server, the legacy server override) are for a
        /// development build on a device set up with its own server address.
        /// </summary>
        public static bool IsAdmin()
        {
            return Debug.isDebugBuild && !string.IsNullOrEmpty(LocalSettingsManager.Instance.LocalData.RemoteServerAddress);
        }

        /// <summary>
        /// The server's clock once a server reply has set it, the device's clock before that.
        /// </summary>
        public static DateTime GetCurrentTime()
        {
            var serverTime = NetworkConnection.CurrentServerTime;
            return serverTime != default(DateTime) ? serverTime : DateTime.Now;
        }

        /// <summary>
        /// The text form of a time as the messages carry it: DateTime.ToString(), as the callers
        /// that write times themselves do.
        /// </summary>
        public static string ConvertDateTime(DateTime time)
        {
            return time.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Reads a time written by ConvertDateTime or DateTime.ToString() on this device.
        /// </summary>
        public static DateTime ConvertDateTime(this string time)
        {
            return DateTime.Parse(time, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// A version such as "1.2" or "1.2.3"; text that is not a version gives 0.0, so a missing
        /// version never counts as newer.
        /// </summary>
        public static Version ParseVersionWithFallback(this string version)
        {
            Version result;
            return !string.IsNullOrEmpty(version) && Version.TryParse(version, out result) ? result : new Version(0, 0);
        }

        public static bool HasTimeEnded(TimeSpan remaining)
        {
            return remaining.TotalSeconds <= 0;
        }

        /// <summary>
        /// Hours (days included), minutes and seconds, e.g. 26:03:09.
        /// </summary>
        public static string FormatTime(TimeSpan time)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// The ordinal of a number, e.g. 1st, 2nd, 3rd, 11th, 22nd; upper case when asked.
        /// </summary>
        public static string GetNumberdText(int number, bool upperCase)
        {
            var suffix = "th";
            if (number % 100 < 11 || number % 100 > 13)
            {
                switch (number % 10)
                {
                    case 1: suffix = "st"; break;
                    case 2: suffix = "nd"; break;
                    case 3: suffix = "rd"; break;
                }
            }
            var text = number + suffix;
            return upperCase ? text.ToUpperInvariant() : text;
        }

        public static Enums.Types.Platform GetPlatformForProto()
        {
            return LoginManager.UserPlatform == LoginManager.Platform.iOS ? Enums.Types.Platform.IOS : Enums.Types.Platform.ANDROID;
        }

        public static Purchase.Types.Store GetStoreForProto()
        {
            return LoginManager.UserPlatform == LoginManager.Platform.iOS ? Purchase.Types.Store.APPSTORE : Purchase.Types.Store.GOOGLEPLAY;
        }
    }
}
