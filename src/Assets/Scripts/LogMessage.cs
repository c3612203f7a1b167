/*
 * Routes log text to the Unity console by severity. Debug messages print only in debug builds when
 * the PrintDebugLogs setting is on. Info, Warning and Error always print and also go to the
 * Crashlytics log. LogCaughtException turns an exception message and stack trace into a single
 * Unity warning.
 */
using System.Collections.Generic;
using Assets.Scripts.Infra;
using UnityEngine;

namespace Assets.Scripts
{
    public static class LogMessage
    {
        /// <summary>
        /// This nested LogType hides UnityEngine.LogType inside the class, so Log takes this enum,
        /// not Unity's.
        /// </summary>
        public enum LogType
        {
            Debug,
            Info,
            Warning,
            Error
        }

        public static void Log(string log, LogType type = LogType.Debug)
        {
            switch (type)
            {
                case LogType.Debug:
                    // Debug messages never reach Crashlytics, and they never reach a release
                    // build's console.
                    if (Debug.isDebugBuild && GenericSingleton<GameProperties>.Instance.Settings.PrintDebugLogs)
                    {
                        Debug.Log(log);
                    }
                    break;
                case LogType.Info:
                    Debug.Log(log);
                    Fabric.Crashlytics.Crashlytics.Log(log);
                    break;
                case LogType.Warning:
                    Debug.LogWarning(log);
                    Fabric.Crashlytics.Crashlytics.Log(log);
                    break;
                case LogType.Error:
                    Debug.LogError(log);
                    Fabric.Crashlytics.Crashlytics.Log(log);
                    break;
            }
        }

        /// <summary>
        /// Writes only to the Unity console as a warning; nothing goes to Crashlytics.
        /// </summary>
        public static void LogCaughtException(string message, string stackTraceString)
        {
            var log = string.Format("Caught exception: [{0}]. Stack trace: {1}", message, stackTraceString);
            UnityEngine.Debug.LogWarning(log);
        }
    }
}
