/*
 * Keeps the shared jackpot amounts in UserDataManager current by polling the server. StartPolling
 * starts a coroutine that fetches global jackpot data every PollInterval seconds until StopPooling
 * sets the stop flag. Two booleans keep at most one loop running. UpdateJackpotsData can also be
 * called on its own, with an optional callback.
 */
namespace Assets.Scripts.Managers
{
    using System;
    using System.Collections;
    using System.Linq;

    using Assets.Scripts.Infra;
    using Assets.Scripts.JsonDataObjects;
    using Assets.Scripts.Network;

    using UnityEngine;

    public class JackpotManager : MonoBehaviour
    {
        public static JackpotManager Instance;

        /// <summary>
        /// The number of seconds between requests, 10 by default.
        /// </summary>
        public float PollInterval = 10.0f;

        private bool _isNeedToStop;

        private bool _isPolling;

        // Use this for initialization
        void Start()
        {
            // Instance is set only here and cleared in OnDestroy, so it is null until this
            // object's Start has run.
            Instance = this;
        }

        IEnumerator increaseJackpots()
        {
            System.Random rnd = new System.Random();

            while (!_isNeedToStop)
            {
                GenericSingleton<UserDataManager>.Instance.Jackpots.Minor += rnd.Next(1, 5);
                GenericSingleton<UserDataManager>.Instance.Jackpots.Mini += rnd.Next(1, 5);
                GenericSingleton<UserDataManager>.Instance.Jackpots.Major += rnd.Next(1, 5);
                GenericSingleton<UserDataManager>.Instance.Jackpots.Best += rnd.Next(1, 5);

                yield return new WaitForSeconds(Time.deltaTime);
            }
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void StartPolling()
        {
            // Cleared first, so a running loop that was asked to stop goes on. poll sets _isPolling
            // before its first yield, and StartCoroutine runs it up to that point at once, so a
            // second call right after is still rejected.
            _isNeedToStop = false;
            if (_isPolling)
            {
                return;
            }

            StartCoroutine(poll());
        }

        public void StopPooling()
        {
            if (!_isPolling)
            {
                return;
            }

            // This only sets the flag. The loop notices it after its current wait, up to
            // PollInterval seconds later, and a StartPolling call during that wait cancels the
            // stop.
            _isNeedToStop = true;
        }

        public static void UpdateJackpotsData(Action cb = null)
        {
            var data = new ParamList { { "sessionid", GenericSingleton<UserDataManager>.Instance.SessionId } };
            ApiHandler.Post<JackpotsDataJson>("BestJackpot/Jackpot/GetGlobalJackpotData", data).Then(result =>
            {
                // Jackpots are matched by DisplayName after ToLower, so "Mini" and "MINI" both set
                // Mini.
                GenericSingleton<UserDataManager>.Instance.Jackpots.Mini = result.jackpots.FirstOrDefault(j => j.DisplayName.ToLower() == "mini").CurrentAmount;
                GenericSingleton<UserDataManager>.Instance.Jackpots.Major = result.jackpots.FirstOrDefault(j => j.DisplayName.ToLower() == "major").CurrentAmount;
                GenericSingleton<UserDataManager>.Instance.Jackpots.Best = result.jackpots.FirstOrDefault(j => j.DisplayName.ToLower() == "best").CurrentAmount;
                
                // The callback runs on both success and failure, so a caller waiting on it
                // continues either way; failures are only logged.
                if (cb != null)
                {
                    cb();
                }
            }).Catch(ex =>
            {
                Debug.LogError(string.Format("Error while getting global jackpot data: {0}\r\n{1}", ex.Message, ex.StackTrace));
                if (cb != null)
                {
                    cb();
                }
            });
        }

        private IEnumerator poll()
        {
            _isPolling = true;

            while (!_isNeedToStop)
            {
                // Each round sends a request and goes to sleep without waiting for the result.
                UpdateJackpotsData();
                yield return new WaitForSeconds(PollInterval);
            }

            // The flag is cleared only after the loop exits, so StartPolling keeps rejecting new
            // loops until then.
            _isPolling = false;
        }
    }
}
