/*
 * A timer component. CreateTimer makes a new GameObject for each timer and StartTimer arms it.
 * Update then adds each frame's deltaTime until the interval is reached, and either rearms or
 * stops before calling back.
 */
#region

using System;
using UnityEngine;

#endregion

namespace BRIRENEX.Common.Tasks.Timeout
{
    /// <summary>
    /// Calls back once TimeInterval of game time has passed since StartTimer, and again every
    /// TimeInterval when repeating. With triggerAfterStart the timer starts by itself when its
    /// component starts. Destroying its object stops it.
    /// </summary>
    public class UnityTimer : MonoBehaviour
    {
        private Action _callback;
        private bool _isRepeating;
        private bool _triggerAfterStart;
        private bool _isRunning;
        private float _elapsedSecs;

        public TimeSpan TimeInterval { get; private set; }

        public static UnityTimer CreateTimer(Action callback, TimeSpan timeInterval, bool isRepeating = false, bool triggerAfterStart = false)
        {
            var timer = new GameObject("UnityTimer").AddComponent<UnityTimer>();
            timer._callback = callback;
            timer.TimeInterval = timeInterval;
            timer._isRepeating = isRepeating;
            timer._triggerAfterStart = triggerAfterStart;
            return timer;
        }

        public void StartTimer()
        {
            _elapsedSecs = 0;
            _isRunning = true;
        }

        public void StopTimer()
        {
            _isRunning = false;
        }

        protected void Start()
        {
            // Skips the automatic start when StartTimer was already called before this first
            // frame, so the count is not reset.
            if (_triggerAfterStart && !_isRunning)
            {
                StartTimer();
            }
        }

        protected void Update()
        {
            if (!_isRunning)
            {
                return;
            }
            // Uses scaled time, so a timeScale of 0 pauses the timer.
            _elapsedSecs += Time.deltaTime;
            if (_elapsedSecs < TimeInterval.TotalSeconds)
            {
                return;
            }
            if (_isRepeating)
            {
                // Keeps the overshoot: with a 1 s interval and 1.2 s elapsed, it fires and carries
                // 0.2 s forward. At most one callback runs per frame, even if several intervals
                // have passed.
                _elapsedSecs -= (float)TimeInterval.TotalSeconds;
            }
            else
            {
                // Stopping before the callback lets the callback call StartTimer to run again.
                _isRunning = false;
            }
            _callback();
        }
    }
}
