/*
 * Collects user message builders and sends them to the server through UserRequestHandler,
 * returning a promise of the server response. Sync stores the reason, optionally stamps and queues
 * a builder, then issues a sync request. SendUpdate sends either all queued builders as one bundle
 * or a single update carrying the last stored reason, and raises the user's SyncNumber by the
 * number of messages sent. Only ClearSync empties the queue. A repeating three-second timer calls
 * Sync with reason SYNC, and every failed request is logged and clears IsSyncPending.
 */
using System;
using System.Collections.Generic;
using ProtocolBuffers.Data;
using Assets.Scripts.Infra;
using Assets.Scripts.Network;
using RSG;
using BRIRENEX.Common.Tasks.Timeout;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Managers
{
    public class SyncManager :
        GenericSingleton<SyncManager>
    {
        /// <summary>
        /// Set to false by HandleBadRequest whenever a sync or update promise fails.
        /// </summary>
        public bool IsSyncPending;
        /// <summary>
        /// Reason from the most recent Sync call; SendUpdate reuses it when no builders are queued.
        /// </summary>
        private UserMessage.Types.Reason _updateReason;
        /// <summary>
        /// Stays null until the first Sync call creates it.
        /// </summary>
        private List<UserMessage.Builder> _userMessageBuilders = null;
        private UnityTimer _syncTimer;

        public IPromise<UserServerMessageResponse> Sync(UserMessage.Types.Reason reason, UserMessage.Builder userMessageBuilder = null, bool isInitialSync = false)
        {
            // When offline, the call returns a rejected promise before any state changes, so
            // neither the reason nor the queue is updated.
            if (!NetworkConnection.CheckConnection())
            {
                return Promise<UserServerMessageResponse>.Rejected(new Exception("Sync failure: No connection"));
            }

            _updateReason = reason;
            if (_userMessageBuilders == null)
            {
                _userMessageBuilders = new List<UserMessage.Builder>();
            }

            if (userMessageBuilder == null)
            {
                return
                    UserRequestHandler.HandleSyncRequest(isInitialSync).
                    Catch(HandleBadRequest);
            }

            // The builder is stamped with the same reason as the sync before it joins the queue.
            userMessageBuilder.SetReason(reason);
            _userMessageBuilders.Add(userMessageBuilder);
            return
                UserRequestHandler.HandleSyncRequest(isInitialSync).
                Catch(HandleBadRequest);
        }

        public IPromise<UserServerMessageResponse> SendUpdate(bool isInitialSync = false)
        {
            if (_userMessageBuilders != null && _userMessageBuilders.Count > 0)
            {
                // The counter grows by one per message in the bundle; with three queued builders,
                // SyncNumber rises by 3.
                GenericSingleton<UserDataManager>.Instance.UserProto.SyncNumber += _userMessageBuilders.Count;
                if (isInitialSync)
                {
                    // On the initial sync, the bundle is followed by a fresh sync request, and
                    // that request's response becomes the result.
                    return
                        UserRequestHandler.HandleUpdateBundleRequest(_userMessageBuilders.ToArray()).
                        Then(result => Sync(UserMessage.Types.Reason.SYNC, null, true)).
                        Catch(HandleBadRequest);
                }
                // Otherwise the bundle's responses are reduced to the last one; a bundle of three
                // responses yields ResponsesList[2].
                return
                    UserRequestHandler.HandleUpdateBundleRequest(_userMessageBuilders.ToArray()).
                    Then(result => result.ResponsesList[result.ResponsesCount - 1]). // return the last response
                    Catch(HandleBadRequest);
            }

            // With no queued builders, one plain update counts as a single message.
            GenericSingleton<UserDataManager>.Instance.UserProto.SyncNumber += 1;
            if (isInitialSync)
            {
                return
                    UserRequestHandler.HandleUpdateRequest(_updateReason, null).
                    Then(result => Sync(UserMessage.Types.Reason.SYNC, null, true)).
                    Catch(HandleBadRequest);
            }
            return
                UserRequestHandler.HandleUpdateRequest(_updateReason, null).
                Catch(HandleBadRequest);
        }

        public void ClearSync()
        {
            _userMessageBuilders = new List<UserMessage.Builder>();
        }

        public void StartTimer()
        {
            if (_syncTimer == null)
            {
                // The timer is created only on the first call, and later calls restart the same
                // instance; it fires ReSync every three seconds.
                _syncTimer = UnityTimer.CreateTimer(()=> ReSync(), new TimeSpan(0,0,3), true, true);
            }
            _syncTimer.StartTimer();
        }

        public void StopTimer()
        {
            if (_syncTimer != null)
            {
                _syncTimer.StopTimer();
            }
        }

        private void ReSync()
        {
            // The returned promise is not kept, so a failure is reported only through
            // HandleBadRequest.
            Sync(UserMessage.Types.Reason.SYNC);
        }

        /// <summary>
        /// Clears the pending flag on any failed sync or update.
        /// </summary>
        private void HandleBadRequest(Exception exception)
        {
            IsSyncPending = false;
            LogMessage.Log(exception.Message, LogMessage.LogType.Error);
        }
    }
}
