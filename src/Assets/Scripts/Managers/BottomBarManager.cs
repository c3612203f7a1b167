/*
 * Drives the slot machine's bottom bar. It turns spin, stop, max-bet, paytable and fast-mode
 * presses into button lock changes, sounds and the OnSpinPress/OnStopPress events that other code
 * listens to. Before any spin it runs CanSpin, which checks the balance against the current bet;
 * when the balance is short, it records the out-of-coins state and routes the player toward a
 * purchase. VerifyPurchase reads that recorded state later, when a waiting dialog closes. Win
 * amounts are animated through a CreditsCounter created in Awake, whose progress is fed back into
 * _wonCount, and ResetBottomBar returns the bar to its normal, non-free-spin state.
 */
using System.Collections;
using Assets.Dialogs.Base.Scripts;
using Assets.Dialogs.PaytableDialog.Scripts;
using Assets.Dialogs.PurchaseDialog.Scripts;
using Assets.Scripts.Analytics;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Events;
using Assets.Scripts.Infra;
using Assets.Scripts.MessengerPayloads;
using Fabric.Answers;
using BRIRENEX.Common;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Helpers;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers
{
    public class BottomBarManager : MonoBehaviour
    {
        public Button SpinButton;
        public Button StopButton;

        public Button PaytableButton;

        public Text TotalWonText;
        public Text BottomTextBar;
        public BetSelectionManager BetSelector;
        public Button MaxBetButton;
        public Text SpinBetText;
        public Text SpinText;
        public GameObject NormalSpinContainer;
        public GameObject FreeSpinContainer;

        /// <summary>
        /// Value the counter has reached so far, updated by ResultUpdate; UpdateScore starts each
        /// new count from here, so an interrupted count continues instead of restarting at zero.
        /// </summary>
        private long _wonCount;
        /// <summary>
        /// Running target of all wins added since the last ResetScore.
        /// </summary>
        private long _wonCountTotal;
        private CreditsCounter _creditsCounter;

        /// <summary>
        /// Set by CanSpin when the balance is below the bet, and cleared by VerifyPurchase once it
        /// shows the login dialog.
        /// </summary>
        private bool _isOutOfCoins;

        /// <summary>
        /// Lifetime purchase count captured when CanSpin found too few coins; VerifyPurchase
        /// compares it to the current count to tell whether a purchase happened since.
        /// </summary>
        private int _currentPurchaseCount;
        /// <summary>
        /// Fast-mode toggle that survives resets; ResetAllButtons and OnFreeSpinsStart copy it onto
        /// whichever light is visible.
        /// </summary>
        private bool _fastButtonActive;
        public GameObject FastButtonLight;
        public GameObject FreeSpin_FastButtonLight;

        public event OnSpinPressEvent OnSpinPress;
        public event OnStopPressEvent OnStopPress;

        protected void Awake()
        {
            // Created here because OnEnable subscribes to its ResultUpdate, and Unity runs Awake
            // before OnEnable.
            _creditsCounter = gameObject.AddComponent<CreditsCounter>();
        }

        protected void Start()
        {
            Messenger.Default.Subscribe<CloseGenericWaitingForPayload>(VerifyPurchase);
        }


        private void HandleOnSpinPress()
        {
            // With no subscribers there is nothing to notify, and invoking a null event would
            // throw.
            if (OnSpinPress == null)
            {
                return;
            }

            OnSpinPress.Invoke();
        }

        private void HandleOnStopPress()
        {
            if (OnStopPress == null)
            {
                return;
            }

            OnStopPress.Invoke();
        }

        private IEnumerator startAutoSpin()
        {
            yield break;
        }

        public void OnSpinClick()
        {
            // A failed check has already started the out-of-coins flow inside CanSpin; this path
            // only logs analytics with the current bet and leaves every control unlocked.
            if (!CanSpin())
            {
                Answers.LogCustom("Out_of_coins_spin");
                AppsFlyerWrapper.TrackEvent("Out of Coins", GenericSingleton<UserDataManager>.Instance.CurrentBet.ToString());
                return;
            }
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.SpinHandle);

            // Locks the paytable and bet controls while the spin runs; ResetAllButtons unlocks
            // them again.
            PaytableButton.interactable = false;

            BetSelector.Interactable = false;
            MaxBetButton.interactable = false;
            SpinButton.interactable = false;

            HandleOnSpinPress();
        }

        public void OnSpinButtonDown()
        {
            // Ignores presses while the spin button is locked.
            if (!SpinButton.interactable)
            {
                return;
            }

            StartCoroutine(startAutoSpin());
            LogMessage.Log(string.Format("{0}: StartSpin click", name), LogMessage.LogType.Info);
            if (!CanSpin())
            {
                AppsFlyerWrapper.TrackEvent("Out of Coins", GenericSingleton<UserDataManager>.Instance.CurrentBet.ToString());
                return;
            }
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.SpinHandle);

            // Unlike OnSpinClick, this path locks the bet controls but leaves SpinButton
            // interactable.
            PaytableButton.interactable = false;

            BetSelector.Interactable = false;
            MaxBetButton.interactable = false;

            HandleOnSpinPress();
        }

        public void OnSpinButtonExit()
        {
        }

        public void OnSpinButtonUp()
        {
            if (!SpinButton.interactable)
            {
                return;
            }
        }


        public bool IsSpinning()
        {
            // Spinning is inferred from the stop button being shown; ResetAllButtons hides that
            // button, so this returns false after a reset.
            return StopButton.gameObject.activeSelf;
        }

        public void OnSpinButtonClick()
        {
            // Only a visible, enabled spin button can start a spin, and this gate also applies to
            // OnMaxBetClick.
            if (SpinButton.isActiveAndEnabled)
            {
                // Locked before the balance check, so on the out-of-coins path it stays locked
                // until ResetAllButtons runs.
                SpinButton.interactable = false;
                GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);
                if (!CanSpin())
                {
                    return;
                }
                // The stop button stays locked until OnSpinResult enables it.
                StopButton.interactable = false;
                PaytableButton.interactable = false;
                MaxBetButton.interactable = false;
                BetSelector.Interactable = false;
                HandleOnSpinPress();
            }
        }

        public void OnStopButtonPress()
        {
            // Locked at once so that repeated taps cannot raise OnStopPress again until
            // OnSpinResult re-enables the button.
            StopButton.interactable = false;
            LogMessage.Log(string.Format("{0}: StopSpin click", name), LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);
            HandleOnStopPress();
        }

        public void OnPaytabelButtonPressed()
        {
            LogMessage.Log(string.Format("{0}: Paytable click", name), LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);
            string currentName = GenericSingleton<MachinesManager>.Instance.CurrentMachine.MachineName;
            var args = new PaytableOpenDialogPayload(DialogPriority.Normal, currentName);
            DialogManager.Instance.ShowNewDialog(args);
        }

        public bool CanSpin()
        {
            UserDataManager user = GenericSingleton<UserDataManager>.Instance;
            int bet = user.CurrentBet;
            long currentBalance = (long)user.User.CurrentBalance;

            // Example: a balance of 50 with a bet of 100 fails, while a balance of 100 with a bet
            // of 100 passes, because only a strictly smaller balance blocks the spin.
            if (currentBalance < bet)
            {
                _isOutOfCoins = true;
                _currentPurchaseCount = GenericSingleton<UserDataManager>.Instance.UserProto.Statistics.LifeTimePurchaseCount;
                GenericSingleton<AnalyticsManager>.Instance.SendEvent("NotEnoughCoins");


                SpecialOffersManager offersManager = GenericSingleton<SpecialOffersManager>.Instance;

                // An unredeemed triple offer takes precedence over a single offer, which must also
                // be unexpired. These two branches only set the analytics trigger; just the
                // fallback branch opens the purchase dialog from here.
                if (offersManager.TripleOfferData != null && !offersManager.IsRedeemed())
                {
                    GenericSingleton<AnalyticsManager>.Instance.PurchaseTriggerString = "PopupNoMoreCoinsTripleSpecialOffer";
                }
                else if (offersManager.SingleOfferData != null && !offersManager.HasSingleOfferExpired() && !offersManager.IsRedeemed())
                {
                    GenericSingleton<AnalyticsManager>.Instance.PurchaseTriggerString = "PopupNoMoreCoinsSpecialOffer";

                }
                else
                {
                    GenericSingleton<AnalyticsManager>.Instance.PurchaseTriggerString = "PopupNoMoreCoinsNormal";
                    var args = new PurchaseOpenDialogPayload(DialogPriority.High, true);
                    DialogManager.Instance.ShowNewDialog(args);
                }
                return false;
            }

            return true;
        }

        public void ResetAllButtons()
        {
            NormalSpinContainer.SetActive(true);
            FreeSpinContainer.SetActive(false);
            // The normal-mode light mirrors the fast toggle; OnFreeSpinsStart sets the free-spin
            // light instead.
            FastButtonLight.SetActive(_fastButtonActive);
            freeSpinMode = false;

            SpinButton.interactable = true;
            SpinButton.gameObject.SetActive(true);

            StopButton.gameObject.SetActive(false);
            StopButton.interactable = false;

            PaytableButton.interactable = true;

            BetSelector.Interactable = true;
            MaxBetButton.interactable = true;
            SpinButton.interactable = true;
        }

        protected void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable, so a disabled bar stops receiving counter
            // updates.
            _creditsCounter.ResultUpdate += _moneyCounter_ResultUpdate;
            // Every enable starts from a clean bar, with texts, score and button locks all reset.
            ResetBottomBar();
        }

        protected void OnDisable()
        {
            _creditsCounter.ResultUpdate -= _moneyCounter_ResultUpdate;
        }

        private void _moneyCounter_ResultUpdate(object sender, BRIRENEX.Common.EventArguments.GenericEventArgs<long> e)
        {
            _wonCount = e.Argument;
        }


        public void UpdateScore(long scoreAdd, float timeSecs)
        {
            // Example: with a total of 100 and the counter showing 40, UpdateScore(50) counts from
            // 40 up to 150 over timeSecs.
            _wonCountTotal += scoreAdd;
            _creditsCounter.StartCounting(_wonCount, _wonCountTotal, timeSecs, EasingFunctionType.Linear, true, SoundManager.SoundType.Counter);
        }

        public void ResetScore()
        {
            // Both fields are cleared along with the counter, so the next UpdateScore counts up
            // from zero.
            _wonCount = 0;
            _wonCountTotal = 0;
            _creditsCounter.Reset();
        }

        public void ResetBottomBar()
        {
            NormalSpinContainer.SetActive(true);
            FreeSpinContainer.SetActive(false);
            freeSpinMode = false;

            TotalWonText.text = string.Empty;
            BottomTextBar.text = string.Empty;
            SpinButton.GetComponentInChildren<Text>().text = "SPIN";
            ResetAllButtons();
            ResetScore();
        }

        public IEnumerator WaitAndStopWinSound()
        {
            // Lets the win-row sound play for three seconds before stopping it; this only works
            // when started as a coroutine.
            yield return new WaitForSeconds(3.0f);
            GameManager.Instance.Sound.StopSound(SoundManager.SoundType.WinRow);

        }

        private void VerifyPurchase(CloseGenericWaitingForPayload payload)
        {
            // Shows the login prompt only when four things hold: CanSpin flagged out of coins, the
            // player is in test group 2, the player is a guest, and no purchase was made since
            // that check. The flag is cleared first, so there is one prompt per out-of-coins
            // event.
            if (_isOutOfCoins && GenericSingleton<AnalyticsManager>.Instance.ABTestGroup == 2 &&
                GenericSingleton<UserDataManager>.Instance.IsGuest && _currentPurchaseCount == GenericSingleton<UserDataManager>.Instance.UserProto.Statistics.LifeTimePurchaseCount)
            {
                _isOutOfCoins = false;
                GenericOpenDialogPayload logInMessage = new GenericOpenDialogPayload(DialogPriority.High, "FB_Log_In_2");
                DialogManager.Instance.ShowNewDialog(logInMessage);
                LoginFlowMananger.HandleFacebookDialogUserResponse(logInMessage);
            }
        }

        public void OnSpinResult()
        {
            StopButton.interactable = true;
        }

        public void OnMaxBetClick()
        {
            // Raises the bet before spinning, so the spin uses the maximum bet and faces the same
            // balance check.
            BetSelector.ChangeBetToMax();
            OnSpinButtonClick();
        }

        public void OnPressedFast()
        {
            // Flips the toggle, lights only the indicator of the container currently shown, then
            // broadcasts the new state.
            if (_fastButtonActive)
            {
                _fastButtonActive = false;
                if (freeSpinMode)
                    FreeSpin_FastButtonLight.SetActive(false);
                else
                    FastButtonLight.SetActive(false);
            }
            else
            {
                _fastButtonActive = true;
                if (freeSpinMode)
                    FreeSpin_FastButtonLight.SetActive(true);
                else
                    FastButtonLight.SetActive(true);
            }
            Messenger.Default.Publish(new FastButtonClickPayload(_fastButtonActive));
        }

        private int totalFreeSpins;
        private bool freeSpinMode;
        /// <summary>
        /// Write-only. Example: with totalFreeSpins at 10, assigning 3 shows "3 / 10". Because it
        /// reads totalFreeSpins, OnFreeSpinsStart must run first.
        /// </summary>
        public int currentFreeSpin
        {
            set
            {
                SpinText.text = string.Format("{0} / {1}", value, totalFreeSpins);
            }
        }

        public void OnFreeSpinsStart(float bet, int totalSpins, int currentSpins)
        {
            // Free-spin mode lasts until ResetAllButtons or ResetBottomBar restores the normal
            // container.
            freeSpinMode = true;
            NormalSpinContainer.SetActive(false);
            FreeSpinContainer.SetActive(true);
            totalFreeSpins = totalSpins;
            SpinBetText.text = bet.ToString();
            SpinText.text = string.Format("{0} / {1}", currentSpins, totalSpins);
            FreeSpin_FastButtonLight.SetActive(_fastButtonActive);
        }
    }
}
