/*
 * Runs the daily wheel, where each spin either adds coins to a running total or wins two more
 * tickets. Spins move on through the payload's wheel array while tickets remain or the last result
 * was a ticket. PressedSpin starts the first spin. OnSpinFinished records each result and sets the
 * CloseBelt trigger, and the belt-end methods then choose between TriggerNextSpin and finishing.
 * Finishing opens the jackpot win dialog and credits the total to the balance.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using UnityEngine;
using System;
using UnityEngine.UI;
using Assets.Scripts.Infra;

using BRIRENEX.Common.Core;

using Assets.Scripts.Common.Tools;

using Assets.Dialogs.JackpotGameWinDialog.Scripts;

using BRIRENEX.Common.Messaging;

using Assets.Scripts.Models;

public class DailySpinDialog : BaseDialog
{

    private const string SINGLE_NUMBER_OF_TICKETS_TEXT = "{0} Ticket";
    private const string MULTIPLE_NUMBER_OF_TICKETS_TEXT = "{0} Tickets";

    public WheelBehavior wheel;
    public Text HostesText;
    public Button SpinButton;
    public Image Ticket;
    public Text NumberOfTicketsText;
    public Text TotalWinText;

    private DailySpinOpenPayload payload;
    private TextAnimatorComp totalWinTextAnimator;
    private WheelData[] wheelsData;

    private int currentWheelNum;
    private int currentNumberOfTickets;
    private long totalWin;

    private System.Action Callback;

    private Animator WheelAnimator;

    private WheelSpinFinishedPayload currentSpinFinishedPayload;

    /// <summary>
    /// Setting the count also updates the label. A value of 1 shows "1 Ticket"; any other value,
    /// such as 0 or 3, uses the plural form.
    /// </summary>
    public int CurrentNumberOfTickets
    {
        get { return currentNumberOfTickets; }
        private set
        {
            currentNumberOfTickets = value;
            if (currentNumberOfTickets == 1)
            {
                NumberOfTicketsText.text = string.Format(SINGLE_NUMBER_OF_TICKETS_TEXT, currentNumberOfTickets);
            }
            else
            {
                NumberOfTicketsText.text = string.Format(MULTIPLE_NUMBER_OF_TICKETS_TEXT, currentNumberOfTickets);
            }
        }
    }

    /// <summary>
    /// Setting the total animates the on-screen counter toward the new value. This relies on
    /// totalWinTextAnimator, which Initialize fetches first.
    /// </summary>
    public long TotalWin
    {
        get { return totalWin; }
        private set
        {
            totalWin = value;
            totalWinTextAnimator.AnimateTo(totalWin, 1);
        }
    }

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);
        totalWinTextAnimator = TotalWinText.GetComponent<TextAnimatorComp>();
        this.payload = payload as DailySpinOpenPayload;
        wheelsData = this.payload.Wheeldatas;
        Callback = this.payload.Callback;
        CurrentNumberOfTickets = 1;
    }

    private void Start()
    {
        GameManager.Instance.Sound.StopSound(SoundManager.SoundType.MainLobbySoundtrack);
        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DailyBonusBack);
        currentWheelNum = 0;
        WheelAnimator = GetComponent<Animator>();
        // wheelsData must hold an entry for every spin, because each later spin moves one index
        // further.
        wheel.Init(wheelsData[currentWheelNum]);
        Singleton<IMessenger, Messenger>.Default.Subscribe<WheelSpinFinishedPayload>(OnSpinFinished);
    }

    private void OnDestroy()
    {
        GenericSingleton<UserDataManager>.Instance.User.DailyWheel = null;
    }

    /// <summary>
    /// Disabling the button and showing its disabled sprite stops the first spin from being started
    /// twice. All later spins start from TriggerNextSpin.
    /// </summary>
    public void PressedSpin()
    {
        StartCoroutine(wheel.SpinCW(wheelsData[currentWheelNum].SelectedIndex, currentWheelNum + 1));
        SpinButton.enabled = false;
        SpinButton.image.overrideSprite = SpinButton.spriteState.disabledSprite;
        CurrentNumberOfTickets--;
    }

    /// <summary>
    /// Spends a ticket, loads the next wheel's data and spins that wheel to its preset index.
    /// </summary>
    public void TriggerNextSpin()
    {
        CurrentNumberOfTickets--;
        currentWheelNum++;
        wheel.Init(wheelsData[currentWheelNum]);
        StartCoroutine(wheel.SpinCW(wheelsData[currentWheelNum].SelectedIndex, currentWheelNum + 1));
    }

    public void PlayTicketWonSound()
    {
        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.JackpotWheelTicketWon);
    }

    public void PlayNExtWheelSound()
    {
        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.JackpotWheelNextWheel);
    }

    public void OnTransitionAnimEndSpin()
    {
        Ticket.enabled = false;
    }

    /// <summary>
    /// With tickets left, this sets the OpenBelt trigger and waits. With none left, it goes
    /// straight to OnOpenBeltTransitionAnimEnd to finish.
    /// </summary>
    public void OnCloseBeltTransitionAnimEnd()
    {
        Ticket.enabled = true;
        if (currentNumberOfTickets > 0)
        {
            WheelAnimator.SetTrigger("OpenBelt");
        }
        else
        {
            OnOpenBeltTransitionAnimEnd();
        }
    }

    /// <summary>
    /// Trace: the run starts with 1 ticket, and PressedSpin leaves 0. Wheel 0 wins a ticket, giving
    /// 2, so wheel 1 spins and 1 is left. Coins on wheel 1 still leave 1, so wheel 2 spins and 0
    /// are left. Coins on wheel 2 end the run.
    /// </summary>
    public void OnOpenBeltTransitionAnimEnd()
    {	
		if ( currentSpinFinishedPayload.winType == JackpotGameWinOpenPayload.JackpotWinType.Ticket)
		{
			TriggerNextSpin();
		}
       else if (currentNumberOfTickets > 0)
        {
            TriggerNextSpin();
        }
        else
        {
            GameManager.Instance.Sound.StopSound(SoundManager.SoundType.DailyBonusBack);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DailyBonusWin);
            // Errors in the close action are caught and logged. That action restores the lobby
            // music, runs the caller's callback and destroys this dialog.
            JackpotGameWinOpenPayload p = new JackpotGameWinOpenPayload(DialogPriority.High, currentSpinFinishedPayload.winType, () =>
            {
	            try
	            {
		            GameManager.Instance.Sound.StopSound(SoundManager.SoundType.DailyBonusBack);
		            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.MainLobbySoundtrack);
		            if (Callback != null)
		            {
			            Callback();
		            }
		            DestroyDialog();
	            }
	            catch (Exception e)
	            {
		            Debug.Log("OnSpinFinished -- CATCH ERROR:  " + e.Message);
	            }
            }, totalWin);
            Singleton<IMessenger, Messenger>.Default.Unsubscribe<WheelSpinFinishedPayload>(OnSpinFinished);
            DialogManager.Instance.ShowNewDialog(p);
            DialogManager.Instance.CallNextDialog(true);

			// The balance is credited when the win dialog opens, not when it closes.
			GenericSingleton<MoneySyncManager>.Instance.AddBalance(totalWin);

        }
    }

    /// <summary>
    /// A ticket win adds two tickets. Any other result adds moneyWon to TotalWin.
    /// </summary>
    private void OnSpinFinished(WheelSpinFinishedPayload payload)
    {
        currentSpinFinishedPayload = payload;
        WheelAnimator.SetTrigger("CloseBelt");

        Debug.Log("OnSpinFinished event: " + payload.wheelNum);

        if (payload.winType == JackpotGameWinOpenPayload.JackpotWinType.Ticket)
        {
            CurrentNumberOfTickets += 2;
        }
        else
        {
            TotalWin += payload.moneyWon;
        }
    }
}
