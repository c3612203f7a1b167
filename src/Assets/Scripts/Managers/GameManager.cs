/*
 * Switches the app between the lobby and a slot machine, driven by messages: a login-finished
 * message opens the lobby and an init-machine message loads a machine. The lobby path removes any
 * loaded SlotManager, restarts lobby sound and jackpot polling, shows the lobby canvases and
 * dialogs, fetches notification dialogs and publishes which machines the user's level unlocks. The
 * machine path instantiates the machine's visuals and machine prefab from its asset bundle under
 * MainCanvas, hands the new SlotManager to the animation listener and initializes it.
 * MainSceneObjectsHolder is active only while a machine is shown, and HardwareInputManager reads
 * it to tell the two states apart.
 */
namespace Assets.Scripts.Managers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Assets.Dialogs.DynamicDialog.Scripts;
    using Assets.Scripts.Analytics;
    using Assets.Scripts.Common.Dialogs;
    using Assets.Scripts.Events;
    using Assets.Scripts.Helpers;
    using Assets.Scripts.Infra;
    using Assets.Scripts.JsonDataObjects;
    using Assets.Scripts.MessengerPayloads;
    using Assets.Scripts.Network;

    using RSG;

    using UnityEngine;
    using UnityEngine.SceneManagement;

    using BRIRENEX.Common.Core;
    using BRIRENEX.Common.Messaging;

    public class GameManager : MonoBehaviour
    {
        public GameObject MainSceneObjectsHolder;

        public GameObject MainCanvas;

        public GameObject LobbyCanvas;

        public GameObject LoaderCanvas;

        public GameObject ManagerCanvas;

        public GameObject JackpotsBar;

        public GameObject TopBarObject;

        public AdminSettingsManager AdminSettings;

        public UnityEventDispatcher Events;

        public EffectsManager Effects;

        public SlotManager Slot;

        public SoundManager Sound;

        public TopBarManager TopBar;

        public BottomBarManager BottomBar;

        public AnimationListener AnimListener;

        private static GameManager _instance;

        public static GameManager Instance
        {
            get
            {
                // The reference is looked up with FindObjectOfType on first use; if no GameManager
                // is loaded it stays null and the lookup runs again on the next access.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<GameManager>();
                }

                return _instance;
            }
        }

        private void Start()
        {
        }

        protected void Awake()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Login completion always opens the lobby with the greeting allowed; the payload's
            // contents are not read.
            Messenger.Default.Subscribe<LoginManager.LoginFinishedPayload>(payload =>
            {
                InitLobby(true);
            });

            Messenger.Default.Subscribe<InitMachinePayload>(InitMachine);
        }

        private void onLoginFinished()
        {

        }

        public void InitLobby(bool isPlayJacksLine)
        {
            StartCoroutine(initLobbyEnumerator(isPlayJacksLine));            
        }

        IEnumerator initLobbyEnumerator(bool isPlayJacksLine)
        {
            //Destroy previous machine if exists
            var machine = FindObjectOfType<SlotManager>();
            if (machine != null)
            {
                // Any machine left from a previous visit is torn down before the lobby is shown,
                // and its sounds are destroyed on the next line.
                Destroy(machine.gameObject);
            }

            Sound.DestroyMachineSounds();

            Sound.PlaySound(SoundManager.SoundType.MainLobbySoundtrack, 1);

            // The greeting plays only when the caller allows it and the user has no daily wheel,
            // because a wheel dialog opens below instead. A non-null but empty DailyWheel gets
            // neither the greeting nor the dialog.
            if (isPlayJacksLine && GenericSingleton<UserDataManager>.Instance.User.DailyWheel == null)
            {
                Sound.PlaySound(SoundManager.SoundType.JackHelloWinners, 1);
            }

            // Calling this again while polling is already running is ignored.
            JackpotManager.Instance.StartPolling();

            LobbyCanvas.SetActive(true);
            ManagerCanvas.SetActive(true);
            TopBarObject.SetActive(true);
            JackpotsBar.SetActive(true);

            

            // The wheel dialog is requested before the notification dialogs that initModel
            // fetches.
            if (GenericSingleton<UserDataManager>.Instance.User.DailyWheel != null && GenericSingleton<UserDataManager>.Instance.User.DailyWheel.Length > 0)
            {
                Fabric.Answers.Answers.LogCustom("Daily Wheel");

                var dailySpinPayload = new DailySpinOpenPayload(DialogPriority.Normal, GenericSingleton<UserDataManager>.Instance.User.DailyWheel);
                DialogManager.Instance.ShowNewDialog(dailySpinPayload);
            }


            // The loader stays visible until initModel has finished, plus a further 0.2 seconds.
            yield return StartCoroutine(initModel());
            
            yield return new WaitForSeconds(0.2f);
            LoaderCanvas.SetActive(false);

            // Deactivating the holder marks the app as being in the lobby, which changes what the
            // Escape key does.
            MainSceneObjectsHolder.SetActive(false);
        }

        private IEnumerator initModel()
        {
            yield return new WaitForEndOfFrame();

            GenericSingleton<UserDataManager>.Instance.User.Init();

            // Init Dynamic dialog
            ParamList data = new ParamList { 
                    { "sessionid", GenericSingleton<UserDataManager>.Instance.SessionId },
                    { "notificationsTriggerIds", 1 }
                };

            // Requests the user's notification dialogs for this session. A ResultCode other than
            // 0, or a null or empty list, shows nothing; a failed request shows a network error.
            ApiHandler
                .Get<DynamicDialogJson>("UserNotifications/GetUserNotificationInfo", data)
                .Then(result =>
                {
                    if (result.ResultCode == 0)
                    {
                        if (result.UserNotifications != null && result.UserNotifications.Length > 0)
                        {
                            // Dialogs are requested in ascending Ordinal order, so ordinals 3, 1,
                            // 2 are shown as 1, 2, 3. Each notification's Type is cast directly to
                            // DialogTypes.
                            var notifications = result.UserNotifications.OrderBy(x => x.Ordinal).ToList();
                            foreach (var notification in notifications)
                            {
                                
                                var payload = new DynamicOpenDialogPayload(DialogPriority.Normal);
                                payload.Type = (DynamicOpenDialogPayload.DialogTypes)notification.Type;
                                payload.BackgroundURL = notification.BackgroundURL;
                                payload.CloseButtonURL = notification.CloseButtonURL;
                                payload.CloseOverButtonUrl = notification.CloseOverButtonUrl;
                                payload.ActionUrl = notification.ActionUrl;

                                DialogManager.Instance.ShowNewDialog(payload);
                            }
                        }
                    }
                })
                .Catch(ex =>
                {
                    ErrorManager.DisplayNetworkError(true, ex, "Can't connect to the server");
                });

            // This runs right after the request is issued rather than inside Then, so the unlock
            // list is published whatever the request's outcome.
            tempGetLobby();
        }



        void tempGetLobby()
        {
            var rollers = Resources.LoadAll<MachineRollerInfo>("RollerInfos");
            // A machine counts as unlocked when its LevelForTier1 is at most the user's level: at
            // level 5, a roller with 3 is included and a roller with 8 is not.
            var machinesList = rollers.Where(i => i.LevelForTier1 <= GenericSingleton<UserDataManager>.Instance.User.Level).Select(s => s.Id).ToList();

            Messenger.Default.Publish(new MachineUnlockPayload(machinesList));
        }

        public void InitMachine(InitMachinePayload payload)
        {
            StartCoroutine(initMachine(payload));
        }

        private IEnumerator initMachine(InitMachinePayload payload)
        {
            // The machine name is lower-cased before the lookup, so "Lucky" and "lucky" resolve to
            // the same loaded bundle.
            var bundleName = AssetLoader.Instance.LoadedMachines[payload.MachineData.MachineName.ToLower()];

            Sound.StopSound(SoundManager.SoundType.MainLobbySoundtrack, 0);

            // The SecondsToLoad value sent is Time.realtimeSinceStartup, the number of seconds
            // since the app started.
            GenericSingleton<AnalyticsManager>.Instance.SendEvent("Loader Complete", 1, true, false, new Dictionary<string, object>() { { "SecondsToLoad", Time.realtimeSinceStartup } });
            LogMessage.Log("GameManager init started", LogMessage.LogType.Info);
            AdminSettings.gameObject.SetActive(Assets.Scripts.Helpers.Helpers.IsAdmin());

            //init visual
            GameObject visual = null;
            // Waits for the "<name>_visuals" prefab to load; the callback stores the instance in
            // visual.
            yield return StartCoroutine(AssetLoader.InstantiateGameObjectAsync(bundleName, string.Format("{0}_visuals", payload.MachineData.MachineName), o => { visual = o; }));
            visual.name = "Visuals";
            visual.transform.SetParent(MainCanvas.transform);
            // As the first sibling under MainCanvas, the visuals draw behind the canvas's other
            // children. Scale and position are reset after reparenting.
            visual.transform.SetAsFirstSibling();
            visual.transform.localScale = new Vector3(1, 1, 1);
            visual.transform.localPosition = Vector3.zero;           

            //init machine
            LogMessage.Log("SlotManager init", LogMessage.LogType.Info);

            // For each payline, builds "maxColumn x maxRow" from its coordinates, so coordinates
            // reaching column 4 and row 2 give "4x2"; the result is only logged.
            var bgList = payload.MachineData.PayLines.Select(l => string.Format("{0}x{1}", l.Coordinates.OrderByDescending(c => c.Column).FirstOrDefault().Column, l.Coordinates.OrderByDescending(c => c.Row).FirstOrDefault().Row));
            Debug.Log(@"!~!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!~~~~~~~~~~~~ " + string.Join(", ", bgList.ToArray()));

            Debug.Log(string.Format("Trying to load machine at path: Machines/{0}", payload.MachineData.MachineName));

            GameObject slotObj = null;
            yield return StartCoroutine(AssetLoader.InstantiateGameObjectAsync(bundleName, string.Format("{0}Machine", payload.MachineData.MachineName), MainCanvas.transform, o => { slotObj = o; }));

            // Sibling index 1 places the machine right after the visuals at index 0, so it draws
            // over them.
            slotObj.GetComponent<RectTransform>().SetSiblingIndex(1);
            slotObj.name = "Slot";
            Slot = slotObj.GetComponent<SlotManager>();

            AnimListener.SlotManager = Slot;

            // The holder is activated and the lobby and loader are hidden before Slot.Init
            // receives the machine data, the visuals and the tier.
            MainSceneObjectsHolder.SetActive(true);
            LoaderCanvas.SetActive(false);
            LobbyCanvas.SetActive(false);
            Slot.Init(payload.MachineData, visual, payload.MachineTier);

            LogMessage.Log("Jackpots init", LogMessage.LogType.Info);

            LogMessage.Log("GameManager init completed", LogMessage.LogType.Info);

            // Once the machine is set up, the user's current balance is cast to long and pushed to
            // the money sync manager.
            GenericSingleton<MoneySyncManager>.Instance.SetBalance((long) GenericSingleton<UserDataManager>.Instance.User.CurrentBalance, true);
        }

        /// <summary>
        /// CheckForVersionUpdate:
        /// Compares the current game version with the required and recommended minimum versions.
        /// </summary>
        /// <returns>A resolved promise.</returns>
        private IPromise CheckForVersionUpdate()
        {
            var minimumRequiredVersion = Helpers.ParseVersionWithFallback(GenericSingleton<GameProperties>.Instance.GameData.MinVersion);

            var recommendedMinimumRequiredVersion = Helpers.ParseVersionWithFallback(GenericSingleton<GameProperties>.Instance.GameData.RecommendedUpdatedMinVersion);

            var currentVersion = Helpers.ParseVersionWithFallback(GenericSingleton<GameProperties>.Instance.Settings.GameVersion);

            if (minimumRequiredVersion > currentVersion)
            {
            }
            
            if (recommendedMinimumRequiredVersion > currentVersion)
            {
            }
            
            else
            {
                return Promise.Resolved();
            }

            // Checks completed
            return Promise.Resolved();
        }
    }
}
