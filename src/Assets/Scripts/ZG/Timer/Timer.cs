namespace Assets.Scripts.ZG.Timer
{
    /// <summary>
    /// One timer handed out by TimerManager: fires after Seconds, and again every Seconds if
    /// repeating.
    /// </summary>
    public class Timer
    {
        public Timer(float seconds, bool isRepeating)
        {
            Seconds = seconds;
            IsRepeating = isRepeating;
        }

        public float Seconds { get; private set; }
        public bool IsRepeating { get; private set; }
    }
}
