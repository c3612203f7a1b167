using BRIRENEX.Common.Tasks.Timeout;

namespace Assets.Scripts.ZG.Timer
{
    /// <summary>
    /// One timer handed out by TimerManager, running on a UnityTimer.
    /// </summary>
    public class Timer
    {
        private readonly UnityTimer _unityTimer;

        public Timer(UnityTimer unityTimer)
        {
            _unityTimer = unityTimer;
        }
    }
}
