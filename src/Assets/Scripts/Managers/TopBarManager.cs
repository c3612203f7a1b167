/*
 * Drives the top bar of the UI: it shows one of three purchase buttons, counts down a running
 * special offer, and switches between lobby and machine layouts. Awake maps each
 * PurchaseButtonState to its button, and UpdatePurchaseButtonState leaves exactly one of them
 * active. While the state is SpecialOffer, Update reads the remaining time from
 * SpecialOffersManager every frame and falls back to Standard when the time runs out. Click
 * handlers log, play the button sound, and for purchases or settings open a dialog through
 * DialogManager. GoingToLobbyPayload shows the crown and hides the back button, and
 * InitMachinePayload does the reverse.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Dialogs.PurchaseDialog.Scripts;
using Assets.Scripts.Analytics;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.MessengerPayloads;
using Fabric.Answers;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Assets.Dialogs.SettingsDialog.Scripts;

namespace Assets.Scripts.Managers
{
    public class TopBarManager : MonoBehaviour
    {
        /// <summary>
        /// Selects which purchase button is visible; each value has its own button in
        /// _purchaseButtons.
        /// </summary>
        public enum PurchaseButtonState
        {
            Standard,
            SpecialOffer,
            Sale
        }

        public GameObject CoinsButton;
        public GameObject SpecialOfferButton;
        public GameObject SaleButton;

        public Text SpecialOfferButtonTimer;
        public GameObject SupportNotificationBadge;
        public GameObject BackButton;
        public GameObject Crown;

        private Dictionary<PurchaseButtonState, GameObject> _purchaseButtons;
        private PurchaseButtonState _currentPurchaseButtonState;

        protected void Awake()
        {
            // The map must exist before Update or UpdatePurchaseButtonState runs, and all three
            // button fields must be assigned, because every entry gets SetActive called on it.
            _purchaseButtons = new Dictionary<PurchaseButtonState, GameObject>
            {
                {PurchaseButtonState.Standard, CoinsButton},
                {PurchaseButtonState.SpecialOffer, SpecialOfferButton},
                {PurchaseButtonState.Sale, SaleButton}
            };

            // Only the tracked state is set here; the buttons keep their scene active flags until
            // UpdatePurchaseButtonState is first called.
            _currentPurchaseButtonState = PurchaseButtonState.Standard;
        }

        protected void Start ()
        {
            UpdateNotificationBadgeStatus();

            //Subscribe to our Events
            Game.Messenger.Subscribe<GoingToLobbyPayload>(onGoToLobby);
            Game.Messenger.Subscribe < InitMachinePayload>(onInitMachine);

        }
	
        protected void Update ()
        {
            if (_currentPurchaseButtonState == PurchaseButtonState.SpecialOffer)
            {
                var timeSpan = GenericSingleton<SpecialOffersManager>.Instance.TimeToSingleOfferEnd();
                // A remaining time of zero or less switches to Standard, and after that Update
                // stops polling because the state is no longer SpecialOffer.
                if (timeSpan.TotalSeconds <= 0)
                {
                    UpdatePurchaseButtonState(PurchaseButtonState.Standard);
                }
                else
                {
                    // The label is rewritten every frame, so it counts down live.
                    SpecialOfferButtonTimer.text = Helpers.Helpers.FormatTime(timeSpan);
                }
            }
        }

        public void UpdateTopbarExperience()
        {
        }

        public void UpdateUserLevel()
        {
        }

        public void UpdateNotificationBadgeStatus()
        {
        }

        #region Click handlers

        public void OnBonusPress()
        {
            LogMessage.Log(name + ": Bonus click", LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);
        }

        public void OnBuyPress()
        {
            LogMessage.Log(name + ": Buy click", LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);
            // The purchase source is tagged before the dialog opens; "ButtonGetCredits" marks the
            // other entry point to the same dialog.
            GenericSingleton<AnalyticsManager>.Instance.PurchaseTriggerString = "ButtonBuy";
            var dialogPayload = new PurchaseOpenDialogPayload(DialogPriority.High);
            DialogManager.Instance.ShowNewDialog(dialogPayload);
        }

        public void OnGetCreditsPress()
        {
            LogMessage.Log(name + ": Get Credits click", LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);
            GenericSingleton<AnalyticsManager>.Instance.PurchaseTriggerString = "ButtonGetCredits";

            var dialogPayload = new PurchaseOpenDialogPayload(DialogPriority.High);
            DialogManager.Instance.ShowNewDialog(dialogPayload);
        }

        public void OnSettingsPress()
        {
            LogMessage.Log(name + ": Settings click", LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);

            // Settings open at Normal priority, while both purchase entry points use High.
            var dialogPayload = new SettingsOpenDialogPayload(DialogPriority.Normal);
            DialogManager.Instance.ShowNewDialog(dialogPayload);
        }

        public void OnGetSpecialOfferPress()
        {
            LogMessage.Log(name + ": Special offer click", LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);
            // This handler only tags the analytics source and plays the sound; it does not open
            // any dialog.
            GenericSingleton<AnalyticsManager>.Instance.PurchaseTriggerString = "ButtonSpecialOffer";
        }

        /// <summary>
        /// Works like the special offer handler, except for the analytics tag.
        /// </summary>
        public void OnGetSaleOfferPress()
        {
            LogMessage.Log(name + ": Sale offer click", LogMessage.LogType.Info);
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);
            GenericSingleton<AnalyticsManager>.Instance.PurchaseTriggerString = "ButtonSaleOffer";
        }

        public void OnGotoLobby()
        {
            // Missions are updated before the lobby message is published and the lobby is
            // initialised.
            MissionsManager.Instance.UpdateMissions();
            print("pressed goto lobby");

            // Start subscribes this component to this payload, so publishing it also runs
            // onGoToLobby here and swaps the back button for the crown.
            Game.Messenger.Publish(new GoingToLobbyPayload());
            Answers.LogContentView("Return to lobby from machine", "User Navigation", "Nav-Lobby");

            GameManager.Instance.InitLobby(false);

            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed);
        }

        #endregion

        public void UpdatePurchaseButtonState(PurchaseButtonState state)
        {
            // Every button is hidden first, so exactly one remains active afterwards; every enum
            // value is a key, so the lookup below always finds a button.
            _purchaseButtons.Values.ToList().ForEach(button => button.SetActive(false));

            _purchaseButtons[state].SetActive(true);
            // Recording SpecialOffer here is what makes Update start driving the countdown label.
            _currentPurchaseButtonState = state;
        }

        /// <summary>
        /// Lobby layout: the crown is shown and the back button hidden.
        /// </summary>
        private void onGoToLobby(GoingToLobbyPayload payload)
        {
            Crown.SetActive(true);
            BackButton.SetActive(false);
        }

        /// <summary>
        /// Machine layout: the back button is shown so the player can return to the lobby.
        /// </summary>
        private void onInitMachine(InitMachinePayload payload)
        {
            Crown.SetActive(false);
            BackButton.SetActive(true);
        }

    }
}
