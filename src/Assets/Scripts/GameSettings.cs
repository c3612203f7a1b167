using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Settings fixed when the game is built.
    /// </summary>
    public class GameSettings : ScriptableObject
    {
        public string GameVersion;

        /// <summary>
        /// The source commit the build was made from (at least its first 7 characters).
        /// </summary>
        public string LatestCommitVersion;

        /// <summary>
        /// Lets debug messages through to the console in a debug build.
        /// </summary>
        public bool PrintDebugLogs;
    }
}
