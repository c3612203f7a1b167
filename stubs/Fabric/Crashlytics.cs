// Stand-in for Fabric's Crashlytics kit (crash reports): the breadcrumbs and keys the game sets go to the log (Debug.Log).
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void Log(string message)
        {
            Debug.Log("Crashlytics: " + message);
        }

        public static void SetKeyValue(string key, string value)
        {
            Debug.Log("Crashlytics key " + key + " = " + value);
        }
    }
}
