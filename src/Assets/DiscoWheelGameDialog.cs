/*
 * Runs a two-wheel bonus game. Initialize stores the payload's outer and inner wheel data and
 * starts a delayed intro sound. Start gives each wheel its data and subscribes to spin-finished
 * messages. Two public methods spin the wheels to their preset indices. When both spins have
 * reported, the inner wheel's value multiplies the outer wheel's value, and a win dialog opens
 * with the product.
 */
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;

namespace Assets
{
	public class DiscoWheelGameDialog : BaseDialog
    {
	    public WheelBehavior OuterWheel;
	    public WheelBehavior InnerWheel;

	    private WheelData InnerWheelData;
	    private WheelData OuterWheelData;
	    private DiscoWheelOpenPayload payload;
	    private int wheelDoneCounter;

        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);
            this.payload = payload as DiscoWheelOpenPayload;
            OuterWheelData = (payload as DiscoWheelOpenPayload).OuterWheelData;
            InnerWheelData = (payload as DiscoWheelOpenPayload).InnerWheelData;
			StartCoroutine(playSound());
        }

	    /// <summary>
	    /// Plays the intro sound half a second after Initialize starts this coroutine.
	    /// </summary>
	    private IEnumerator playSound()
	    {
		    yield return new WaitForSeconds(0.5f);
			GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DiscoWheelIntro);
	    }

		/// <summary>
		/// Start uses the wheel data that Initialize stored, so Initialize must run first.
		/// </summary>
		public void Start()
	    {
		    OuterWheel.Init(OuterWheelData);
		    InnerWheel.Init(InnerWheelData);
		    Singleton<IMessenger, Messenger>.Default.Subscribe<WheelSpinFinishedPayload>(onSpinFinished);
	    }

	    public void OuterWheelSpin()
	    {
		    StartCoroutine(OuterWheel.SpinCCW(payload.OuterWheelData.SelectedIndex, 0));
	    }

	    public void InnerWheelSpin()
	    {
		    StartCoroutine(InnerWheel.SpinCW(payload.InnerWheelData.SelectedIndex, 1));
	    }

	    /// <summary>
	    /// Counts every WheelSpinFinishedPayload it receives and does not check which wheel sent
	    /// it. The second message ends the game and unsubscribes, so later messages are ignored.
	    /// </summary>
	    private void onSpinFinished(WheelSpinFinishedPayload payload)
	    {
		    wheelDoneCounter++;
		    if (wheelDoneCounter == 2)
		    {
			    Singleton<IMessenger, Messenger>.Default.Unsubscribe<WheelSpinFinishedPayload>(onSpinFinished);
			    // For example, an inner value of 3 and an outer value of 1000 give a total win of
			    // 3000. The inner value is truncated to an int.
			    var multiplier = (int) this.payload.InnerWheelData.AvailableElements[this.payload.InnerWheelData.SelectedIndex].Value;
			    var winAmount = (long) this.payload.OuterWheelData.AvailableElements[this.payload.OuterWheelData.SelectedIndex].Value;
			    DialogManager.Instance.ShowNewDialog(new DiscoWheelGameWinOpenPayload(this.payload.MachineName, multiplier, winAmount, multiplier*winAmount));
			    DismissDialog();
		    }
	    }
    }
}
