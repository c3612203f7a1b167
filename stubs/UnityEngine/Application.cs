// Stand-in for UnityEngine.Application, Debug, Time, Screen, SleepTimeout, SystemInfo, RuntimePlatform and LogType:
// logs go to the log callbacks and to standard error; the clock is the frame loop's simulated time.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback s_LegacyHandler;
        private static string s_PersistentDataPath;

        public static event LogCallback logMessageReceived;

        // The single handler of the older API: a later registration replaces the earlier one.
        public static void RegisterLogCallback(LogCallback handler)
        {
            s_LegacyHandler = handler;
        }

        /// <summary>
        /// Unity's version and identifier are read-only build values; this stub lets the host set
        /// them.
        /// </summary>
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.standin.slots";
        /// <summary>
        /// A fixed string here, whereas Unity reports the version of the engine that is running.
        /// </summary>
        public static string unityVersion { get { return "5.6.0f3"; } }

        /// <summary>
        /// Only the three desktop player values come out, picked by the host OS; Unity also reports
        /// editor and mobile platforms.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                    s_PersistentDataPath = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                        "unity3d", identifier);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        // There is no browser: the address is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        [ThreadStatic] private static bool t_InCallback;

        internal static void CallLogCallback(string condition, string stackTrace, LogType type)
        {
            Console.Error.WriteLine("[" + type + "] " + condition + (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace) ? Environment.NewLine + stackTrace : ""));
            if (t_InCallback) return;
            t_InCallback = true;
            try
            {
                var handlers = logMessageReceived;
                if (handlers != null) handlers(condition, stackTrace, type);
                var legacy = s_LegacyHandler;
                if (legacy != null) legacy(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Exception] in a log handler: " + e);
            }
            finally
            {
                t_InCallback = false;
            }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        /// <summary>
        /// The context argument is dropped; Unity uses it to point at the object in the editor.
        /// </summary>
        public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogErrorFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Error); }

        public static void LogException(Exception exception)
        {
            Application.CallLogCallback(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(object message, LogType type)
        {
            Application.CallLogCallback(message == null ? "Null" : message.ToString(), Environment.StackTrace, type);
        }
    }

    public static class Time
    {
        private static float s_TimeScale = 1f;
        private static double s_Time;
        private static double s_UnscaledTime;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            s_UnscaledTime += frameTime;
            // Unlike Unity, deltaTime is not capped by a maximum delta, so one long frame moves
            // the scaled clock by its full length.
            deltaTime = frameTime * s_TimeScale;
            s_Time += deltaTime;
        }

        internal static void ResetClock()
        {
            s_Time = s_UnscaledTime = 0.0;
            deltaTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen width and height are read-only and report the real display; here they are
        /// settable fixed numbers.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        private static string s_DeviceUniqueIdentifier;

        // Stable for this machine and user unless the host sets it.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceUniqueIdentifier == null)
                {
                    using (var sha = SHA1.Create())
                    {
                        var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                        s_DeviceUniqueIdentifier = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                    }
                }
                return s_DeviceUniqueIdentifier;
            }
            set { s_DeviceUniqueIdentifier = value; }
        }

        public static string deviceName { get; set; } = Environment.MachineName;
    }
}
