/*
 * Lets the player pick one of three bet tiers for a machine. Initialize loads the machine's roller
 * info resource by name, shows each tier's minimum and maximum bet and its level requirement,
 * loads the tier images and unlocks the High and Best tiers the user's level reaches. A tier press
 * logs an analytics event and starts a coroutine on CoroutineHelper, then dismisses the dialog
 * right away, so the coroutine does not run on this dialog. That coroutine waits for the machine's
 * assets, requests machine info from the server and hands the result to MachinesManager.
 */
using Assets.Scripts.Common.Dialogs;
using UnityEngine;
using Fabric.Answers;
using UnityEngine.UI;
using Assets.Scripts;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using Assets.Scripts.Network;
using Assets.Scripts.JsonDataObjects;
using System;
using System.Collections;
using Assets.Scripts.MessengerPayloads;
using UniLinq;
using Assets.Scripts.Helpers;
using Assets.Dialogs.PurchaseDialog.Scripts;

public class ChooseRollerDialog : BaseDialog
{

    #region Private fields
    /// <summary>
    /// These arrays are skipped by Unity serialization and are never assigned in this class;
    /// whatever they hold when a tier is pressed becomes the machine's CreditMultipliersList.
    /// </summary>
    [NonSerialized]
    public int[] BegginerBetSteps;
    [NonSerialized]
    public int[] HighBetSteps;
    [NonSerialized]
    public int[] BestBetSteps;

    [Header("Bet Steps")]
    public Text Tier1MinText;
    public Text Tier1MaxText;
    [Space]
    public Text Tier2MinText;
    public Text Tier2MaxText;
    [Space]
    public Text Tier3MinText;
    public Text Tier3MaxText;

    [Space]
    [Header("Other stuff")]
    public GameObject contentHolder;
    public Image ImageBeginners;
    public Image ImageHigh;
    public Image ImageBest;
    public GameObject HighLevelReqBar;
    public GameObject HighLock;
    public GameObject BestLevelReqBar;
    public GameObject BestLock;
    public Button HighButton;
    public Button BestButton;
    private Text HighLevelReqText;
    private Text BestLevelReqText;

    private ChooseRollerOpenPayload payload;
    #endregion


    /// <summary>
    /// Values 1 to 3 match the Tier field of the roller info's BetSteps and the last part of the
    /// analytics content id.
    /// </summary>
    private enum MachineTiers
    {
        Beginner=1,
        High,
        Best
    }


    /// <summary>
    /// Requires HighLevelReqBar and BestLevelReqBar to be assigned, each with a child named
    /// "LevelReqText".
    /// </summary>
    public void Awake()
    {
        HighLevelReqText = HighLevelReqBar.transform.Find("LevelReqText").GetComponent<Text>();
        BestLevelReqText = BestLevelReqBar.transform.Find("LevelReqText").GetComponent<Text>();
    }


    #region Overrides
    public override void Initialize(BaseOpenDialogPayload payload)
    {
        initialize(payload);
    }
    #endregion

    /// <summary>
    /// The base Initialize runs here, first; the cast requires a ChooseRollerOpenPayload.
    /// </summary>
    void initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);
        this.payload = (ChooseRollerOpenPayload)payload;

        // For a machine named "Foo", this loads Resources/RollerInfos/Foo_RollerInfo.
        string url = string.Format("RollerInfos/{0}_RollerInfo", this.payload.MachineName); 
        MachineRollerInfo rollerInfo = Resources.Load<MachineRollerInfo>(url);

        // The first step is shown as the minimum and the last as the maximum. Each tier from 1 to
        // 3 must exist with at least one step: FirstOrDefault returns null for a missing tier, so
        // .Steps throws NullReferenceException, and First or Last throws InvalidOperationException
        // on an empty list.
        Tier1MinText.text = StringFormatHelper.FormatComma(  rollerInfo.BetSteps.FirstOrDefault(bs => bs.Tier == (int)MachineTiers.Beginner).Steps.First());
        Tier1MaxText.text = StringFormatHelper.FormatComma( rollerInfo.BetSteps.FirstOrDefault(bs => bs.Tier == (int)MachineTiers.Beginner).Steps.Last());
        Tier2MinText.text = StringFormatHelper.FormatComma(rollerInfo.BetSteps.FirstOrDefault(bs => bs.Tier == (int)MachineTiers.High).Steps.First());
        Tier2MaxText.text = StringFormatHelper.FormatComma( rollerInfo.BetSteps.FirstOrDefault(bs => bs.Tier == (int)MachineTiers.High).Steps.Last());
        Tier3MinText.text = StringFormatHelper.FormatComma(  rollerInfo.BetSteps.FirstOrDefault(bs => bs.Tier == (int)MachineTiers.Best).Steps.First());
        Tier3MaxText.text = StringFormatHelper.FormatComma( rollerInfo.BetSteps.FirstOrDefault(bs => bs.Tier == (int)MachineTiers.Best).Steps.Last());


        HighLevelReqText.text = rollerInfo.LevelForTier2.ToString();
        BestLevelReqText.text = rollerInfo.LevelForTier3.ToString();


        // Child lookups run only for references left empty in the Inspector.
        if (contentHolder == null){
            contentHolder = transform.Find("ContentHolder").gameObject;
        }
        if (ImageBeginners == null){
            ImageBeginners = contentHolder.transform.Find("Beginner").GetComponent<Image>();
        }
        if (ImageHigh == null){
            ImageHigh = contentHolder.transform.Find("High").GetComponent<Image>();
        }
        if (ImageBest == null){
            ImageBest = contentHolder.transform.Find("Best").GetComponent<Image>();
        }

        loadRollerImages();
        ReinitModels();



        // Example: with LevelForTier2 10, LevelForTier3 20 and user level 15, High unlocks and
        // Best stays locked. These checks only unlock; nothing in this class locks a tier again,
        // so the locked state must come from the prefab.
        if (GenericSingleton<UserDataManager>.Instance.User.Level >= rollerInfo.LevelForTier3)
        {
            BestLevelReqBar.SetActive(false);
            BestLock.SetActive(false);
            BestButton.interactable = true;
        }

        if (GenericSingleton<UserDataManager>.Instance.User.Level >= rollerInfo.LevelForTier2)
        {
            HighLevelReqBar.SetActive(false);
            HighLock.SetActive(false);
            HighButton.interactable = true;
        }
    }

    /// <summary>
    /// For a machine named "Foo", the High image comes from LobbyMachines/Foo_Roller_High; a
    /// missing resource makes Resources.Load return null, which leaves that image without a sprite.
    /// </summary>
    private void loadRollerImages()
    {
        contentHolder.SetActive(false);

        string machineImageTierName = string.Format("LobbyMachines/{0}_Roller_Beginners", payload.MachineName);
        ImageBeginners.sprite = Resources.Load<Sprite>(machineImageTierName);

        machineImageTierName = string.Format("LobbyMachines/{0}_Roller_High", payload.MachineName);
        ImageHigh.sprite = Resources.Load<Sprite>(machineImageTierName);

        machineImageTierName = string.Format("LobbyMachines/{0}_Roller_Best", payload.MachineName);
        ImageBest.sprite = Resources.Load<Sprite>(machineImageTierName);

        contentHolder.SetActive(true);
    }

    public void PressedBegginer()
    {
        // The content id ends in the tier number, for example "init-<id>-1" for Beginner.
        Answers.LogContentView("Picked Machine", "User Navigation", string.Format("init-{0}-1", payload.MachineID));
        InitMachine(payload.MachineName, payload.MachineID, BegginerBetSteps, MachineTiers.Beginner);
    }
    public void PressedHigh()
    {
        Answers.LogContentView("Picked Machine", "User Navigation", string.Format("init-{0}-2", payload.MachineID));
        InitMachine(payload.MachineName, payload.MachineID, HighBetSteps, MachineTiers.High);
    }
    public void PressedBest()
    {
        Answers.LogContentView("Picked Machine", "User Navigation", string.Format("init-{0}-3", payload.MachineID));
        InitMachine(payload.MachineName, payload.MachineID, BestBetSteps, MachineTiers.Best);
    }

    /// <summary>
    /// Runs on CoroutineHelper, so it keeps going after the dialog is dismissed.
    /// MissionsManager.MachineChosen is called before the event-item check reads the mission state.
    /// </summary>
    IEnumerator waitForMachineToLoad(string machineName, string machineId, int[] betSteps, MachineTiers machineTier)
    {

        MissionsManager.Instance.MachineChosen(machineId);
        var data = new ParamList
        {
            {"ver", "v3.4.0"},
            {"sessionid", GenericSingleton<UserDataManager>.Instance.SessionId},
            {"id", machineId}
        };
        if (MissionsManager.Instance.IsCurrentEventItemMatchingChosenMachine) { data.Add("eventItemId", MissionsManager.Instance.CurrentEventItemId); }
        // The loader stays up and the lobby stays hidden until the server answers. A failed
        // answer or request restores both.
        GameManager.Instance.LoaderCanvas.SetActive(true);
        GameManager.Instance.LobbyCanvas.SetActive(false);
        // Polls every 0.5 seconds until AssetLoader holds the machine under its lower-cased name;
        // the wait has no limit, and the server request is not sent until the assets are present.
        while (! AssetLoader.Instance.LoadedMachines.ContainsKey(machineName.ToLower()))
        {
            yield return new WaitForSeconds(0.5f);
        }
        ApiHandler.Get<MachineInfoJson>("BestJackpot/SlotServer/GetSlotMachineInfo", data).Then(result =>
         {
             // On success the lobby is shown again but the loader stays on; loading continues in
             // the MachinesManager coroutine. machineId must be a decimal integer string for
             // Int32.Parse.
             if (result.ResultCode == 0)
             {
                 GameManager.Instance.LobbyCanvas.SetActive(true);
                 var dataToInitWith = new InitMachinePayload(result, (int)machineTier);
                 dataToInitWith.MachineData.CreditValue = 1;
                 dataToInitWith.MachineData.CreditMultipliersList = betSteps;
                 dataToInitWith.MachineData.MachineName = machineName;
                 dataToInitWith.MachineData.MachineId = Int32.Parse(machineId);
                 MissionsManager.Instance.UpdateMissions(result.MissionData, result.EventItemState);
                 CoroutineHelper.Instance.StartCoroutine(GenericSingleton<MachinesManager>.Instance.LoadMachinesVisualDataFromJson(result, dataToInitWith));
             }
             else
             {
                 GameManager.Instance.LobbyCanvas.SetActive(true);
                 GameManager.Instance.LoaderCanvas.SetActive(false);
                 LogMessage.Log("MACHINE REQUEST FAILED: " + result.ResultCode + " - " + result.ResultSubCode, LogMessage.LogType.Warning);
                 ErrorManager.DisplayError("Machine Failed", new Exception("Machine Failed"), "OK");
             }
             DismissDialog();
         })
        .Catch(ex =>
        {
            GameManager.Instance.LobbyCanvas.SetActive(true);
            GameManager.Instance.LoaderCanvas.SetActive(false);
            Debug.LogError(string.Format("An exception occured while getting machine info: {0}", ex.Message));
            DismissDialog();
        });
    }

    /// <summary>
    /// Dismisses the dialog immediately after starting the coroutine; the loader and the server
    /// request carry on without it.
    /// </summary>
    void InitMachine(string machineName, string machineId, int[] betSteps, MachineTiers machineTier)
    {
        CoroutineHelper.Instance.StartCoroutine(waitForMachineToLoad(machineName, machineId, betSteps, machineTier));
        DismissDialog();
    }


}
