using System;
using System.Collections;
using UnityEngine;

namespace RSG
{
    /// <summary>
    /// The game's promise over a WWW download. The wait runs as a coroutine on the scene's CoroutineHelper.
    /// </summary>
    public static class WWWExtensions
    {
        /// <summary>
        /// Resolves with the WWW once its download is done; rejects when the WWW reports an error, or when it is not done
        /// after timeout seconds (unscaled time, Time.realtimeSinceStartup).
        /// </summary>
        public static IPromise<WWW> AsPromise(this WWW www, float timeout)
        {
            var promise = new Promise<WWW>();
            CoroutineHelper.Instance.StartCoroutine(WaitForDownload(www, timeout, promise));
            return promise;
        }

        private static IEnumerator WaitForDownload(WWW www, float timeout, Promise<WWW> promise)
        {
            float deadline = Time.realtimeSinceStartup + timeout;
            while (!www.isDone)
            {
                if (Time.realtimeSinceStartup >= deadline)
                {
                    promise.Reject(new TimeoutException(string.Format("The download timed out after {0} seconds", timeout)));
                    yield break;
                }
                yield return null;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                promise.Reject(new Exception(www.error));
            }
            else
            {
                promise.Resolve(www);
            }
        }
    }
}
