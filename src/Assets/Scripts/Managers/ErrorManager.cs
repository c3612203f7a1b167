/*
 * Turns error reports into dialogs. The static Display methods publish an ErrorPayload through the
 * messenger, and the instance subscribed in Awake opens an error dialog for each payload.
 * Reconnect is a coroutine that retries a server call and, after three failed rounds, publishes a
 * critical error whose button reloads the first scene.
 */
using System;
using System.Collections;
using Assets.Dialogs.ErrorDialog.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Network;
using Fabric.Answers;
using RSG;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Managers
{
    public class ErrorManager : MonoBehaviour
    {
        public ErrorManager() { }

        private void Awake()
        {
            // Kept across scene loads, so the subscription keeps handling errors after a scene
            // change.
            GameObject.DontDestroyOnLoad(gameObject);
            Messenger.Default.Subscribe<ErrorPayload>(handleError);
        }

        private void handleError(ErrorPayload obj)
        {
            var args = new OpenErrorDialogPayload(this, "ErrorDialog", obj);
            DialogManager.Instance.ShowNewDialog(args);
            DialogManager.Instance.CallNextDialog();
        }

        public static void DisplayNetworkError(bool restartApp = false, Exception ex = null, string msg = "Can't connect to the server")
        {
            // When restartApp is set, the negative button text is empty and RestartApp is flagged
            // on the payload.
            Messenger.Default.Publish(new ErrorPayload(ErrorType.NetworkError, msg, ex, "Retry", restartApp ? string.Empty : "Cancel")
            {
                RestartApp = restartApp
            });
        }

        public static void DisplayWarning(string msg, Exception ex = null, string positiveButtonText = "Retry",
            string negativeButtonText = "Cancel", Action callback = null)
        {
            // Each displayed warning or error is also logged as a content view that carries the
            // message.
            Answers.LogContentView(string.Format("Error Display :{0}", msg), "Errors", "err-display");
            Messenger.Default.Publish(new ErrorPayload(ErrorType.Warning, msg, ex, positiveButtonText, negativeButtonText, callback));
        }

        public static void DisplayError(string msg, Exception ex = null, string positiveButtonText = "OK", Action callback = null)
        {
            Answers.LogContentView(string.Format("Error Display :{0}", msg), "Errors", "err-display");
            Messenger.Default.Publish(new ErrorPayload(ErrorType.Critical, msg, ex, positiveButtonText, string.Empty, callback));
        }

        public static IEnumerator Reconnect(Action cb)
        {
            bool isConnected = false;
            int counter = 0;
            bool isCallbackCalled = false;
            while (!isConnected)
            {
                // After three failed rounds it waits one second, calls cb, then publishes the
                // critical error. isCallbackCalled is set so cb is not called a second time after
                // the loop.
                if (counter == 3)
                {
                    isCallbackCalled = true;
                    yield return new WaitForSeconds(1.0f);
                    cb();
                    Messenger.Default.Publish(new ErrorPayload(ErrorType.Critical,
                        "Connection to the server is lost. Please restart the game to continue.",
                        new System.Exception("Tried to reconnect 3 times without success."),
                        "OK",
                        string.Empty,
                        () => { SceneManager.LoadScene(0); }));
                    break;
                }

                // Each round waits three seconds, sends the account request with a ten-second
                // timeout, then checks isConnected once a second for up to ten seconds. A failed
                // round therefore takes about 13 seconds, and giving up takes roughly 40.
                yield return new WaitForSeconds(3);
                ParamList data = new ParamList
                {
                    {"sessionid", GenericSingleton<UserDataManager>.Instance.SessionId}, { "triggeredFrom", 1}
                };
                ApiHandler.Get<BrandUserInfoJson>("BestJackpot/Account/GetBrandUserInfo", data, timeout: 10.0f).Then(result =>
                {
                    // Any non-null reply counts as reconnected; the polling loop below checks this
                    // flag.
                    if (result != null)
                    {
                        isConnected = true;
                    }
                });

                for (int i = 0;i < 10;i++)
                {
                    if (isConnected)
                    {
                        break;
                    }
                    yield return new WaitForSeconds(1.0f);
                }
                counter++;
            }
            // Reached after a successful round, so cb runs exactly once either way.
            if (!isCallbackCalled)
            {
                cb();
            }
        }

        public enum ErrorType
        {
            Warning,
            NetworkError,
            Critical
        }

        /// <summary>
        /// Holds everything the error dialog needs; RestartApp is set only through its property, as
        /// DisplayNetworkError does.
        /// </summary>
        public class ErrorPayload
        {
            public ErrorPayload(ErrorType type, string errorMessage, Exception ex, string positiveButtonText = "Retry",
                string negativeButtonText = "Cancel", Action callback = null)
            {
                this.ErrorMessage = errorMessage;
                this.Exception = ex;
                this.Type = type;
                this.Callback = callback;
                this.PositiveButtonText = positiveButtonText;
                this.NegativeButtonText = negativeButtonText;
            }

            public string ErrorMessage { get; set; }
            public ErrorType Type { get; set; }
            public Action Callback { get; set; }
            public string PositiveButtonText { get; set; }
            public string NegativeButtonText { get; set; }
            public bool RestartApp { get; set; }
            public Exception Exception { get; set; }
        }
    }
}
