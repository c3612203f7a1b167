/*
 * Turns server replies for login, install, sync, update, bundled updates, campaign bonus and sale
 * offers into promises, and updates the shared UserDataManager and SyncManager singletons along
 * the way. Login and install chain into each other: a login that fails with "InstallNeeded" sends
 * an install request, and a successful install sends a new login. Sync replies compare the
 * server's sync number with the local one to decide whether to push local changes, take the
 * server's user or leave both alone. Several paths that finish a round trip clear
 * SyncManager.IsSyncPending, and successful writes also clean the local user.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using ProtocolBuffers.Data;
using RSG;
using System.Text;

namespace Assets.Scripts.Network
{
    public class UserResponseHandler
    {
        /// <summary>
        /// A failed login rejects, except when the server asks for an install; then the install
        /// request's own promise is returned. A non-guest user who fails sees a warning and is
        /// switched to guest mode, so later attempts run as a guest. Only a successful login
        /// anchors the server clock before the promise resolves.
        /// </summary>
        public static IPromise<UserServerMessageResponse> HandleLoginResponse(UserServerMessageResponse response)
        {
            LogMessage.Log("Login response received from server", LogMessage.LogType.Info);
            LogResponse("HandleLoginResponse", response.ToString());
            if (!response.Success)
            {
                // The message is compared as an exact string, so the server must send this text
                // unchanged.
                if (response.Msg == "InstallNeeded")
                {
                    return UserRequestHandler.HandleInstallRequest();
                }
                if (!GenericSingleton<UserDataManager>.Instance.IsGuest)
                {
                    ErrorManager.DisplayWarning("Could not connect to Facebook", null, "OK", string.Empty, null);
                    GenericSingleton<UserDataManager>.Instance.IsGuest = true;
                }
                return Promise<UserServerMessageResponse>.Rejected(new System.Exception("Login response failure"));
            }
            NetworkConnection.SetServerTime(response.Time.ConvertDateTime());
            return Promise<UserServerMessageResponse>.Resolved(response);
        }

        /// <summary>
        /// Server time and LastUpdateTime are taken from the reply before Success is checked, so
        /// even a failed update moves the local clock and the last-update stamp. IsSyncPending is
        /// cleared on both outcomes, but only success cleans the user and clears queued sync data.
        /// </summary>
        public static IPromise<UserServerMessageResponse> HandleUpdateResponse(UserServerMessageResponse response)
        {
            LogResponse("HandleUpdateResponse", response.ToString());
            NetworkConnection.SetServerTime(response.Time.ConvertDateTime());
            GenericSingleton<UserDataManager>.Instance.UserProto.LastUpdateTime = response.Time;
            if (response.Success)
            {
                GenericSingleton<UserDataManager>.Instance.Clean();
                GenericSingleton<SyncManager>.Instance.IsSyncPending = false;
                GenericSingleton<SyncManager>.Instance.ClearSync();
                return Promise<UserServerMessageResponse>.Resolved(response);
            }
            GenericSingleton<SyncManager>.Instance.IsSyncPending = false;
            return Promise<UserServerMessageResponse>.Rejected(new System.Exception("Update response failure"));
        }

        /// <summary>
        /// On success the returned promise is the new login's promise, so it settles with the login
        /// result, and the analytics event fires only for non-guest users. Failure follows the same
        /// warning-and-guest path as a failed login.
        /// </summary>
        public static IPromise<UserServerMessageResponse> HandleInstallResponse(UserServerMessageResponse response)
        {
            LogMessage.Log("Install response received from server", LogMessage.LogType.Info);
            LogResponse("HandleInstallResponse", response.ToString());
            if (response.Success)
            {
                if (!GenericSingleton<UserDataManager>.Instance.IsGuest)
                {
                    GenericSingleton<AnalyticsManager>.Instance.SendEvent("InitialSync", 1f, true, true, null);
                }
                return UserRequestHandler.HandleLoginRequest();
            }
            if (!GenericSingleton<UserDataManager>.Instance.IsGuest)
            {
                ErrorManager.DisplayWarning("Could not connect to Facebook", null, "OK", string.Empty, null);
                GenericSingleton<UserDataManager>.Instance.IsGuest = true;
            }
            return Promise<UserServerMessageResponse>.Rejected(new System.Exception("Install response failure"));
        }

        /// <summary>
        /// An initial sync skips the Success check. A user without a sync number triggers
        /// SendUpdate(true); otherwise the pending flag is cleared and the response resolves. For
        /// later syncs the timer restarts first, whatever the outcome. Then a failure rejects, a
        /// missing sync number sends a regular update, and anything else goes to
        /// HandleSyncResponseData.
        /// </summary>
        public static IPromise<UserServerMessageResponse> HandleSyncResponse(UserServerMessageResponse response, bool isInitialSync=false)
        {
            LogResponse("HandleSyncResponse", response.ToString());
            if (isInitialSync)
            {
                if (!response.User.HasSyncNumber)
                {
                    return GenericSingleton<SyncManager>.Instance.SendUpdate(true);
                }
                GenericSingleton<SyncManager>.Instance.IsSyncPending = false;
                return Promise<UserServerMessageResponse>.Resolved(response);
            }
            GenericSingleton<SyncManager>.Instance.StartTimer();
            if (!response.Success)
            {
                GenericSingleton<SyncManager>.Instance.IsSyncPending = false;
                return Promise<UserServerMessageResponse>.Rejected(new System.Exception("Sync response failure"));
            }
            if (!response.User.HasSyncNumber)
            {
                return GenericSingleton<SyncManager>.Instance.SendUpdate(false);
            }
            return HandleSyncResponseData(response);
        }

        /// <summary>
        /// Compares sync numbers with the local dirty flag. Server 5, client 7, dirty: local
        /// changes are pushed with SendUpdate(false). Server 5, client 5, clean: nothing happens.
        /// Server 8, client 5, clean: the server's user is copied in and saved. Server 8, client 5,
        /// dirty: the promise resolves and neither local data nor the pending flag is touched.
        /// </summary>
        public static IPromise<UserServerMessageResponse> HandleSyncResponseData(UserServerMessageResponse response)
        {
            int severSyncNumber = response.User.SyncNumber;
            int clientSyncNumber = GenericSingleton<UserDataManager>.Instance.UserProto.SyncNumber;
            bool isDirty = GenericSingleton<UserDataManager>.Instance.IsDirty;
            // Equal numbers count as the client being up to date, so a tie never pulls from the
            // server.
            if (severSyncNumber <= clientSyncNumber)
            {
                if (isDirty)
                {
                    LogMessage.Log("User matches or higher then server but is dirty , updating server ...", LogMessage.LogType.Debug);
                    return GenericSingleton<SyncManager>.Instance.SendUpdate(false);
                }
                LogMessage.Log("User matches or higher then server and not dirty , doing nothing ...", LogMessage.LogType.Debug);
                GenericSingleton<SyncManager>.Instance.IsSyncPending = false;
                // Every branch that resolves in this method resolves with null, not the response,
                // so callers get no data from the resolved value.
                return Promise<UserServerMessageResponse>.Resolved(null);
            }
            else
            {
                if (isDirty)
                {
                    LogMessage.Log("The server is newer but user is dirty, showing dialog ...", LogMessage.LogType.Info);
                    return Promise<UserServerMessageResponse>.Resolved(null);
                }
                LogMessage.Log("The localy saved user is too old and not dirty, updating from server ...", LogMessage.LogType.Debug);
                // The server user is copied in, synced, stamped with the reply time and saved, and
                // only then cleaned. This is the same order HandleUpdateResponse uses, where Clean
                // follows a successful write.
                GenericSingleton<UserDataManager>.Instance.UpdateUserData(response.User);
                GenericSingleton<UserDataManager>.Instance.Sync(false);
                GenericSingleton<UserDataManager>.Instance.UserProto.LastUpdateTime = response.Time;
                GenericSingleton<UserDataManager>.Instance.Save(false);
                GenericSingleton<UserDataManager>.Instance.Clean();
                GenericSingleton<SyncManager>.Instance.IsSyncPending = false;
                return Promise<UserServerMessageResponse>.Resolved(null);
            }
        }

        /// <summary>
        /// The pending flag is cleared before the sub-responses are checked, so it ends up false
        /// whether the bundle succeeds or fails. A single failed sub-response rejects the whole
        /// bundle, and an empty list counts as success.
        /// </summary>
        public static IPromise<UserUpdateBundleResponse> HandleUpdateBundleResponse(UserUpdateBundleResponse response)
        {
            LogResponse("HandleUpdateBundleResponse", response.ToString());
            NetworkConnection.SetServerTime(response.Time.ConvertDateTime());
            GenericSingleton<UserDataManager>.Instance.UserProto.LastUpdateTime = response.Time;
            GenericSingleton<SyncManager>.Instance.IsSyncPending = false;
            bool success = true;
            foreach (UserServerMessageResponse subResponse in response.ResponsesList)
            {
                if (!subResponse.Success)
                {
                    success = false;
                }
            }
            if (success)
            {
                GenericSingleton<UserDataManager>.Instance.Clean();
                GenericSingleton<SyncManager>.Instance.ClearSync();
                return Promise<UserUpdateBundleResponse>.Resolved(response);
            }
            return Promise<UserUpdateBundleResponse>.Rejected(new System.Exception("Update bundle response failure"));
        }

        /// <summary>
        /// Runs only once per deep-link launch. The flag is reset before any data is read, so a
        /// second call resolves with null. Every later path publishes the same close-waiting
        /// message and resolves with the response; whether bonus data is present or already
        /// redeemed does not change the outcome here.
        /// </summary>
        public static IPromise<UserServerMessageResponse> HandleCampaignBonus(UserServerMessageResponse response)
        {
            if (!GenericSingleton<GameProperties>.Instance.IsFromDeepLink)
            {
                return Promise<UserServerMessageResponse>.Resolved(null);
            }
            GenericSingleton<GameProperties>.Instance.IsFromDeepLink = false;
            CampaignBonusData cpData = response.CampaignBonusData;
            if (!response.HasCampaignBonusData)
            {
                BRIRENEX.Common.Core.Singleton<BRIRENEX.Common.Messaging.IMessenger, BRIRENEX.Common.Messaging.Messenger>.Default.Publish<
                    Assets.Dialogs.Base.Scripts.CloseGenericWaitingForPayload>(new Assets.Dialogs.Base.Scripts.CloseGenericWaitingForPayload(), false);

                return Promise<UserServerMessageResponse>.Resolved(response);
            }
            if (cpData.Redeemed)
            {
                BRIRENEX.Common.Core.Singleton<BRIRENEX.Common.Messaging.IMessenger, BRIRENEX.Common.Messaging.Messenger>.Default.Publish<
                    Assets.Dialogs.Base.Scripts.CloseGenericWaitingForPayload>(new Assets.Dialogs.Base.Scripts.CloseGenericWaitingForPayload(), false);

                return Promise<UserServerMessageResponse>.Resolved(response);
            }
            BRIRENEX.Common.Core.Singleton<BRIRENEX.Common.Messaging.IMessenger, BRIRENEX.Common.Messaging.Messenger>.Default.Publish<
                Assets.Dialogs.Base.Scripts.CloseGenericWaitingForPayload>(new Assets.Dialogs.Base.Scripts.CloseGenericWaitingForPayload(), false);
            return Promise<UserServerMessageResponse>.Resolved(response);
        }

        /// <summary>
        /// Builds the sale from the server's SaleData but overrides its theme and sets a window
        /// from ten seconds before to ten seconds after now. It also appends three locally built
        /// offers before handing the sale to SalesManager. Special offers from the server pass
        /// through unchanged. Each manager shows its offer only if it reports itself active.
        /// </summary>
        public static IPromise<UserServerMessageResponse> HandleSaleOffers(UserServerMessageResponse response)
        {
            SalesManager salesManager = GenericSingleton<SalesManager>.Instance;

            SpecialOffersManager specialOffersManager = GenericSingleton<SpecialOffersManager>.Instance;

            SaleData.Builder builder = response.SaleData.ToBuilder();
            builder.ThemeID = "theme1";
            builder.StartTime = Helpers.Helpers.GetCurrentTime().AddSeconds(-10).ToString();
            builder.EndTime = Helpers.Helpers.GetCurrentTime().AddSeconds(10).ToString();

            // The same builder is reused, so each Build snapshots the fields set so far. The first
            // offer has 5000 coins, an old price of 499, a new price of 374 and no PackageId. The
            // second and third offers are identical to it but carry "rookie_credit_package".
            SaleOfferData.Builder sodb = SaleOfferData.DefaultInstance.ToBuilder();
            sodb.Coins = 5000;
            sodb.OldPrice = 499;
            sodb.NewPrice = 374;
            builder.OffersDataList.Add(sodb.Build());
            sodb.PackageId = "rookie_credit_package";
            builder.OffersDataList.Add(sodb.Build());
            builder.OffersDataList.Add(sodb.Build());
            salesManager.UpdateLocalData(builder.Build());
            specialOffersManager.UpdateLocalData(response.SpecialOffersDataList);

            if (GenericSingleton<SalesManager>.Instance.IsActive())
            {
                GenericSingleton<SalesManager>.Instance.ShowSaleOffer();
            }

            if (GenericSingleton<SpecialOffersManager>.Instance.IsActive())
            {
                GenericSingleton<SpecialOffersManager>.Instance.ShowSpecialOffer();
            }
            return Promise<UserServerMessageResponse>.Resolved(response);
        }


        /// <summary>
        /// Adds a banner line that names the handler before the response text. The banner always
        /// says UserServerMessageResponse, including for bundle replies.
        /// </summary>
        static void LogResponse(string methodName, string response)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("### RESPONSE ### " + methodName + "<UserServerMessageResponse> ### RESPONSE ###");
            sb.Append(response);
            LogMessage.Log(sb.ToString(), LogMessage.LogType.Debug);
        }

    }
}
