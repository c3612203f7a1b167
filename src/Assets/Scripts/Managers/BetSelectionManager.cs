/*
 * Drives the plus and minus bet buttons and the bet label from the bet steps in UserDataManager.
 * IncrementBet, DecrementBet and ChangeBetToMax move the current bet index within the steps.
 * ChangeBet then saves the old and new bet to local settings, dispatches a bet-changed event and
 * refreshes the view. Button states come from the current index, the user's balance and the
 * Interactable flag. Awake must run before Interactable or UpdateBetView, which use the wrapped
 * buttons.
 */
using Assets.Scripts.Events;
using Assets.Scripts.Infra;
using Assets.Scripts.Analytics;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers
{
    public class BetSelectionManager : MonoBehaviour
    {
        public Button ButtonPlus;
        public Button ButtonMinus;
        public Text MainSelectionText;

        private BetButton _minus;
        private BetButton _plus;
        /// <summary>
        /// When false, UpdateBetView and the setter keep both buttons disabled whatever the index.
        /// </summary>
        private bool _interactable = true;

        private bool IsDecrementable()
        {
            return GenericSingleton<UserDataManager>.Instance.CurrentBetIndex > 0;
        }
        /// <summary>
        /// Needs bet steps, an index below the last, and a balance at least equal to the current
        /// bet. With steps [10, 50, 100], index 1 and a balance of 50, plus is allowed; with a
        /// balance of 49 it is not.
        /// </summary>
        private bool IsIncrementable()
        {
            var userDataManager = GenericSingleton<UserDataManager>.Instance;
            if (userDataManager.BetSteps == null || userDataManager.BetSteps.Length == 0)
            {
                return false;
            }
            var lastIndex = userDataManager.BetSteps.Length - 1;
            if (userDataManager.CurrentBetIndex == lastIndex)
            {
                return false;
            }
            return userDataManager.User.CurrentBalance >= userDataManager.CurrentBet;
        }

        /// <summary>
        /// Setting this before Awake logs a warning and leaves the flag unchanged. Turning it on
        /// recomputes both buttons from the index and balance; turning it off disables both.
        /// </summary>
        public bool Interactable
        {
            get
            {
                return _interactable;
            }
            set
            {
                if (_minus == null || _plus == null)
                {
                    Debug.LogWarning("Trying to set interactable for " + name + " when Awake hasn't been called yet or missing references for Plus or Minus buttons", gameObject);
                    return;
                }
                _interactable = value;
                if (_interactable)
                {
                    _minus.SetState(IsDecrementable());
                    _plus.SetState(IsIncrementable());
                    return;
                }
                _minus.SetState(false);
                _plus.SetState(false);
            }
        }

        protected void Awake()
        {
            _minus = new BetButton(ButtonMinus);
            _plus = new BetButton(ButtonPlus);
        }

        public void IncrementBet()
        {
            LogMessage.Log(string.Format("{0}: IncrementBet click", name), LogMessage.LogType.Info);
            var index = GenericSingleton<UserDataManager>.Instance.CurrentBetIndex;
            var betSteps = GenericSingleton<UserDataManager>.Instance.BetSteps;

            // At the top step nothing changes and no sound or analytics event is sent. The balance
            // rule is not checked here; it applies only through the plus button's state.
            if (index == betSteps.Length - 1)
                return;
            index += 1;
            ChangeBet(index);
            OnButtonPress();
        }

        public void DecrementBet()
        {
            LogMessage.Log(string.Format("{0}: DecrementBet click", name), LogMessage.LogType.Info);
            var index = GenericSingleton<UserDataManager>.Instance.CurrentBetIndex;
            // At index 0 nothing changes and no sound or analytics event is sent.
            if (index == 0)
                return;
            index -= 1;
            ChangeBet(index);
            OnButtonPress();
        }

        /// <summary>
        /// Jumps straight to the last step without the balance check, and plays no sound and sends
        /// no analytics event.
        /// </summary>
        public void ChangeBetToMax()
        {
            var index = GenericSingleton<UserDataManager>.Instance.CurrentBetIndex;
            var betSteps = GenericSingleton<UserDataManager>.Instance.BetSteps;

            if (index == betSteps.Length - 1)
                return;
            index = betSteps.Length - 1;
            ChangeBet(index);
        }

        /// <summary>
        /// Button states come from UserDataManager's current index, not from betIndex; betIndex
        /// only picks the label.
        /// </summary>
        public void UpdateBetView(int betIndex)
        {
            var betSteps = GenericSingleton<UserDataManager>.Instance.BetSteps;
            if (betSteps == null || betSteps.Length == 0)
            {
                LogMessage.Log("Could not update bet view, bet steps not initialized", LogMessage.LogType.Error);
                return;
            }

            // Bet buttons state
            var isDecrementable = IsDecrementable() && _interactable;
            var isIncrementable = IsIncrementable() && _interactable;
            _minus.SetState(isDecrementable);
            _plus.SetState(isIncrementable);

            // An index past the end logs an error and shows the first step's amount instead.
            if (betIndex > betSteps.Length - 1)
            {
                LogMessage.Log(string.Format("Could not update bet view, index [{0}] is out of range [Max={1}]", betIndex, betSteps.Length), LogMessage.LogType.Error);
                MainSelectionText.text = StringFormatHelper.FormatMoneyOverThreshold(betSteps[0]);
            }
            else
            {
                MainSelectionText.text = StringFormatHelper.FormatMoneyOverThreshold(betSteps[betIndex]);
            }
        }

        private void ChangeBet(int betIndex)
        {
            // UserPreviousBet is read before CurrentBetIndex is assigned and UserCurrentSavedBet
            // after it. Both are saved before the event fires and the view updates.
            GenericSingleton<LocalSettingsManager>.Instance.LocalData.UserPreviousBet = GenericSingleton<UserDataManager>.Instance.CurrentBet;
            GenericSingleton<UserDataManager>.Instance.CurrentBetIndex = betIndex;
            GenericSingleton<LocalSettingsManager>.Instance.LocalData.UserCurrentSavedBet = GenericSingleton<UserDataManager>.Instance.CurrentBet;
            GenericSingleton<LocalSettingsManager>.Instance.Save();
            Events.Events.DispatchBetChanged(GenericSingleton<UserDataManager>.Instance.CurrentBet);

            UpdateBetView(betIndex);
        }

        private void OnButtonPress()
        {
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.BetChange);
            GenericSingleton<AnalyticsManager>.Instance.SendEvent("ChangedBet");
        }

        public class BetButton
        {
            private Button _buttonObject;

            public BetButton(Button buttonObj)
            {
                _buttonObject = buttonObj;
            }

            /// <summary>
            /// Besides toggling interactable, tints the target graphic directly with the button's
            /// normal or disabled colour.
            /// </summary>
            public void SetState(bool isInteractable)
            {
                _buttonObject.interactable = isInteractable;
                _buttonObject.targetGraphic.color = isInteractable ? _buttonObject.colors.normalColor : _buttonObject.colors.disabledColor;
            }
        }
    }
}
