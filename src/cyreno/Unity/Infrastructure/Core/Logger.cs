/*
 * Sends a message to Unity's console through Debug.Log.
 */
namespace cyreno.Unity.Infrastructure.Core
{
    public static class Logger
    {
        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
