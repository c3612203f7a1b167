/*
 * Drives the login sequence after app start or a Facebook relogin: the stored server response is
 * evaluated, a deep-link campaign bonus may be collected, and then analytics events are sent and
 * the starting dialogs, sale offers and bonus timer follow. StartInitialFlow chains the first
 * deep-link resolution onto the login promise and merges both errors, while later resolutions only
 * collect the bonus. A failure goes to OnFailFlow, which still sends the events and shows dialogs
 * without the Facebook prompt. The static UserDataResponse and _isFirstLogin fields are shared
 * across calls, so once-per-process events fire only on the first flow that reaches them.
 */
using System;
using Assets.Dialogs.Base.Scripts;
using Assets.Dialogs.FBLoginDialog.Scripts;
using Assets.Scripts.Analytics;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.Network;
using ProtocolBuffers.Data;
using RSG;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    [Obsolete("User LoginManager instead")]
    public static class LoginFlowMananger
    {
        /// <summary>
        /// Holds the latest login response. StartInitialFlow reads it, so it must be set before
        /// that call, and HandleLoginResponse overwrites it with each non-null response.
        /// </summary>
        public static UserServerMessageResponse UserDataResponse;
        public static GameServerMessageResponse GameDataResponse;

        public static void StartInitialFlow()
        {
            LogMessage.Log("Initial flow started", LogMessage.LogType.Info);
            // Login handling starts right away; the deep-link callback below only chains onto this
            // promise rather than starting it.
            IPromise handleLoginResponse = HandleLoginResponse(UserDataResponse);
            // Captured by the callback, so once set it stays true for every later deep-link
            // resolution of this flow.
            bool finishedInitialCheck = false;

            //Setup deeplink callback
            DeepLinkManager.SetupDeeplinkCallback((DeepLinkManager.Resolution resolution) =>
            {
                GenericSingleton<GameProperties>.Instance.DeepLinkUrl = resolution.url;
                GenericSingleton<GameProperties>.Instance.IsFromDeepLink = (resolution.type != DeepLinkManager.DeepLinkType.None);

                if (!finishedInitialCheck)
                {
                    finishedInitialCheck = true;

                    // In case of initial login, if deeplink flow succeeds make sure to show starting dialogs, otherwise show starting dialogs in case of failure 
                    handleLoginResponse = handleLoginResponse.Finally((ex) =>
                    {
                        return (HandleAppResumeDeepLink().Finally((deepLinkEx) =>
                        {
                            // A login error takes precedence; the deep-link error is kept only
                            // when login succeeded.
                            ex = ex ?? deepLinkEx;
                            if (ex == null)
                            {
                                SendInitialAppEvents();
                                ShowStartingDialogs(true);
                            }
                            else
                            {
                                OnFailFlow(ex);
                            }

                            return Promise.Resolved();
                        }));
                    });
                }
                else
                {
                    //In case of app resume, handle the deeplink resolution result
                    handleLoginResponse.Finally(ex =>
                    {
                        return HandleAppResumeDeepLink();
                    });
                }
            });
        }

        public static void Relogin()
        {
            GameManager.Instance.TopBar.UpdatePurchaseButtonState(TopBarManager.PurchaseButtonState.Standard);

            UserRequestHandler.HandleLoginRequest()
                .Then(HandleLoginResponse)
                .Then(() =>
                {
                    SendInitialAppEvents();
                })
                .Then(() =>
                {
                    ShowStartingDialogs(true);
                })
                .Catch(OnFailFlow);
        }

        private static IPromise HandleLoginResponse(UserServerMessageResponse userDataResponse)
        {
            // A missing response rejects at once, which sends StartInitialFlow into OnFailFlow and
            // Relogin into its Catch.
            if (userDataResponse == null)
            {
                return Promise.Rejected(new Exception("User data response is null"));
            }

            UserDataResponse = userDataResponse;

            // Sync user for backup
            GenericSingleton<UserDataManager>.Instance.Sync();

            // Evaluate login
            return (UserResponseHandler.HandleSyncResponse(userDataResponse).Then((unused) =>
            {
                return Promise.Resolved();
            }));
        }       

        /// <summary>
        /// Static, so the ActivatedApp event and the session count increment happen once per
        /// process, not once per login.
        /// </summary>
        private static bool _isFirstLogin = true;
        private static void ShowStartingDialogs(bool showFBLoginDialog=false)
        {
            // Guests in test group 1 see the Facebook login dialog first. The rest of this method
            // waits for that dialog's result, which HandleFacebookDialogUserResponse handles.
            if (showFBLoginDialog && 
                GenericSingleton<AnalyticsManager>.Instance.ABTestGroup==1
                && GenericSingleton<UserDataManager>.Instance.IsGuest)
            {
                var baseOpenDialogPayload = new GenericOpenDialogPayload(DialogPriority.High, "FB_Log_In_1");
                DialogManager.Instance.ShowNewDialog(baseOpenDialogPayload);
                HandleFacebookDialogUserResponse(baseOpenDialogPayload);
                return;
            }

            if (UserDataResponse != null && !string.IsNullOrEmpty(UserDataResponse.ToString()) && UserDataResponse.Success)
            {
                //Show special offers if exist and only if login server response contains user data response               
                UserResponseHandler.HandleSaleOffers(UserDataResponse).Catch(error =>
                {
                    LogMessage.Log(error.Message, LogMessage.LogType.Error);
                });
            }

            // start the bonus amount count every tick
            GenericSingleton<SyncManager>.Instance.StartTimer();           

            LogMessage.Log("Initial flow completed", LogMessage.LogType.Info);
        }

        public static void HandleFacebookDialogUserResponse(BaseOpenDialogPayload openDialogPayload)
        {
            // A successful login reruns the whole flow through Relogin. Any other result continues
            // with ShowStartingDialogs(), whose default of false skips the prompt, so a dismissed
            // prompt is not shown again from here.
            openDialogPayload.CompletionPromise.Then(o =>
            {
                var dialogResult = (FBLoginDialogResult)o;
                if (dialogResult == FBLoginDialogResult.LoginSuccess)
                {
                    Relogin();
                }
                else
                {
                    if (openDialogPayload.DialogPrefabName == "FB_Log_In_1")
                    {
                        ShowStartingDialogs();
                    }
                }
            });
        }

        private static IPromise HandleAppResumeDeepLink()
        {
            // In StartInitialFlow the deep-link callback sets IsFromDeepLink before this runs.
            // When it is true, the server is asked to collect the campaign bonus, and the typed
            // result is reduced to a plain promise.
            if (GenericSingleton<GameProperties>.Instance.IsFromDeepLink)
            {
                return UserRequestHandler.HandleUpdateRequest(UserMessage.Types.Reason.COLLECTCAMPAIGNBONUS)
                .Then<UserServerMessageResponse>(UserResponseHandler.HandleCampaignBonus)
                .Then((result) =>
                {
                    return Promise.Resolved();
                });
            }
            return Promise.Resolved();
        }

        private static void OnFailFlow(Exception error)
        {
            LogMessage.Log("InitialFlow failed!\n" + error.Message, LogMessage.LogType.Warning);

            GenericSingleton<UserDataManager>.Instance.Sync();
            SendInitialAppEvents();
            // A failed deep-link login is reported with no credits collected.
            if (GenericSingleton<GameProperties>.Instance.IsFromDeepLink)
            {
                AppsFlyerWrapper.TrackRichEvent(AppsFlyerWrapper.Events[AppsFlyerWrapper.EventTypes.DeeplinkLogin], new System.Collections.Generic.Dictionary<string, string>
                {
                    {AppsFlyerWrapper.Attributes[AppsFlyerWrapper.AttributeTypes.LoginResult], "not_collected"},
                    {AppsFlyerWrapper.Attributes[AppsFlyerWrapper.AttributeTypes.ResultReason], "Error"},
                    {AppsFlyerWrapper.Attributes[AppsFlyerWrapper.AttributeTypes.Credits], "0"}
                });
            }
            ShowStartingDialogs();
        }

        private static void SendInitialAppEvents()
        {
            // Set install time if not set
            var installDate = GenericSingleton<LocalSettingsManager>.Instance.LocalData.InstallDate;
            // default(DateTime) marks an install date that was never set, so the Install event is
            // sent only once per stored record.
            if (installDate.Equals(new DateTime()))
            {              
                // The getter re-reads PlayerPrefs here, and Save writes that same fresh instance.
                // Nothing may read LocalData between these two lines, or the new date would be
                // lost.
                GenericSingleton<LocalSettingsManager>.Instance.LocalData.InstallDate = Helpers.Helpers.GetCurrentTime();
                GenericSingleton<LocalSettingsManager>.Instance.Save();

                GenericSingleton<AnalyticsManager>.Instance.SendEvent("Install");
            }

            if (_isFirstLogin)
            {
                GenericSingleton<AnalyticsManager>.Instance.SendEvent("ActivatedApp");

                // Adds one session by rebuilding the statistics message through its builder,
                // reassigning it, and then saving.
                UserStatistics.Builder stats = GenericSingleton<UserDataManager>.Instance.UserProto.Statistics.ToBuilder();
                stats.LifeTimeSessionCount += 1;
                GenericSingleton<UserDataManager>.Instance.UserProto.Statistics = stats.Build();
                GenericSingleton<UserDataManager>.Instance.Save();

                _isFirstLogin = false;
            }
        }
    }
}
