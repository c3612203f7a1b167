/*
 * Checks deep-link URLs for a positive reward parameter. It also sets up a callback that waits on
 * two promises, one per bonus type, and reports an empty Resolution when every resolved url is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;

namespace Assets.Scripts.Managers
{
    public static class DeepLinkManager
    {
        /// <summary>
        /// Pairs a resolved url with the kind of bonus it grants.
        /// </summary>
        public struct Resolution
        {
            public string url;
            public DeepLinkType type;

            public override string ToString()
            {
                return string.Format("[Resolution] {0} {1}", url, type.ToString());
            }
        }


        public enum DeepLinkType
        {
            None,
            FacebookBonus,
            PushBonus
        }

        /// <summary>
        /// Shared static state, starting at None.
        /// </summary>
        public static DeepLinkType CurrentType = DeepLinkType.None;


        /// <summary>
        /// Example: "a=1&amp;rwrd=50" is split on '&amp;', the first part containing rwrd= is split
        /// on '=', and its last piece parses to 50, so the result is true. A missing parameter, a
        /// non-numeric value (TryParse leaves 0) or any value of zero or less returns false.
        /// </summary>
        static bool HandleDeepLink(string url)
        {
            bool isFBBonus = false;
            if (string.IsNullOrEmpty(url))
            {
                return isFBBonus;
            }

            var urlParams = url.Split(new string[] { "&" }, StringSplitOptions.None);
            int rewardIndex = -1;
            int i;

            for (i = 0; i < urlParams.Length; i++)
            {
                if (urlParams[i].Contains("rwrd="))
                {
                    rewardIndex = i;
                    break;
                }
            }

            if (rewardIndex == -1)
            {
                return isFBBonus;
            }

            int reward = 0;

            var reward_params = urlParams[rewardIndex].Split(new string[] { "=" }, StringSplitOptions.None);

            int.TryParse(reward_params[reward_params.Length - 1], out reward);
            LogMessage.Log(String.Format("Reward value = {0}", reward), LogMessage.LogType.Debug);

            if (reward <= 0)
            {
                return isFBBonus;
            }

            //at this point we know we have an FB bonus
            isFBBonus = true;


            return isFBBonus;
        }

        public static void SetupDeeplinkCallback(Action<Resolution> OnDeepLinkResolved)
        {

            Promise<Resolution> canProvideFBBonusPromise = new Promise<Resolution>();
            Promise<Resolution> canProvidePushBonusPromise = new Promise<Resolution>();

            // All waits for both promises; the callback receives default(Resolution), with a null
            // url and type None, only when every resolved url is null or empty.
            Promise<Resolution>.All(canProvideFBBonusPromise, canProvidePushBonusPromise)
                .Then((param) =>
                {
                    if (param.All(res => string.IsNullOrEmpty(res.url)))
                    {
                        OnDeepLinkResolved(default(Resolution));
                    }
                });

            var args = new List<string>();
            Action action = () =>
            {
            };
            action();
            // The action runs once here and again on every application activation.
            GameManager.Instance.Events.OnApplicationActivated += action;
        }
    }
}
