using System;
using Assets.Scripts.Infra;
using BRIRENEX.Common.Tasks.Timeout;
using Timer = Assets.Scripts.ZG.Timer.Timer;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Hands out timed callbacks on game time, each run by a UnityTimer.
    /// </summary>
    public class TimerManager : GenericSingleton<TimerManager>
    {
        /// <summary>
        /// Calls back after the given seconds, and again every as many seconds when repeating.
        /// </summary>
        public Timer FireTimeTimer(float seconds, Action<Timer> callback, bool isRepeating)
        {
            Timer timer = null;
            var unityTimer = UnityTimer.CreateTimer(() => callback(timer), TimeSpan.FromSeconds(seconds), isRepeating);
            timer = new Timer(unityTimer);
            unityTimer.StartTimer();
            return timer;
        }
    }
}
