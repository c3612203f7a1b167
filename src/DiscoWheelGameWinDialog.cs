/*
 * Shows the disco wheel result. Initialize writes the multiplier and base win and plays the win
 * sound. Start animates the total from 0 up to TotalWin, with a coin shower and a counter sound
 * that lasts two seconds. The collect button credits the total to the user's balance and closes
 * the dialog.
 */
using System.Collections;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;



public class DiscoWheelGameWinDialog : BaseDialog
{
    [SerializeField]
    private Text textMultiplier;
    [SerializeField]
    private Text textWinAmount;
    [SerializeField]
    private Text textTotalWin;
    [SerializeField]
    private TextAnimatorComp textAnimatorTotalWin;
    [SerializeField]
    private Transform transformCollectButton;

    private DiscoWheelGameWinOpenPayload payload;

    public override void Initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);
        this.payload = payload as DiscoWheelGameWinOpenPayload;
        // For example, a multiplier of 3 shows as "x3".
        textMultiplier.text = "x" + this.payload.Multiplier;
        textWinAmount.text = this.payload.WinAmount.ToString("N0");
        textTotalWin.text = "0";
        GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DiscoWheelWin);
    }

    public IEnumerator Start()
    {	
	    textAnimatorTotalWin.AnimateTo(payload.TotalWin, 3);
	    Singleton<IMessenger, Messenger>.Default.Publish(new CoinShower.CoinShowerPayload(true, 0));
	    GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.CounterLoop);
		yield return new WaitForSeconds(2f);
	    GameManager.Instance.Sound.StopSound(SoundManager.SoundType.CounterLoop);
    }

	public void OnCollectButtonPress()
	{
		// Stops the counter sound again in case the press comes before Start's two seconds are up.
		GameManager.Instance.Sound.StopSound(SoundManager.SoundType.CounterLoop);
        GenericSingleton<UserDataManager>.Instance.User.CurrentBalance += payload.TotalWin;
        DismissDialog();
        Singleton<IMessenger, Messenger>.Default.Publish(new CoinShower.CoinShowerPayload(false, 7f));
    }

}
