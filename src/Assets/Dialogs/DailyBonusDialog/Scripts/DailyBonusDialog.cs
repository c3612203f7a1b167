/*
 * Shows a nine-day daily bonus grid and lets the player collect today's reward. Awake stores the
 * first instance in a static field and builds state and back-color lookups from the serialized
 * lists; the static getters read from that instance. Initialize builds the nine elements once
 * through Init, then marks each day from the user's DailyBonus model and writes the reward
 * amounts. A collect press on any element asks the server to process the bonus; on success it
 * marks the day taken, updates the balance and clears AllowDailyBonus, and in every outcome it
 * dismisses the dialog.
 */
using Assets.Scripts;
using Assets.Scripts.Common.Dialogs;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Infra;
using Assets.Scripts.Network;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;

namespace Assets.Dialogs.DailyBonusDialog.Scripts
{
    public class DailyBonusDialog : BaseDialog
    {
        #region Public fields
        public Transform elementsHolderTransform;
        #endregion

        #region Private fields
        [SerializeField]
        private List<DailyBonusElementInfo> dailyInfos;
        [SerializeField]
        private List<BackSpriteInfo> backInfos;
        [SerializeField]
        private List<RewardIconInfo> rewardIconInfos;

        /// <summary>
        /// Set only by the first Awake; a later instance skips all of Awake, so its buttonClose and
        /// lookup dictionaries stay null.
        /// </summary>
        private static DailyBonusDialog instance;

        private UnityEngine.UI.Button buttonClose;
        [SerializeField]
        private Transform firstElementPositionTransform;
        private Dictionary<DailyBonusElementInfo.State, DailyBonusElementInfo> dailyInfosDictionary;
        private Dictionary<DailyBonusElementInfo.BackColorType, BackSpriteInfo> backInfosDictionary;

        private List<DailyBonusElement> createdElements;

        private int currentDay;
        private bool isInitialized;
        #endregion

        #region Overrides

        public void Awake()
        {
            if (instance == null)
            {
                instance = this;

                buttonClose = transform.Find("ButtonClose").GetComponent<UnityEngine.UI.Button>();

                dailyInfosDictionary = new Dictionary<DailyBonusElementInfo.State, DailyBonusElementInfo>();
                backInfosDictionary = new Dictionary<DailyBonusElementInfo.BackColorType, BackSpriteInfo>();

                // Dictionary.Add throws ArgumentException if two serialized entries share an
                // ElementState, so each state may appear only once; the same holds for BackType
                // below.
                foreach (DailyBonusElementInfo info in dailyInfos)
                {
                    dailyInfosDictionary.Add(info.ElementState, info);
                }

                foreach (BackSpriteInfo info in backInfos)
                {
                    backInfosDictionary.Add(info.BackType, info);
                }

                GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DailyBonusIntro, 1f);
            }
        }

        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);

            var dailyBonusPayload = (DailyBonusOpenDialogPayload)payload;

            // Elements are created once per dialog object and reused by later Initialize calls.
            if (isInitialized == false)
            {
                Init();
            }

            elementsHolderTransform.gameObject.SetActive(false);

            buttonClose.interactable = false;

            elementsHolderTransform.gameObject.SetActive(true);

            buttonClose.interactable = true;

            Assets.Scripts.Models.UserModel.DailyBonusDataModel bonusModel = GenericSingleton<UserDataManager>.Instance.User.DailyBonus;

            currentDay = bonusModel.DayOrdinal;
            // AllowDailyBonus false means today's bonus has already been taken.
            bool dailyBonusTodayState = !bonusModel.AllowDailyBonus;
            double[] rewardValues = bonusModel.RewardValues;


            // A day outside 1..9 falls back to day 1; for example, DayOrdinal 0 or 10 both become
            // 1.
            if (currentDay < 1 || currentDay > createdElements.Count)
            {
                currentDay = 1;
            }

            // Example with currentDay 4 and AllowDailyBonus true: elements 0-2 become Taken,
            // element 3 Today, element 4 Tomorrow and elements 5-8 NotTaken.
            for (int i = 1; i < currentDay; i++)
            {
                createdElements[i - 1].SetState(DailyBonusElementInfo.State.Taken);
            }

            if (dailyBonusTodayState)
            {
                createdElements[currentDay - 1].SetState(DailyBonusElementInfo.State.Taken);
            }
            else
            {
                createdElements[currentDay - 1].SetState(DailyBonusElementInfo.State.Today);
            }

            // On day 9 there is no following element, so no day is marked Tomorrow.
            if (currentDay < createdElements.Count)
            {
                createdElements[currentDay].SetState(DailyBonusElementInfo.State.Tomorrow);
            }

            for (int i = currentDay + 1; i < createdElements.Count; i++)
            {
                createdElements[i].SetState(DailyBonusElementInfo.State.NotTaken);
            }

            // Value i goes to element i, so the array may hold at most nine entries; with fewer
            // entries, the remaining elements keep their earlier amounts.
            if (rewardValues != null)
            {
                for (int i = 0; i < rewardValues.Length; i++)
                {
                    createdElements[i].SetRewardAmount(rewardValues[i]);
                }
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Reads the instance stored by the first Awake; the dictionary indexer throws
        /// KeyNotFoundException for a state that has no serialized entry.
        /// </summary>
        public static DailyBonusElementInfo GetDailyInfo(DailyBonusElementInfo.State state)
        {
            return instance.dailyInfosDictionary[state];
        }

        public static BackSpriteInfo GetBackSpriteInfo(DailyBonusElementInfo.BackColorType backType)
        {
            return instance.backInfosDictionary[backType];
        }

        /// <summary>
        /// dayNum is 1-based: day 1 maps to rewardIconInfos[0], and 0, negative numbers or numbers
        /// past the list's end return null.
        /// </summary>
        public static RewardIconInfo GetRewardIconInfo(int dayNum)
        {
            if (dayNum > 0 && dayNum <= instance.rewardIconInfos.Count)
            {
                return instance.rewardIconInfos[dayNum - 1];
            }

            return null;
        }
        #endregion

        #region Events
        /// <summary>
        /// Subscribed by Init to every element's ButtonPressCollect, so a press on any day lands
        /// here; the button argument is not used, and the day that is marked comes from currentDay
        /// as set by Initialize.
        /// </summary>
        public void OnCollectPress(UnityEngine.UI.Button button)
        {
            var data = new ParamList();
            data.Add("sessionid", GenericSingleton<UserDataManager>.Instance.SessionId);
            data.Add("ver", "v3.4.0");

            // Makes sure createdElements exists before the server reply indexes into it.
            if (isInitialized == false)
            {
                Init();
            }

            ApiHandler.Get<ProcessDailyBonusJson>("BestJackpot/Incentives/ProcessDailyBonus", data).Then(result =>
            {
                // Result code 0 is treated as success; the returned Balance is cast to long before
                // it is set.
                if (result.ResultCode == 0)
                {
                    createdElements[currentDay - 1].SetState(DailyBonusElementInfo.State.Taken);

                    LogMessage.Log(string.Format("{0}: Collect click", name), LogMessage.LogType.Info);
                    GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed,1f);
                    GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.CollectBonus, 1f);
                    GenericSingleton<MoneySyncManager>.Instance.SetBalance((long)result.Balance);
                    GenericSingleton<UserDataManager>.Instance.User.DailyBonus.AllowDailyBonus = false;

                    DismissDialog();
                }
                else
                {
                    ErrorManager.DisplayNetworkError(false, new System.Exception("Can't claim dialy bonus"), "Can't connect to the server");
                    DismissDialog();
                }
            });
        }

        public void OnClosePress()
        {
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed,1f);
            DismissDialog();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Lays out nine elements in three columns starting at firstElementPositionTransform: x
        /// advances by 491.3 per element, and after every third element x resets and y drops by
        /// 310.4. For example, element 4 sits at (x0, y0 - 310.4) and element 5 at (x0 + 491.3, y0
        /// - 310.4).
        /// </summary>
        private void Init()
        {
            isInitialized = true;
            createdElements = new List<DailyBonusElement>();

            float xValue = firstElementPositionTransform.localPosition.x;
            float yValue = firstElementPositionTransform.localPosition.y;

            for (int i = 1; i <= 9; i++)
            {
                DailyBonusElement newElement = DailyBonusElement.NewInstance(elementsHolderTransform);
                createdElements.Add(newElement);
                newElement.ButtonPressCollect += OnCollectPress;
                newElement.SetDayNum(i);

                newElement.transform.localPosition = new Vector3(xValue, yValue, 0);

                if (i > 0 && (i % 3) == 0)
                {
                    xValue = firstElementPositionTransform.localPosition.x;
                    yValue -= 310.4f;
                }
                else
                {
                    xValue += 491.3f;
                }
            }
        }
        #endregion
    }
}
