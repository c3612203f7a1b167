/*
 * Shows a "WAITING FOR <text> ..." dialog that dismisses itself on whichever comes first: its
 * timeout elapsing or a CloseGenericWaitingForPayload message arriving through the messenger.
 * Initialize must run before either can happen, because it sets the label, subscribes to the
 * message and creates the timer; OnDestroy undoes the subscription and the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using System;
using BRIRENEX.Common.Tasks.Timeout;
using Assets.Scripts;
using Assets.Scripts.Common.Dialogs;
using BRIRENEX.Common.Extensions;

namespace Assets.Dialogs.Base.Scripts
{
    public class GenericWaitingForDialog : BaseDialog
    {
        #region Public fields
        public Text WaitingForText;
        #endregion

        #region Private fields
        private UnityTimer _timer;
        private TimeSpan _timeout;
        private string _waitingFor;
        private const string WaitingForPrefix = "WAITING FOR ";
        private const string WaitingForSuffix = " ...";
        #endregion

        #region Overrides

        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);

            // The cast requires the dialog to be opened with a GenericWaitingForDialogPayload; any
            // other payload type throws InvalidCastException.
            var gwfdPayload = (GenericWaitingForDialogPayload)payload;

            // TimeSpan(0, 0, s) normalizes the seconds, so the default 15 gives 00:00:15 and 90
            // gives 00:01:30.
            _timeout = new TimeSpan(0, 0, gwfdPayload.TimeoutInSeconds);
            _waitingFor = gwfdPayload.Text;
            // With Text "SERVER" the label reads "WAITING FOR SERVER ...".
            WaitingForText.text = WaitingForPrefix + _waitingFor + WaitingForSuffix;

            Singleton<IMessenger, Messenger>.Default.Subscribe<CloseGenericWaitingForPayload>(CloseDialog);
            _timer = UnityTimer.CreateTimer(TimerCallback, _timeout, triggerAfterStart: true);
        }
        #endregion

        #region Callbacks & Event Handlers
        private void TimerCallback()
        {
            LogMessage.Log(string.Format("Waiting for {0} has timed out after {1} seconds", _waitingFor, _timer.TimeInterval), LogMessage.LogType.Info);
            DismissDialog();
        }
        /// <summary>
        /// Message handler; the payload carries no data and is ignored.
        /// </summary>
        private void CloseDialog(CloseGenericWaitingForPayload payload)
        {
            DismissDialog();
        }
        #endregion

        #region Unity events
        /// <summary>
        /// The timer's object is destroyed and the close message unsubscribed with the dialog, so
        /// neither TimerCallback nor CloseDialog can run after the dialog is gone.
        /// </summary>
        protected void OnDestroy()
        {
            Singleton<IMessenger, Messenger>.Default.Unsubscribe<CloseGenericWaitingForPayload>(CloseDialog);
            if (_timer != null)
            {
                _timer.gameObject.Destroy();
            }
        }
        #endregion
    }
}
