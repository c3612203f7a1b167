/*
 * Shows jackpot progress as a row of lit cup objects and fades the jackpot bar during free spins.
 * Updates arrive through the messenger, with subscriptions made in Awake and removed in OnDestroy.
 * setJackpots stores the payload and then does one of three things: it opens a scatter-win dialog
 * for a released jackpot, fires the Animator's peek trigger when more cups are due than are lit,
 * or redraws the cups at once. OnPeekAnimationEnd redraws from the stored payload, so it depends
 * on setJackpots having run first.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.MessengerPayloads;
using System;
using System.Linq;
using BRIRENEX.Common.Core;
using Core = BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;

public class DreamlandBehaviour : MonoBehaviour
{
    public string MachineName;

    public GameObject[] Cups;

    private ImagesFader jackpotFader;

	private Animator _anim;

	private MachineJackpotsDataUpdatePayload _payload;

	void Awake()
    {
        // The fader is added at runtime to a child named Bar, which must exist or the gameObject
        // access fails.
        jackpotFader = transform.Find("Bar").gameObject.AddComponent<ImagesFader>();
        _anim = GetComponent<Animator>();
        Core.Singleton<IMessenger, Messenger>.Default.Subscribe<MachineJackpotsDataUpdatePayload>(setJackpots);
        Core.Singleton<IMessenger, Messenger>.Default.Subscribe<FreeSpinsStartPatload>(onFreeSpinsStart);
        Core.Singleton<IMessenger, Messenger>.Default.Subscribe<FreeSpinsEndPatload>(onFreeSpinsEnd);
    }

    void OnDestroy()
    {
        Core.Singleton<IMessenger, Messenger>.Default.Unsubscribe<MachineJackpotsDataUpdatePayload>(setJackpots);
        Core.Singleton<IMessenger, Messenger>.Default.Unsubscribe<FreeSpinsStartPatload>(onFreeSpinsStart);
        Core.Singleton<IMessenger, Messenger>.Default.Unsubscribe<FreeSpinsEndPatload>(onFreeSpinsEnd);
    }

	void setJackpots(MachineJackpotsDataUpdatePayload payload) {
        _payload = payload;
        foreach (var jackpot in _payload.machineJackpotData)
        {
			// The float cast avoids integer division: 3 of 10 collected with 5 cups gives
			// (int)(0.3*5) = 1 cup.
			var jackpotValue = (int)(((float)jackpot.JackpotCurrentCount / jackpot.JackpotRequiredcollectables) *
									 Cups.Length);
			
			if (jackpot.IsJackpotReleased)
			{
				// The dialog name is MachineName followed by ScatterWinDialog; after a release the
				// cups are redrawn and any later jackpot entries are skipped.
				DialogManager.Instance.ShowNewDialog(new DreamlandScatterWinDialogPayload(string.Format("{0}ScatterWinDialog", MachineName), jackpot.JackpotCurrentReward, null));
				OnPeekAnimationEnd();
				return;
			}
			else
			{
				// Peeking happens only when the due count exceeds the cups already active and an
				// Animator exists; otherwise the cups are redrawn immediately.
				if (jackpotValue > Cups.ToList().Where(c => c.activeSelf).ToList().Count && _anim != null)
	            {
					_anim.SetTrigger ("PeekTrigger");
	            }
	            else
	            {
					OnPeekAnimationEnd();
	            }
			}
        }
    }

	public void OnPeekAnimationEnd() {
		foreach (var jackpot in _payload.machineJackpotData)
		{
			var jackpotValue = (int)(((float)jackpot.JackpotCurrentCount / jackpot.JackpotRequiredcollectables) *
									 Cups.Length);
			// Every cup is hidden, then the first jackpotValue are shown, so with several entries
			// the last one decides the display; jackpotValue must not exceed Cups.Length.
			foreach (var cup in Cups)
			{
				cup.SetActive(false);
			}

			for (int i = 0; i < jackpotValue; i++)
			{
				Cups[i].SetActive(true);
			}
		}
	}

    private void onFreeSpinsStart(FreeSpinsStartPatload payload)
    {
        // Fade-out is given 2 and fade-in 1 as ImagesFader's second argument.
        StartCoroutine(jackpotFader.Fade(ImagesFader.FadeTypes.FadeOut, 2));
    }

    private void onFreeSpinsEnd(FreeSpinsEndPatload payload)
    {
        StartCoroutine(jackpotFader.Fade(ImagesFader.FadeTypes.FadeIn, 1));
    }
}
