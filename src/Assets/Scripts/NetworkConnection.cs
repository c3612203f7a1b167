/*
 * Estimates the current server time by storing the last reported server time and a stopwatch
 * started at that moment, and asks an Android Java helper whether the device is connected.
 */
using UnityEngine;
using System;
using System.Diagnostics;

namespace Assets.Scripts
{
    public static class NetworkConnection
    {
        private static DateTime _myCurrentTime;

        private static Stopwatch _stopwatch;

        /// <summary>
        /// Returns default(DateTime) until SetServerTime runs. For example, a server time of
        /// 12:00:00 with 90 s elapsed gives 12:01:30.
        /// </summary>
        public static DateTime CurrentServerTime
        {
            get
            {
                if (_myCurrentTime != default(DateTime) && _stopwatch != null)
                {
                    return _myCurrentTime + _stopwatch.Elapsed;
                }
                return default(DateTime);
            }
        }

        /// <summary>
        /// Goes through Unity's AndroidJavaClass bridge, so it depends on Android and that Java
        /// class.
        /// </summary>
        public static bool CheckConnection()
        {
            AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass connectionCheck = new AndroidJavaClass("com.connectioncheck.ConnectionCheckClass");
            return connectionCheck.CallStatic<bool>("isConnectedToNetwork", new object[]
			{
				activityObject
			});
        }

        public static void SetServerTime(DateTime serverTime)
        {
            // Each call replaces the stopwatch, so elapsed time restarts from zero.
            _stopwatch = new Stopwatch();
            _myCurrentTime = serverTime;
            _stopwatch.Start();
        }
    }
}
