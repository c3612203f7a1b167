/*
 * Runs the jackpot wheel game across up to three wheels, tracking the active wheel in
 * currentWheelNum. Initialize takes the wheel data and callback; Start initializes each wheel with
 * its data and subscribes to spin-finished messages. The spin button spins wheel 0, and each
 * finished spin either lands a Ticket, which advances the round and fires an animator trigger, or
 * a win. OnTransitionAnimEndSpin spins the wheel at the current index. A win unsubscribes, shows
 * the win dialog and adds the money to the balance.
 */
using Assets.Dialogs.JackpotGameWinDialog.Scripts;
using Assets.Dialogs.PurchaseDialog.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

public class JackpotGameDialog : BaseDialog
{
    public WheelBehavior[] wheels;
    public Color[] WheelColors;
    public Image WheelBG1;
    public Image WheelBG2;
    public Text HostesText;
    public Button SpinButton;

    private WheelData[] wheelsData;
    int currentWheelNum;
    System.Action Callback;
    Animator WheelAnimator;

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        Debug.Log("$$$$$$$ jackpot init");
        base.Initialize(payload);
        wheelsData = (payload as JackpotGameOpenPayload).Wheeldatas;
        Callback = (payload as JackpotGameOpenPayload).Callback;
    }

    void Start ()
    {
        currentWheelNum = 0;
        WheelAnimator = GetComponent<Animator>();

        // wheelsData must not be longer than wheels, or indexing past the wheel array throws.
        for (int i = 0; i < wheelsData.Length; i++)
        {
            wheels[i].Init(wheelsData[i]);
        }
        Singleton<IMessenger, Messenger>.Default.Subscribe<WheelSpinFinishedPayload>(OnSpinFinished, null, false);
    }
	
    public void PressedSpin()
    {
        // Wheel numbers are passed 1-based, so the first wheel is 1.
        StartCoroutine(wheels[0].SpinCW(wheelsData[0].SelectedIndex, currentWheelNum + 1));
        SpinButton.enabled = false;
        SpinButton.image.overrideSprite = SpinButton.spriteState.disabledSprite;
    }

    public void SwapSibling()
    {
        if(currentWheelNum == 1)
        {
            // Moving the wheel's parent to sibling index 3 changes its draw order among the
            // parent's children.
            wheels[1].transform.parent.SetSiblingIndex(3);
        }
        else if (currentWheelNum == 2)
        {
            wheels[2].transform.parent.SetSiblingIndex(3);
        }
    }
    public void TriggerNextSpin()
    {
        // 0 becomes 1 for "Round 2", 1 becomes 2 for "Round 3"; a later ticket raises the counter
        // with no UI change.
        currentWheelNum++;
        if (currentWheelNum == 1)
        {
            HostesText.text = "Round 2";
            WheelAnimator.SetTrigger("FirstTicket");
            SpinButton.gameObject.SetActive(false);
        }
        else if (currentWheelNum == 2)
        {
            HostesText.text = "Round 3";
            WheelAnimator.SetTrigger("SecondTicket");
            SpinButton.gameObject.SetActive(false);
        }
    }

    public void PlayTicketWonSound()
    {
        GameManager.Instance.Sound.PlaySound(Assets.Scripts.Managers.SoundManager.SoundType.JackpotWheelTicketWon);
    }

    public void PlayNExtWheelSound()
    {
        GameManager.Instance.Sound.PlaySound(Assets.Scripts.Managers.SoundManager.SoundType.JackpotWheelNextWheel);
    }

    public void OnTransitionAnimEndSpin()
    {
        StartCoroutine(wheels[currentWheelNum].SpinCW(wheelsData[currentWheelNum].SelectedIndex, currentWheelNum + 1));
    }
    void OnSpinFinished(WheelSpinFinishedPayload payload)
    {
        Debug.Log("OnSpinFinished event: " + payload.wheelNum);
        if(payload.winType == JackpotGameWinOpenPayload.JackpotWinType.Ticket)
        {
            TriggerNextSpin();
        }
        else
        {
            // When the win dialog completes, the game's callback runs and this dialog is
            // destroyed; an exception there is only logged.
            JackpotGameWinOpenPayload jackpotGameWinOpenPayload = new JackpotGameWinOpenPayload(DialogPriority.High, payload.winType, () =>
            {
                try
                {
                    if (Callback != null)
                        Callback();
                    DestroyDialog();
                }
                catch (System.Exception e)
                {
                    Debug.Log("OnSpinFinished -- CATCH ERROR:  " + e.Message);
                }
            }, payload.moneyWon);
            // Unsubscribing here stops later spin messages from reaching a dialog that is ending.
            Singleton<IMessenger, Messenger>.Default.Unsubscribe<WheelSpinFinishedPayload>(OnSpinFinished);
            DialogManager.Instance.ShowNewDialog(jackpotGameWinOpenPayload,false);
            DialogManager.Instance.CallNextDialog(true);
            // The balance is credited now, before the win dialog is closed.
            GenericSingleton<MoneySyncManager>.Instance.AddBalance(payload.moneyWon);
        }

        
        
    }
}
