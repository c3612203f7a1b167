/*
 * Keeps the player's record as a protocol-buffer builder, stored as JSON strings in PlayerPrefs,
 * and derives level, bet and bonus-timer state from it. UserProto loads lazily on first read. Load
 * takes a pending Facebook record (moving it into the guest keys), the stored record, or a newly
 * generated user, and OnLoad then recomputes progression and restores the last-synced snapshot.
 * IsDirty compares the live builder with that snapshot, and Clean makes the live state the new
 * snapshot. Experience changes go through SyncUserExperience, which walks levels forward with
 * UpdateUserProgression and pays level-up bonuses from the progression tiers in game data.
 */
using Assets.Dialogs.LevelupDialog.Scripts;
using Assets.Scripts.Analytics;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.Models;
using Facebook.Unity;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    public class UserDataManager : GenericSingleton<UserDataManager>
    {
        #region Constants

        private const string SecretKey = "YOUR_SECRET_KEY";

        #endregion

        #region Fields

        /// <summary>
        /// Baseline that IsDirty compares against; set by Load, OnLoad and Clean, and persisted
        /// under "LastSyncedGuestUser".
        /// </summary>
        private ProtocolBuffers.Data.User              _lastSyncedUser;
        public  JsonDataObjects.WheelData[]            WheelDatas;

        private JackpotModel                           _jackpots;
        private UserModel                              _userModel;

        /// <summary>
        /// Stays null until the first UserProto read, which runs Load to fill it.
        /// </summary>
        private ProtocolBuffers.Data.User.Builder      _userProto;
        /// <summary>
        /// Cached copy of the PlayerPrefs "CurrentUserType" value; an empty value forces a fresh
        /// read.
        /// </summary>
        private string                                 _currentUserKey;
        private Sprite _userDefaultProfilePicture;

        /// <summary>
        /// Index into BetSteps; CurrentBet falls back to 0 when the index is past the end.
        /// </summary>
        public int CurrentBetIndex;
        public int[] BetSteps;
        public long SecondsRemainingToCollectTimerBonus;
        public int TimerBonusCollectedCount;
        #endregion

        #region Properties

        public string MinVersion { get; set; }

        public string ExternalNetworkToken { get; set; }

        public bool IsDirty
        {
            get
            {
                // Copies the snapshot and overwrites LastUpdateTime, AppsflyerId and GuestId with
                // the live values, so a difference in those three fields alone never counts as
                // dirty. Reading this property also sets any of those fields missing on UserProto
                // to an empty string.
                var cpy = _lastSyncedUser.ToBuilder();

                //Ignoring the comparing of these fields because if one of them is different the 'IsDirty' will always be true.
                if(!UserProto.HasLastUpdateTime)
                    UserProto.LastUpdateTime = string.Empty;
                cpy.LastUpdateTime = UserProto.LastUpdateTime;

                if(!UserProto.HasAppsflyerId)
                    UserProto.AppsflyerId = string.Empty;
                cpy.AppsflyerId = UserProto.AppsflyerId;

                if (!UserProto.HasGuestId)
                    UserProto.GuestId = string.Empty;
                cpy.GuestId = UserProto.GuestId;

                // Generated protobuf messages compare field by field, so any other changed field
                // makes this true.
                return !cpy.Build().Equals(UserProto.Build());
            }
        }

        /// <summary>
        /// After this IsDirty reads false until the next change, and the stored baseline lets
        /// OnLoad restore the same snapshot after a restart.
        /// </summary>
        public void Clean()
        {
            _lastSyncedUser = UserProto.Build();

            SetLocalUserData("LastSyncedGuestUser", UserProto);
        }

        /// <summary>
        /// Replaces the whole record and recomputes progression from the current level and the
        /// stored CurrentLevelMinExp.
        /// </summary>
        public void UpdateUserData(ProtocolBuffers.Data.User userData)
        {
            UserProto = userData.ToBuilder();
            UpdateUserProgression(User.Level, CurrentLevelMinExp);
        }

        public JackpotModel Jackpots
        {
            get
            {
                // Created on first read; setting null just makes the next read create a fresh
                // model.
                _jackpots = _jackpots ?? new JackpotModel();
                return _jackpots;
            }
            set
            {
                _jackpots = value;
            }
        }

        public UserModel User
        {
            get
            {
                _userModel = _userModel ?? new UserModel();
                return _userModel;
            }
            set
            {
                _userModel = value;
            }
        }

        /// <summary>
        /// Load assigns _userProto through this setter before any of its own reads, so the nested
        /// reads inside Load do not call Load again.
        /// </summary>
        public ProtocolBuffers.Data.User.Builder UserProto
        {
            get
            {
                if(_userProto == null)
                    Load();
                return _userProto;
            }
            set
            {
                _userProto = value;
            }
        }

        public string SessionId { get; set; } = String.Empty;

        /// <summary>
        /// Defaults to "UserData" (guest) and writes that default back, so the PlayerPrefs key
        /// exists from the first read on; the setter also writes through.
        /// </summary>
        private string CurrentUserKey
        {
            get
            {
                if(string.IsNullOrEmpty(_currentUserKey))
                {
                    if(PlayerPrefs.HasKey("CurrentUserType"))
                        _currentUserKey = PlayerPrefs.GetString("CurrentUserType");
                    else
                    {
                        _currentUserKey = "UserData";
                        PlayerPrefs.SetString("CurrentUserType", _currentUserKey);
                    }
                }
                return _currentUserKey;
            }
            set
            {
                _currentUserKey = value;
                PlayerPrefs.SetString("CurrentUserType", _currentUserKey);
            }
        }

        /// <summary>
        /// Uses the Facebook picture when there is one, otherwise loads the bundled default sprite
        /// once and caches it.
        /// </summary>
        public Sprite UserProfilePicture
        {
            get
            {
                if (FacebookHelper.Instance.ProfilePicture != null)
                    return FacebookHelper.Instance.ProfilePicture;
                else
                {
                    if(_userDefaultProfilePicture == null)
                        _userDefaultProfilePicture = Resources.Load<Sprite>("Sprites/default_profile");
                    return _userDefaultProfilePicture;
                }
            }
        }

        public bool IsGuest
        {
            get
            {
                // Any stored key other than "UserData", not only "FacebookUserData", reads as not
                // guest.
                return CurrentUserKey == "UserData";
            }
            set
            {
                if(value)
                    CurrentUserKey = "UserData";
                else
                    CurrentUserKey = "FacebookUserData";
            }
        }

        /// <summary>
        /// Kept in PlayerPrefs as a 32-bit float, so values above 16,777,216 can come back rounded,
        /// e.g. 16,777,217 reads as 16,777,216.
        /// </summary>
        public double CurrentLevelMinExp
        {
            get { return PlayerPrefs.GetFloat("CurrentLevelMinExp", 0); }
            set { PlayerPrefs.SetFloat("CurrentLevelMinExp", (float)value); }
        }
        public double NextLevelMinExp
        {
            get { return PlayerPrefs.GetFloat("NextLevelMinExp", 0); }
            set { PlayerPrefs.SetFloat("NextLevelMinExp", (float)value); }
        }

        public int CurrentBet
        {
            get
            {
                // A null BetSteps or an index at or past the end yields a bet of 0 instead of
                // throwing.
                if(BetSteps == null || BetSteps.Length <= CurrentBetIndex)
                    return 0;
                return BetSteps[CurrentBetIndex];
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Targets one twentieth of the balance and takes the largest step not above it. With
        /// balance 10,000 and steps {100, 250, 1000}, the target is 500, the step is 250, and the
        /// index is 1. If no step fits, or the balance is 0, the index is 0.
        /// </summary>
        private int GetDefaultBetIndex()
        {
            var currentBalance = User.CurrentBalance;

            if(currentBalance.Equals(0))
                return 0;

            var initialBetValue = (int)User.CurrentBalance / 20;

            var initialBet      = GetClosestBetValue(initialBetValue);

            int indexByDefaultBet = BetSteps.ToList().IndexOf(initialBet);

            return indexByDefaultBet != -1 ? indexByDefaultBet : 0;
        }

        private int GetClosestBetValue(int targetBet)
        {
            List<int> validBets = BetSteps.Where(bet => bet <= targetBet).ToList();

            // Returns 0 when every step is above the target, which maps to index 0 in
            // GetDefaultBetIndex unless 0 is itself a step.
            return validBets.Count != 0 ? validBets.Max() : 0;
        }

        public int GetLevelupBonus()
        {
            return GetLevelupBonus(User.Level);
        }

        /// <summary>
        /// Looks up the progression tier covering the level and applies (level +
        /// LevelBonusAddition) * LevelBonusMultiplier.
        /// </summary>
        public int GetLevelupBonus(int level)
        {
            var progressionData = GetLevelDataByUserLevel(level);

            return CalculateLevelupBonus(level, progressionData);
        }

        public void SetBetSteps(int[] steps)
        {
            // The index is reset only on the first call. Later calls keep the old index, so a
            // shorter new array can make CurrentBet return 0.
            bool init = BetSteps == null;
            BetSteps = steps;

            if (init)
                CurrentBetIndex = 0;
        }

        public bool IsDailyBonusReady()
        {
            return Helpers.Helpers.HasTimeEnded(GetDailyBonusRemainingTime());
        }

        /// <summary>
        /// Adds 24 hours to the time remaining, so this tests whether 48 hours have passed since
        /// the last collection. Collected 30 hours ago: the remaining time is -6h, plus 24h gives
        /// 18h, so it has not ended.
        /// </summary>
        public bool IsDailyBonusExpired()
        {
            var passedTime = GetDailyBonusRemainingTime();
            passedTime = passedTime + TimeSpan.FromHours(24);

            return Helpers.Helpers.HasTimeEnded(passedTime);
        }

        /// <summary>
        /// Last collection plus 24 hours, minus now; this turns negative once the wait is over.
        /// </summary>
        public TimeSpan GetDailyBonusRemainingTime()
        {
            var lastCollectTime = Helpers.Helpers.ConvertDateTime(UserProto.LastDailyBonusCollectTime);
            var resetCollectTime = lastCollectTime + TimeSpan.FromHours(24);
            var currentTime = Helpers.Helpers.GetCurrentTime();
            
            return resetCollectTime - currentTime;
        }

        public bool IsHourlyBonusReady()
        {
            return Helpers.Helpers.HasTimeEnded(GetHourlyBonusRemainingTime());
        }

        public TimeSpan GetHourlyBonusRemainingTime()
        {
            var gameData = GameProperties.Instance.GameData.Bonus;
            var lastCollectTime = Helpers.Helpers.ConvertDateTime(UserProto.LastHourlyBonusCollectTime);
            // The wait length comes from HourlyBonusInterval in game data, in hours.
            var resetCollectTime = lastCollectTime + TimeSpan.FromHours(gameData.HourlyBonusInterval);
            var currentTime = Helpers.Helpers.GetCurrentTime();
            return resetCollectTime - currentTime;
        }

        public TimeSpan GetHourlyBonusPassedTime()
        {
            var lastCollectTime = Helpers.Helpers.ConvertDateTime(UserProto.LastHourlyBonusCollectTime);
            var currentTime = Helpers.Helpers.GetCurrentTime();
            return currentTime - lastCollectTime;
        }

        public TimeSpan GetDailyBonusPassedTime()
        {
            var lastCollectTime = Helpers.Helpers.ConvertDateTime(UserProto.LastDailyBonusCollectTime);
            var currentTime = Helpers.Helpers.GetCurrentTime();
            return currentTime - lastCollectTime;
        }


        public void ResetDailyBonusTime()
        {
            UserProto.LastDailyBonusCollectTime = Helpers.Helpers.ConvertDateTime(Helpers.Helpers.GetCurrentTime());
        }

        public void ResetDailyBonusAmount()
        {
            UserProto.NextDailyBonusAmount = 0;
        }

        /// <summary>
        /// Stores now, or now plus the offset when it is non-zero. A positive offset pushes the
        /// next hourly bonus later and a negative one brings it earlier. The hourly amount is also
        /// refilled from game data.
        /// </summary>
        public void ResetHourlyBonusTime(TimeSpan offset = new TimeSpan())
        {
            var currentTime = Helpers.Helpers.GetCurrentTime();

            UserProto.LastHourlyBonusCollectTime = Helpers.Helpers.ConvertDateTime(currentTime);

            // A zero TimeSpan, the default, means no offset.
            if(offset != new TimeSpan())
                UserProto.LastHourlyBonusCollectTime = Helpers.Helpers.ConvertDateTime(currentTime.Add(offset));

            UserProto.NextHourlyBonusAmount = GameProperties.Instance.GameData.Bonus.HourlyBonusAmount;
        }

        public void Sync(bool levelUpCheck = false)
        {
            //The game does not sync with the sync manager. The function stays for possible later use.
        }

        public void SyncUserMoney()
        {
            //The game does not sync with the sync manager. The function stays for possible later use.
        }

        /// <summary>
        /// Remembers the level, recomputes progression, and on a level gain pays the summed bonus,
        /// saves, requests a LEVELUP sync, shows the level-up dialog and sends the analytics
        /// events. The top bar is refreshed either way.
        /// </summary>
        public void SyncUserExperience(bool levelUpCheck = true)
        {
            int prevLevel = User.Level;
            UpdateUserProgression(User.Level, CurrentLevelMinExp);

            if (levelUpCheck && User.Level > prevLevel)
            {
                int bonus = 0;
                // Sums the bonus of each level left behind; going from level 3 to 5 pays
                // GetLevelupBonus(3) + GetLevelupBonus(4).
                for (int i = prevLevel; i < User.Level; i++)
                {
                    bonus += GetLevelupBonus(i);
                }

                GenericSingleton<MoneySyncManager>.Instance.AddBalance(bonus);
                // The record is written locally before the LEVELUP sync is requested.
                Save();
                GenericSingleton<SyncManager>.Instance.Sync(ProtocolBuffers.Data.UserMessage.Types.Reason.LEVELUP);

                GameManager.Instance.TopBar.UpdateUserLevel();
                DialogManager.Instance.ShowNewDialog(new LevelupOpenDialogPayload(bonus:bonus, level:User.Level), false);

                GenericSingleton<AnalyticsManager>.Instance.SendEvent(AnalyticsManager.EventNames.AchievedLevel,        data: GenericSingleton<AnalyticsManager>.Instance.GetAchievedLevelEventData(bonus));
                GenericSingleton<AnalyticsManager>.Instance.SendEvent(AnalyticsManager.EventNames.BonusCollected,        data: GenericSingleton<AnalyticsManager>.Instance.GetBonusEventData("levelup",bonus));
            }

            GameManager.Instance.TopBar.UpdateTopbarExperience();
            GameManager.Instance.TopBar.UpdateUserLevel();
        }

        public void Save(bool updateServer = false)
        {
            // Always writes under "UserData", whatever CurrentUserKey holds; a server sync is
            // requested only when updateServer is true.
            SetLocalUserData("UserData", UserProto);

            if(updateServer)
                GenericSingleton<SyncManager>.Instance.Sync(ProtocolBuffers.Data.UserMessage.Types.Reason.OTHER);
        }

        public void Load()
        {
            // A stored Facebook record is copied, with its snapshot, into the guest keys
            // "UserData" and "LastSyncedGuestUser", and the Facebook keys are deleted. This move
            // happens once; later loads take the "UserData" branch.
            if(CurrentUserKey == "FacebookUserData" && PlayerPrefs.HasKey("FacebookUserData"))
            {
                LogMessage.Log("Loading local FB user...", LogMessage.LogType.Info);
                UserProto = GetLocalUserData("FacebookUserData");
                _lastSyncedUser = GetLocalUserData("LastSyncedFacebookUser").Build();

                SetLocalUserData("UserData", UserProto);
                SetLocalUserData("LastSyncedGuestUser", _lastSyncedUser.ToBuilder());

                PlayerPrefs.DeleteKey("FacebookUserData");
                PlayerPrefs.DeleteKey("LastSyncedFacebookUser");
            }
            else if(PlayerPrefs.HasKey("UserData"))
            {
                LogMessage.Log("Loading local user...", LogMessage.LogType.Info);
                UserProto = GetLocalUserData("UserData");
            }
            else
                GenerateNewUser();

			// Runs after every branch, including the one that generates a new user.
			OnLoad ();
        }

		/// <summary>
		/// Clears AppsflyerId and recomputes progression from level 1 with a minimum of 0. It then
		/// sets the baseline to the current state, or to the stored "LastSyncedGuestUser" snapshot
		/// when one exists.
		/// </summary>
		private void OnLoad(){
			UserProto.AppsflyerId = string.Empty;
            UpdateUserProgression();
            _lastSyncedUser = UserProto.Build();

            if(PlayerPrefs.HasKey("LastSyncedGuestUser"))
                _lastSyncedUser = GetLocalUserData("LastSyncedGuestUser").Build();

			// Tags crash reports with the admin flag as a string.
			Fabric.Crashlytics.Crashlytics.SetKeyValue ("IsAdmin", Helpers.Helpers.IsAdmin ().ToString ());
		}

        public void OnFacebookLogin()
        {
            // There are three cases: no stored id attaches the current token's id, a different id
            // starts a freshly generated user with the new id, and the same id changes nothing.
            // OnLoad runs in every case.
            if(string.IsNullOrEmpty(UserProto.FbId))
            {
                //Connected to a new FB account
                LogMessage.Log("Updating FB id", LogMessage.LogType.Info);
                UserProto.FbId = AccessToken.CurrentAccessToken.UserId;
                SetLocalUserData("UserData", UserProto);
            }
            else
            {
                if(UserProto.FbId != AccessToken.CurrentAccessToken.UserId)
                {
                    //Switched accounts - need to generate a new user
                    LogMessage.Log("User switched FB account, generating new user", LogMessage.LogType.Info);
                    GenerateNewUser();
                    UserProto.FbId = AccessToken.CurrentAccessToken.UserId;
                    SetLocalUserData("UserData", UserProto);
                }
            }

            OnLoad();
        }

        public bool IsFTD()
        {
            // True while the lifetime purchase count is zero.
            return UserProto.Statistics.LifeTimePurchaseCount == 0;
        }

        public string GetSyncDataString()
        {
            string results = string.Empty;

            results += string.Format("{0}: {1}", "Sync Number", UserProto.SyncNumber);
            // Reading IsDirty here has the same side effect of filling missing fields with empty
            // strings.
            results += Environment.NewLine + string.Format("{0}: {1}", "IsDirty", IsDirty);
            results += Environment.NewLine + string.Format("{0}: {1}", "IsSyncPending", GenericSingleton<SyncManager>.Instance.IsSyncPending);

            return results;
        }

        /// <summary>
        /// Parses the JSON string stored under the key and merges it into an empty builder; fields
        /// absent from the JSON keep their defaults.
        /// </summary>
        public ProtocolBuffers.Data.User.Builder GetLocalUserData(string dataKey)
        {
            var json = PlayerPrefs.GetString(dataKey);

            JsonFormatReader jsonReader = JsonFormatReader.CreateInstance(json);
            ProtocolBuffers.Data.User.Builder userDataBuilder = ProtocolBuffers.Data.User.CreateBuilder();
            jsonReader.Merge(userDataBuilder);

            return userDataBuilder;
        }

        private void GenerateNewUser()
        {
            LogMessage.Log("Generating default user...", LogMessage.LogType.Info);
            UserProto = GetDefaultUserData();

            // One new GUID becomes both GuestId and Uid.
            UserProto.GuestId = UserProto.Uid = System.Guid.NewGuid().ToString();
            UserProto.Sid = SessionId;

			// Starts the hourly timer now, so a new user's first hourly bonus comes one full
			// interval later.
			ResetHourlyBonusTime ();
            UserProto.NextHourlyBonusAmount = GameProperties.Instance.GameData.Bonus.HourlyBonusAmount;
        }

        /// <summary>
        /// Timestamps are the string form of the minimum DateTime, far before any current time, and
        /// the hourly amount of 750 is replaced by the game-data value in GenerateNewUser.
        /// </summary>
        private ProtocolBuffers.Data.User.Builder GetDefaultUserData()
        {
            var userData = ProtocolBuffers.Data.User.DefaultInstance.ToBuilder();
            userData.Credits = 0;
            userData.Xp = 0;
            userData.LastDailyBonusCollectTime = default(DateTime).ToString();
            userData.NextDailyBonusAmount = -1;
            userData.LastHourlyBonusCollectTime = default(DateTime).ToString(); 
            userData.NextHourlyBonusAmount = 750;
            userData.LastUpdateTime = default(DateTime).ToString();
            return userData;
        }

        /// <summary>
        /// Builds the message, serializes it to JSON and stores it as a PlayerPrefs string under
        /// the key.
        /// </summary>
        private void SetLocalUserData(string dataKey, ProtocolBuffers.Data.User.Builder userData)
        {
            JsonFormatWriter jsonWriter = JsonFormatWriter.CreateInstance();
            jsonWriter.WriteMessage(userData.Build());

            PlayerPrefs.SetString(dataKey, jsonWriter.ToString());
        }

        /// <summary>
        /// This is the experience needed to go from this level to the next. With LevelupXPAddition
        /// 4 and LevelupXPMultiplier 100, level 1 needs (1 + 4) * 100 = 500.
        /// </summary>
        public long CalculateNeededExperienceForLevel(int level)
        {
            var progressionData = GetLevelDataByUserLevel(level);

            return (level + progressionData.LevelupXPAddition) * progressionData.LevelupXPMultiplier;
        }

        /// <summary>
        /// Walks levels forward until the experience falls inside [CurrentLevelMinExp,
        /// NextLevelMinExp). With needs of 500, 600 and 700 and 1200 XP from level 1, the minimum
        /// goes 0 → 500 → 1100 and the next goes 500 → 1100 → 1800, ending at level 3. Reaching a
        /// threshold exactly counts as the next level.
        /// </summary>
        private void UpdateUserProgression(int level = 1, double currentLevelMinExp = 0)
        {
            User.Level = level;

            CurrentLevelMinExp = currentLevelMinExp;

            // A stored minimum above the current experience cannot belong to this player, so
            // progression restarts from level 1.
            if(currentLevelMinExp > User.CurrentXP)
            {
                //Something is wrong - start from beginning
                User.Level = 1;
                CurrentLevelMinExp = 0;
            }
            NextLevelMinExp = CurrentLevelMinExp + CalculateNeededExperienceForLevel(User.Level);

            while(NextLevelMinExp <= User.CurrentXP)
            {
                CurrentLevelMinExp += CalculateNeededExperienceForLevel(User.Level);
                User.Level += 1;
                NextLevelMinExp += CalculateNeededExperienceForLevel(User.Level);
            }
        }

        /// <summary>
        /// With LevelBonusAddition 0 and LevelBonusMultiplier 100, level 5 gives 500.
        /// </summary>
        private int CalculateLevelupBonus(int level, ProtocolBuffers.Data.ProgressionData progressionData)
        {
            return (level + progressionData.LevelBonusAddition) * progressionData.LevelBonusMultiplier;
        }

        /// <summary>
        /// Sorts a copy of the tiers by Level and scans from the top for the highest tier whose
        /// Level is at most the given level; with tiers at 1, 10 and 50, level 12 uses tier 10. A
        /// level below every tier logs an error and returns null.
        /// </summary>
        public ProtocolBuffers.Data.ProgressionData GetLevelDataByUserLevel(int level)
        {
            List<ProtocolBuffers.Data.ProgressionData> progressionList = GameProperties.Instance.GameData.ProgressionList.ToList();
            progressionList.Sort((ProtocolBuffers.Data.ProgressionData x, ProtocolBuffers.Data.ProgressionData y) => { return x.Level.CompareTo(y.Level); });

            for(int i = progressionList.Count - 1; i >= 0; i--)
            {
                if(level >= progressionList[i].Level)
                    return progressionList[i];
            }

            LogMessage.Log(string.Format("Could not find progression data data for current user level ({0})", level), LogMessage.LogType.Error);
            return null;
        }

        #endregion
    }
}
