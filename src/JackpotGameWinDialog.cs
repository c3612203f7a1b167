/*
 * Shows the result of a jackpot wheel game. Initialize runs a coroutine that stores the win type
 * and collect action, hooks up the collect button and starts a coin shower. A Coins win counts the
 * amount up from 0 while a counter sound plays for 2 seconds. A Ticket win shows the ticket
 * object. On collect, the handler plays a click, runs the callback, closes the dialog and
 * publishes a coin shower message with false. The DismissDialog override stops the counter and win
 * sounds before the base dismissal.
 */
using System;
using System.Collections;
using Assets.Dialogs.JackpotGameWinDialog.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

public class JackpotGameWinDialog : BaseDialog
{

    private JackpotGameWinOpenPayload.JackpotWinType dialogType;

    public GameObject CoinsWonObject;
    public GameObject TicketWonObject;
    public GameObject JackpotWonObject;
    public Text coinsAmountText;
    public Text jackpotAmountText;
    public Text jackpotTypeText;

    public Button CollectButton;

    private TextAnimatorComp WinTextAnim;
    private Action Callback;

    public void Awake()
    {
        // The TextAnimatorComp must sit on the same object as coinsAmountText.
        WinTextAnim = coinsAmountText.GetComponent<TextAnimatorComp>();
    }

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        StartCoroutine(InitializeEnumerator(payload));
    }

    public IEnumerator InitializeEnumerator(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);

        // The as cast gives null for any other payload type, and the next line would then throw.
        JackpotGameWinOpenPayload jackpotPayload = payload as JackpotGameWinOpenPayload;

        this.dialogType = jackpotPayload.WinType;

        this.Callback = jackpotPayload.CollectAction;

        CollectButton.onClick.AddListener(() =>
        {
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);

            if (this.Callback != null) Callback();

            // A Coins win goes through the DismissDialog override below, which stops the sounds;
            // every other type calls DestroyDialog instead.
            if (this.dialogType == JackpotGameWinOpenPayload.JackpotWinType.Coins)
            {
                DismissDialog();
            }
            else
            {
                DestroyDialog();
            }

            // This coin shower message with false pairs with the one published with true when the
            // dialog opens.
            Singleton<IMessenger, Messenger>.Default.Publish(new CoinShower.CoinShowerPayload(false, 7));
        });

        Singleton<IMessenger, Messenger>.Default.Publish(new CoinShower.CoinShowerPayload(true));

        // Only Coins and Ticket have cases; the jackpot tiers and DoubleWheels fall through with
        // no object turned on here.
        switch (this.dialogType)
        {
            case JackpotGameWinOpenPayload.JackpotWinType.Coins:
                GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.WinningGeneral);

                CoinsWonObject.SetActive(true);

                WinTextAnim.GetComponent<Text>().text = "0";

                // The count-up runs for 3 seconds, but the counter loop sound is stopped after 2.
                WinTextAnim.AnimateTo(jackpotPayload.Coins, 3);

                GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.CounterLoop);

                yield return new WaitForSeconds(2f);

                GameManager.Instance.Sound.StopSound(SoundManager.SoundType.CounterLoop, 0);
                yield break;
            case JackpotGameWinOpenPayload.JackpotWinType.Ticket:
                TicketWonObject.SetActive(true);
                yield break;
        }
    }

    public override void DismissDialog()
    {
        GameManager.Instance.Sound.StopSound(SoundManager.SoundType.CounterLoop, 0);
        GameManager.Instance.Sound.StopSound(SoundManager.SoundType.WinningGeneral, 0);

        base.DismissDialog();
    }

}
