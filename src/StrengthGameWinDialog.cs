/*
 * Shows the result screen after the strength game. It counts up the win amount, shows the level
 * from the level-up payload and, when a machine unlocks at that level, that machine's picture
 * under a tier header. Awake turns the coin shower on and OnCloseClicked turns it off. Initialize
 * hands its work to a coroutine so the counter and win sounds can be spaced in time. The callback
 * from the open payload runs when the close button is clicked, just before this dialog dismisses
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dialogs.LevelupDialog.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

public class StrengthGameWinDialog : BaseDialog {

    /// <summary>
    /// winAmount is the value the label counts to, and callback runs on close. LevelupPayload
    /// supplies the level for the label and the machine lookup, and may be null.
    /// </summary>
    public class StrengthGameWinOpenPayload : BaseOpenDialogPayload {
        public float winAmount;
        public Action callback;
        public LevelupOpenDialogPayload LevelupPayload;

        public StrengthGameWinOpenPayload(float winAmount, Action callback, LevelupOpenDialogPayload levelupPayload):base("StrengthGameWinDialog", DialogPriority.Normal, false, true, true, false, string.Empty, string.Empty) {
            this.callback = callback;
            this.winAmount = winAmount;
            LevelupPayload = levelupPayload;
        }
    }

    public Text WinText;
    public Text LevelText;
    public Image MachineImage;

    public Action ButtonActionCallback;

    public Image HeaderImage;
    public Text HeaderText;

    [Space]
    [Header("Headers")]
    public Sprite Tier1HeadSprite;
    public Sprite Tier2HeadSprite;
    public Sprite Tier3HeadSprite;
    
    /// <summary>
    /// Taken in Awake from the same object as WinText.
    /// </summary>
    private TextAnimatorComp WinTextAnim;
    
    private StrengthGameWinOpenPayload _payload;
    
    private Animator _anim;
    
    /// <summary>
    /// Caches the components that InitializeEnumerator and setMachineImage use, and turns the coin
    /// shower on with 0f.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        WinTextAnim = WinText.GetComponent<TextAnimatorComp>();
        _anim = GetComponent<Animator>();
        Singleton<IMessenger, Messenger>.Default.Publish(new CoinShower.CoinShowerPayload(true, 0f));
    }

    /// <summary>
    /// Initialize returns once the coroutine starts. base.Initialize still runs within this call,
    /// because it comes before the coroutine's first yield.
    /// </summary>
    public override void Initialize(BaseOpenDialogPayload payload) {
        StartCoroutine(InitializeEnumerator(payload));
    }

    public IEnumerator InitializeEnumerator(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);

        _payload = payload as StrengthGameWinOpenPayload;

        ButtonActionCallback = _payload.callback;

        WinText.GetComponent<Text>().text = "0";
        WinTextAnim.AnimateTo(_payload.winAmount, 3f);
        // With no level-up payload, the label receives null.
        LevelText.text = _payload.LevelupPayload?.Level.ToString();

        setMachineImage();

        // The counter loop plays for two seconds alongside the count-up, then a 0.3-second gap
        // comes before the win sound.
        GameManager.Instance.Sound.PlaySound(Assets.Scripts.Managers.SoundManager.SoundType.CounterLoop);
        yield return new WaitForSeconds(2f);
        GameManager.Instance.Sound.StopSound(Assets.Scripts.Managers.SoundManager.SoundType.CounterLoop);
        yield return new WaitForSeconds(0.3f);
        GameManager.Instance.Sound.PlaySound(Assets.Scripts.Managers.SoundManager.SoundType.LevelWinningGeneral);
    }

    /// <summary>
    /// Checks tiers 1, 2 and 3 in that order and uses the first roller info whose tier level
    /// matches. At level 10, a machine with LevelForTier1 10 wins over one with LevelForTier2 10,
    /// showing its _Roller_Beginners sprite under "New Rollers".
    /// </summary>
    void setMachineImage() {
        // Loads every MachineRollerInfo under Resources/RollerInfos on each call.
        var rollerInfos = Resources.LoadAll<MachineRollerInfo>("RollerInfos");
        
        Sprite machineImageToShow = null;

        var machineRollerInfo =
            rollerInfos.FirstOrDefault(i =>
                i.LevelForTier1 == _payload.LevelupPayload?.Level);
        if (machineRollerInfo != null) {
            machineImageToShow =
                Resources.Load<Sprite>($"LobbyMachines/{machineRollerInfo.Name}_Roller_Beginners");
            HeaderImage.sprite = Tier1HeadSprite;
            HeaderText.text = "New Rollers";
        } else {
            machineRollerInfo =
                rollerInfos.FirstOrDefault(i =>
                    i.LevelForTier2 == _payload.LevelupPayload?.Level);
            if (machineRollerInfo != null) {
                machineImageToShow =
                    Resources.Load<Sprite>($"LobbyMachines/{machineRollerInfo.Name}_Roller_High");
                HeaderImage.sprite = Tier2HeadSprite;
                HeaderText.text = "High Rollers";
            } else {
                machineRollerInfo =
                    rollerInfos.FirstOrDefault(i =>
                        i.LevelForTier3 == _payload.LevelupPayload?.Level);
                if (machineRollerInfo != null) {
                    machineImageToShow =
                        Resources.Load<Sprite>($"LobbyMachines/{machineRollerInfo.Name}_Roller_Best");
                    HeaderImage.sprite = Tier3HeadSprite;
                    HeaderText.text = "Best Rollers";
                } else {
                    Debug.Log("Can't find a machine that unlocks at this level");
                }

            }
        }

        // The image is hidden when no tier matches and also when the sprite path loads nothing,
        // though in the second case the header has already changed. The unlock sound and the
        // InitTrigger animation play only when a sprite was found.
        if (machineImageToShow == null)
        {
            MachineImage.gameObject.SetActive(false);
        }
        else
        {
            GameManager.Instance.Sound.PlaySound(Assets.Scripts.Managers.SoundManager.SoundType.LevelMachineUnlocked);
            MachineImage.sprite = machineImageToShow;
            _anim.SetTrigger("InitTrigger");
        }
    }

    /// <summary>
    /// Stops the counter loop in case the user closes before the coroutine does. The callback given
    /// by StrengthGameDialog destroys that dialog and may run the level-up action before this
    /// dialog dismisses.
    /// </summary>
    public void OnCloseClicked() {
        GameManager.Instance.Sound.StopSound(Assets.Scripts.Managers.SoundManager.SoundType.CounterLoop);
        ButtonActionCallback();
        DismissDialog();
        Singleton<IMessenger, Messenger>.Default.Publish(new CoinShower.CoinShowerPayload(false, 7f));
    }
}
