using System;
using System.Collections.Generic;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using static Assets.Scripts.Models.UserModel;
using Assets.Scripts.Network;
using Facebook.Unity;
using Fabric.Answers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Extensions;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Managers
{
    public class LoginManager : MonoBehaviour
    {
        public enum LoginState
        {
            WaitingForNextStep,
            GuestLogin,
            FacebookLogin,
            JackpotData,
            BrandUserInfo,
            ValidateVersion,
            AssetBundles,
            WheelGame,
            End
        };

        public enum UserType
        {
            Facebook,
            Guest
        };

        public enum Platform
        {
            Android = 6,
            iOS = 7
        }

        public enum AssetBundleType
        {
            DEV = 0,
            WWW = 1
        }

        private enum FirstInitState
        {
            NoInit,
            FirstInit,
            ConsecutiveInit,
            DoneInit
        }

        public class LoginStateChangePayload
        {
            public LoginStateChangePayload(LoginState state)
            {
                CurrentState = state;
            }

            public LoginState CurrentState { get; set; }
        }

        public class LoginFinishedPayload
        {
        }

        #region fields

        public ApiHandler.ServerType Environment;
        public AssetBundleType AssetBundlesFrom = AssetBundleType.WWW;
        public bool ChangeUserIDEnabled;

        private string version;
        public static Platform UserPlatform;

        private LoginState _state;
        public LoginState State
        {
            get { return _state; }
            set
            {
                _state = value;

                if (value != LoginState.WaitingForNextStep) _stateFlow[value] = true;

                Singleton<IMessenger, Messenger>.Default.Publish(new LoginStateChangePayload(value), false);
            }
        }

        public string Version
        {
            get { return version; }
        }

        private Dictionary<LoginState, bool> _stateFlow = new Dictionary<LoginState, bool>();
        private UserType _userType;
        private System.Action _facebookCallback;
        const string FirstInitKey = "FirstInit";
        private float initTime = 0;

        #endregion

        #region Instance

        public static LoginManager Instance;

        #endregion

        #region Awake

        private void Awake()
        {
            version = Application.version;
            Instance = this;

            initTime = Time.time;
            if (!PlayerPrefs.HasKey(FirstInitKey))
            {
                Answers.LogCustom("First Init");
                PlayerPrefs.SetInt(FirstInitKey, (int)FirstInitState.FirstInit);
                PlayerPrefs.Save();
            }
            else
            {
                var initState = (FirstInitState)PlayerPrefs.GetInt(FirstInitKey);
                if (initState == FirstInitState.FirstInit)
                {
                    Answers.LogCustom("Partial Init");
                    PlayerPrefs.SetInt(FirstInitKey, (int)FirstInitState.ConsecutiveInit);
                    PlayerPrefs.Save();
                }
            }

            initStateFlow();
            Singleton<IMessenger, Messenger>.Default.Subscribe<LoginStateChangePayload>(handleState, null, false);
            Singleton<IMessenger, Messenger>.Default.Subscribe<SoundManager.SoundManagerInitFinishedPayload>(PlayLoadingBGMusic, null, false);

            Debug.Log(string.Format("LoginManager is awake. Environment: {0}", Environment));

            ApiHandler.Environment = Environment;

            GenericSingleton<UserDataManager>.Instance.Load();

            State = LoginState.WaitingForNextStep;

            UserPlatform = Platform.Android;

            UserPlatform = Platform.Android;

            #if !UNITY_EDITOR
            Debug.Log("Screen Resolution is " + Screen.width + "x" + Screen.height);
            #endif
        }

        #endregion

        #region Helpers

        private void PlayLoadingBGMusic(SoundManager.SoundManagerInitFinishedPayload payload)
        {
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.GameIntroSoundover, 1f);
        }

        private void initStateFlow()
        {
            foreach (var state in (LoginState[]) Enum.GetValues(typeof(LoginState)))
            {
                _stateFlow.Add(state, false);
            }
        }

        private void handleState(LoginStateChangePayload obj)
        {
            if (obj.CurrentState == LoginState.WaitingForNextStep)
            {
                chooseNextStep();
            }
            else
            {
                performStep();
            }
        }

        private void performStep()
        {
            Debug.Log("### LoginState: " + State);

            switch (State)
            {
                case LoginState.GuestLogin:
                    doGuestLogin();
                    break;
                case LoginState.FacebookLogin:
                    DoFacebookLogin();
                    break;
                case LoginState.JackpotData:
                    collectJackpotData();
                    break;
                case LoginState.BrandUserInfo:
                    collectBrandUserInfor();
                    break;
                case LoginState.AssetBundles:
                    loadAssetBundles();
                    break;
                case LoginState.ValidateVersion:
                    validateVersion();
                    break;
                case LoginState.End:
                    GameManager.Instance.Sound.StopSound(SoundManager.SoundType.GameIntroSoundover, 0f);
                    Singleton<IMessenger, Messenger>.Default.Publish(new LoginFinishedPayload(), false);
                    break;
            }
        }

        private void chooseNextStep()
        {
            if (!_stateFlow[LoginState.FacebookLogin])
            {
                State = LoginState.FacebookLogin;
            }
            else if (_stateFlow[LoginState.FacebookLogin] &&
                     !_stateFlow[LoginState.GuestLogin] &&
                     _userType == UserType.Guest)
            {
                State = LoginState.GuestLogin;
            }
            else if (!_stateFlow[LoginState.BrandUserInfo])
            {
                State = LoginState.BrandUserInfo;
            }
            else if (!_stateFlow[LoginState.JackpotData])
            {
                State = LoginState.JackpotData;
            }
            else if (!_stateFlow[LoginState.AssetBundles])
            {
                State = LoginState.AssetBundles;
            }
            else if (!_stateFlow[LoginState.ValidateVersion])
            {
                State = LoginState.ValidateVersion;
            }
            else
            {
                State = LoginState.End;
            }
        }

        private bool isNeedToUpdate(string version)
        {
            Version minVersion = version.ParseVersionWithFallback();
            Version currentVersion = Application.version.ParseVersionWithFallback();
            Debug.Log(String.Format("Current version: {0}; Minimum Version: {1}", currentVersion, minVersion));

            if (currentVersion < minVersion) return true;
            return false;
        }

        private void loadAssetBundles()
        {
            Singleton<IMessenger, Messenger>.Default.
                Subscribe ((AssetBunblesFinishedLoadingPayload p)=>{
                    if(p.AfterWaiting)
                    {
                        FirstInitState f = (FirstInitState)PlayerPrefs.GetInt(FirstInitKey);
                        if (f == FirstInitState.FirstInit)
                        {
                            var parentfabricPayload = new Dictionary<string, object>();
                            parentfabricPayload.Add("initTime", Time.time - initTime);
                            Answers.LogCustom("Finished Full Init", parentfabricPayload);
                            PlayerPrefs.SetInt(FirstInitKey, (int)FirstInitState.DoneInit);
                            PlayerPrefs.Save();
                        }
                        else if (f == FirstInitState.ConsecutiveInit)
                        {
                            Answers.LogCustom("Finished Partial Init");
                            PlayerPrefs.SetInt(FirstInitKey, (int)FirstInitState.DoneInit);
                            PlayerPrefs.Save();
                        }
                        State = LoginState.WaitingForNextStep;
                    }

                }, null, false);                

            if (!AssetLoader.Instance.IsInitiated)
            {
                StartCoroutine(AssetLoader.Instance.Init());
            }
        }

        private void validateVersion()
        {
            if (isNeedToUpdate(GenericSingleton<UserDataManager>.Instance.MinVersion))
            {
                ErrorManager.DisplayWarning(
                    "To continue playing you need to update the game.",
                    null,
                    "UPDATE",
                    string.Empty,
                    () =>
                    {
                        var appId = Application.identifier;
                        Application.OpenURL(string.Format("market://details?id={0}", appId));
                    });
            }

            State = LoginState.WaitingForNextStep;
        }

        private void collectBrandUserInfor()
        {
            var param = new ParamList
                           {
                               {"sessionid", GenericSingleton<UserDataManager>.Instance.SessionId},
                               {"triggeredFrom", (int) GetBrandUserInfoTriggers.LoginFlow}
                               
                           };

            ApiHandler.Get<BrandUserInfoJson>("BestJackpot/Account/GetBrandUserInfo", param)
                .Then((result) =>
                {
                    if (result.ResultCode != 0)
                    {
                        ErrorManager.DisplayNetworkError(true, new Exception(string.Format("Error while doing guest login. Result code: {0}", result.ResultCode)), "Can't connect to the server");
                        return;
                    }

                    GenericSingleton<MoneySyncManager>.Instance.SetBalance((long) result.CurrentBalance, false);
                    GenericSingleton<UserDataManager>.Instance.CurrentLevelMinExp = result.CurrentLevelXpRequirement;
                    GenericSingleton<UserDataManager>.Instance.User.DailyBonus =
                            DailyBonusDataModel.FromJson(result.DailyBonusData);
                    GenericSingleton<UserDataManager>.Instance.User.Level = int.Parse(result.CurrentLevelName);
                    GenericSingleton<UserDataManager>.Instance.NextLevelMinExp = result.NextXP;

                    GenericSingleton<UserDataManager>.Instance.SecondsRemainingToCollectTimerBonus = result.SecondsRemainingToCollectTimerBonus;
                    GenericSingleton<UserDataManager>.Instance.TimerBonusCollectedCount = result.TimerBonusCollected;

                    GenericSingleton<UserDataManager>.Instance.User.DailyWheel = result.DailyWheel;

                    GenericSingleton<ExperienceSyncManager>.Instance.SetCurrentExperience(result.CurrentXP);

                    State = LoginState.WaitingForNextStep;
                })
                .Catch((ex) =>
                {
                    ErrorManager.DisplayNetworkError(true, ex, "Can't connect to the server");
                });
        }

        private void collectJackpotData()
        {
            JackpotManager.UpdateJackpotsData(() => {
                State = LoginState.WaitingForNextStep;
            });
        }

        private void doGuestLogin()
        {
            var externalNetworkToken = string.Empty;

            Debug.Log("Doing guest account login");

            if (PlayerPrefs.HasKey("deviceToken"))
            {
                externalNetworkToken = PlayerPrefs.GetString("deviceToken");
            }

            const int platform = (int) Platform.Android;

            string deviceId = SystemInfo.deviceUniqueIdentifier;

            if (ChangeUserIDEnabled)
                deviceId += DateTime.Now.Ticks.ToString();   

            var param = new ParamList
                           {
                               { "brandid", ApiHandler.Brand},
                               { "loginPlatform", platform},
                               { "deviceid", deviceId},
                               { "devicename", string.Empty},
                               { "deviceOSVersion", (int) Platform.Android},
                               { "deviceToken", externalNetworkToken }
                               
                           };

            Debug.Log(string.Format("SystemInfo.deviceUniqueIdentifier: {0}", SystemInfo.deviceUniqueIdentifier));
            Debug.Log(string.Format("SystemInfo.deviceName: {0}", SystemInfo.deviceName));

            // send the request to the API
            ApiHandler.Get<LoginGuestJson>("BestJackpot/login/DoGuestAccountLogin", param)
                .Then((result) =>
                    {
                        if (result.ResultCode != 0)
                        {
                            ErrorManager.DisplayNetworkError(true, new Exception(string.Format("Error while doing guest login. Result code: {0}", result.ResultCode)), "Can't connect to the server");
                            return;
                        }

                        Answers.LogContentView("Guest login to app", "Login", "login-guest");
                        Debug.Log(string.Format("Response sessionId: {0}", result.SessionId));

                        GenericSingleton<UserDataManager>.Instance.SessionId = result.SessionId;
                        GenericSingleton<UserDataManager>.Instance.IsGuest = true;
                        GenericSingleton<UserDataManager>.Instance.MinVersion = result.MinVersion;
                        GenericSingleton<UserDataManager>.Instance.ExternalNetworkToken = result.ExternalNetworkToken;
                        GenericSingleton<UserDataManager>.Instance.WheelDatas = null;
                        GenericSingleton<UserDataManager>.Instance.User.IsNewUser = result.IsNewUser;

                        PlayerPrefs.SetString("deviceToken", result.ExternalNetworkToken);

                        State = LoginState.WaitingForNextStep;

                    })
                .Catch((ex) =>
                    {
                        ErrorManager.DisplayNetworkError(true, ex, "Can't connect to the server");
                    });

        }

        private void finishFacebookLogin(string sessionId, string externalNetworkToken)
        {
            Answers.LogContentView("Facebook login to app", "Login", "login-facebook");
            Debug.Log(string.Format("Response sessionId: {0}", sessionId));

            GenericSingleton<UserDataManager>.Instance.SessionId = sessionId;

            PlayerPrefs.SetString("deviceToken", externalNetworkToken);

            fireFacebookCallback();

            State = LoginState.WaitingForNextStep;
        }

        private void mergeFacebookAccount(ParamList data)
        {
            ApiHandler.Post<MergeGuestAndFacebookJson>("BestJackpot/login/MergeGuestAndFacebookAccounts", data)
                .Then((r) =>
                    {
                        if (!r.MergeDenied)
                        {
                            // merge accepted
                            socialLogin(data);
                        }
                        else
                        {
                            // merge denied, login with existing fb account
                            socialLogin(data);
                        }
                    })
                .Catch((err) =>
                    {
                        fireFacebookCallback();
                        ErrorManager.DisplayWarning("Unknown error occured while merging Facebook account", null, "OK");
                    });
        }

        private void socialLogin(ParamList data)
        {
            // send the request to the API
            ApiHandler.Get<LoginGuestJson>("BestJackpot/login/DoSocialNetworkLogin/", data)
                .Then(result =>
                    {
                        if (result.ResultCode == 1)
                        {
                            failFacebookLogin();
                            ErrorManager.DisplayWarning("Unknown error occured while connecting to Facebook", null, "OK");
                            return;
                        }

                        if (result.ResultCode == 0)
                        {
                            finishFacebookLogin(result.SessionId, result.ExternalNetworkToken);
                        }
                        else
                        {
                            failFacebookLogin();
                            ErrorManager.DisplayWarning("Unknown error occured while connecting to Facebook", null, "OK");
                            return;
                        }
                    })
                .Catch(ex =>
                    {
                        failFacebookLogin();
                        ErrorManager.DisplayWarning("Could not connect to Facebook", new Exception(string.Format("Facebook login failed: {0}", ex.Message)), "OK");
                    });
        }

        private void fireFacebookCallback()
        {
            if (_facebookCallback != null)
            {
                _facebookCallback();
                _facebookCallback = null;
            }
        }

        // A sign-in that fails in the login flow plays on as a guest.
        private void failFacebookLogin()
        {
            fireFacebookCallback();
            if (State == LoginState.FacebookLogin)
            {
                _userType = UserType.Guest;
                State = LoginState.WaitingForNextStep;
            }
        }
        #endregion

        #region Facebook helpers

        private void facebookTokenCallback(AccessToken token)
        {
            var externalNetworkToken = string.Empty;

            PlayerPrefs.SetString("socialNetworkUserId", token.UserId);

            if (PlayerPrefs.HasKey("deviceToken"))
            {
                externalNetworkToken = PlayerPrefs.GetString("deviceToken");
            }
            else if (!GenericSingleton<UserDataManager>.Instance.ExternalNetworkToken.IsNullOrEmpty())
            {
                externalNetworkToken = GenericSingleton<UserDataManager>.Instance.ExternalNetworkToken;
            }

            const int platform = (int) Platform.Android;

            var param = new ParamList
                           {
                               { "brandid", ApiHandler.Brand},
                               { "loginPlatform", platform},
                               { "deviceid", SystemInfo.deviceUniqueIdentifier},
                               { "devicename", string.Empty},
                               { "deviceOSVersion", (int) Platform.Android},
                               { "deviceToken", externalNetworkToken },
                               { "socialNetworkUserId", token.UserId },
                               { "accessToken", token.TokenString }
                               
                           };

            LogMessage.Log("request data: " + param, LogMessage.LogType.Info);

            socialLogin(param);
        }

        private void facebookLoginCallback(ILoginResult loginResult)
        {
            LogMessage.Log("FacebookLogin request", LogMessage.LogType.Info);

            if (loginResult == null)
            {
                ErrorManager.DisplayWarning("Could not connect to Facebook", new Exception("Facebook Login: 'loginResult' is null"), "OK");
                return;
            }

            if (!loginResult.Error.IsNullOrEmpty() || loginResult.Cancelled)
            {
                ErrorManager.DisplayWarning("Could not connect to Facebook", new Exception(string.Format("Facebook login failed: {0}", loginResult.Error)), "OK");
                failFacebookLogin();
                return;
            }

            facebookTokenCallback(loginResult.AccessToken);
        }

        public void DoFacebookLogin(bool isFromLoginFlow = true, System.Action callback = null)
        {
            _facebookCallback = callback;
            bool isGuest = !PlayerPrefs.HasKey("socialNetworkUserId");

            if (isFromLoginFlow && isGuest)
            {
                _userType = UserType.Guest;
                State = LoginState.WaitingForNextStep;
            }
            else
            {
                GenericSingleton<FacebookHelper>.Instance.Login(facebookLoginCallback, facebookTokenCallback, true);
            }
        }
        #endregion

    }
}
