using System;
using System.Collections;
using UnityEngine;
using Timer = Assets.Scripts.ZG.Timer.Timer;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Runs timed callbacks on game time. Created on first use on its own object, which survives
    /// scene loads.
    /// </summary>
    public class TimerManager : MonoBehaviour
    {
        private static TimerManager _instance;

        public static TimerManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var holder = new GameObject("TimerManager");
                    DontDestroyOnLoad(holder);
                    _instance = holder.AddComponent<TimerManager>();
                }
                return _instance;
            }
        }

        public Timer FireTimeTimer(float seconds, Action<Timer> callback, bool isRepeating)
        {
            var timer = new Timer(seconds, isRepeating);
            StartCoroutine(run(timer, callback));
            return timer;
        }

        private IEnumerator run(Timer timer, Action<Timer> callback)
        {
            do
            {
                yield return new WaitForSeconds(timer.Seconds);
                callback(timer);
            }
            while (timer.IsRepeating);
        }
    }
}
