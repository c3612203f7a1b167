/*
 * Plain data holders for local settings, user account state, notifications, live jackpots and live
 * tournaments. Most properties are mapped to JSON keys by JsonDataMember attributes, while members
 * marked JsonDataMemberIgnore hold values that have no key. LiveTournaments wraps a list of
 * LiveTournamentData, and each tournament holds LiveTournamentUser entries plus the local player
 * in CurrentUser; both tournament and user types sort in descending order through CompareTo.
 * LiveTournamentSuspendSnapshot copies a tournament's header and current user into its own
 * serializable form with TakeSnapshot, and ApplyOn later writes that state back onto a live
 * LiveTournamentData, so TakeSnapshot has to run first for any state to carry over.
 * TakeWaitForNextSnapshot builds a snapshot that sets only a flag.
 */
using System;
using System.Text;
using System.Collections.Generic;

using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    #region AppLocalData

    /// <summary>
    /// Local settings and bet values; each JsonDataMember key equals its property name.
    /// </summary>
    public class AppLocalData
    {
        #region Ctors

        public AppLocalData()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "SoundVolume")]
        public float SoundVolume { get; set; }

        [JsonDataMember(Name = "MusicVolume")]
        public float MusicVolume { get; set; }

        [JsonDataMember(Name = "RemoteServerAddress")]
        public string RemoteServerAddress { get; set; }

        [JsonDataMember(Name = "InstalledAppVersion")]
        public string InstalledAppVersion { get; set; }

        [JsonDataMember(Name = "InstallDate")]
        public DateTime InstallDate { get; set; }

        [JsonDataMember(Name = "UserPreviousBet")]
        public int UserPreviousBet { get; set; }

        [JsonDataMember(Name = "UserCurrentSavedBet")]
        public int UserCurrentSavedBet { get; set; }

        #endregion

        #region ToString Methods

        /// <summary>
        /// Writes one labelled line per property in declaration order. InstallDate uses DateTime's
        /// default format for the current culture, and a null string prints as an empty value after
        /// its label.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringToReturn = new StringBuilder();
            stringToReturn.AppendLine("SoundVolume: " + SoundVolume);
            stringToReturn.AppendLine("MusicVolume: " + MusicVolume);
            stringToReturn.AppendLine("RemoteServerAddress: " + RemoteServerAddress);
            stringToReturn.AppendLine("InstalledAppVersion: " + InstalledAppVersion);
            stringToReturn.AppendLine("InstallDate: " + InstallDate);
            stringToReturn.AppendLine("UserPreviousBet: " + UserPreviousBet);
            stringToReturn.AppendLine("UserCurrentSavedBet: " + UserCurrentSavedBet);

            return stringToReturn.ToString();
        }

        #endregion
    }

    #endregion

    #region BrandUserInfoJson

    /// <summary>
    /// Account state received as one object: balance, XP progress, level, daily bonus, timer bonus
    /// countdown, wheel data and a result code. The class only stores these values and neither
    /// derives nor checks any of them.
    /// </summary>
    [JsonDataContract]
    public class BrandUserInfoJson
    {
        #region Ctors

        public BrandUserInfoJson()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "CurrentBalance")]
        public double CurrentBalance { get; set; }

        [JsonDataMember(Name = "CurrentXP")]
        public double CurrentXP { get; set; }

        [JsonDataMember(Name = "CurrentLevelXpRequirement")]
        public double CurrentLevelXpRequirement { get; set; }

        [JsonDataMember(Name = "DailyBonusData")]
        public DailyBonusDataJson DailyBonusData { get; set; }

        [JsonDataMember(Name = "CurrentLevelName")]
        public string CurrentLevelName { get; set; }

        [JsonDataMember(Name = "NextXP")]
        public double NextXP { get; set; }

        [JsonDataMember(Name = "SecondsRemainingToCollectTimerBonus")]
        public Int64 SecondsRemainingToCollectTimerBonus { get; set; }

        [JsonDataMember(Name = "ResultCode")]
        public int ResultCode { get; set; }

        [JsonDataMember(Name = "TimerBonusCollected")]
        public int TimerBonusCollected { get; set; }

        /// <summary>
        /// Same key and WheelData array type as in DailyWheelCheatJson.
        /// </summary>
        [JsonDataMember(Name = "DailyWheel")]
        public WheelData[] DailyWheel { get; set; }
        #endregion
    }

    #endregion

    #region DailyWheelCheatJson

    /// <summary>
    /// Carries only the ResultCode and DailyWheel keys, which BrandUserInfoJson also declares with
    /// the same types.
    /// </summary>
    [JsonDataContract]
    public class DailyWheelCheatJson
    {
        #region Ctors

        public DailyWheelCheatJson()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "ResultCode")]
        public int ResultCode { get; set; }

        [JsonDataMember(Name = "DailyWheel")]
        public WheelData[] DailyWheel { get; set; }

        #endregion
    }

    #endregion

    #region DynamicDialogJson

    /// <summary>
    /// A result code plus the UserNotificationJson entries it lists.
    /// </summary>
    [JsonDataContract]
    public class DynamicDialogJson
    {
        #region Ctors

        public DynamicDialogJson()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "ResultCode")]
        public int ResultCode { get; set; }

        [JsonDataMember(Name = "UserNotifications")]
        public UserNotificationJson[] UserNotifications { get; set; }
        #endregion
    }
    #endregion

    #region UserNotificationJson

    /// <summary>
    /// One notification: numeric Type and Ordinal plus four URL strings. Nothing here sorts by
    /// Ordinal or interprets Type. The key strings mix URL and Url casing exactly as written.
    /// </summary>
    [JsonDataContract]
    public class UserNotificationJson
    {
        #region Ctors

        public UserNotificationJson()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "Type")]
        public int Type { get; set; }

        [JsonDataMember(Name = "Ordinal")]
        public int Ordinal { get; set; }

        [JsonDataMember(Name = "BackgroundURL")]
        public string BackgroundURL { get; set; }

        [JsonDataMember(Name = "CloseButtonURL")]
        public string CloseButtonURL { get; set; }

        [JsonDataMember(Name = "CloseOverButtonUrl")]
        public string CloseOverButtonUrl { get; set; }

        [JsonDataMember(Name = "ActionUrl")]
        public string ActionUrl { get; set; }
        #endregion
    }
    #endregion

    #region LiveJackpots

    /// <summary>
    /// Wrapper for the Jackpots list.
    /// </summary>
    [JsonDataContract]
    public class LiveJackpots
    {
        #region Ctors

        public LiveJackpots()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "Jackpots")]
        public List<LiveJackpotData> Jackpots { get; set; }

        #endregion
    }

    /// <summary>
    /// Bet range, prize, duration and start time of one live jackpot, plus OldPrize, which has no
    /// JSON key.
    /// </summary>
    public class LiveJackpotData
    {
        #region Ctors

        public LiveJackpotData()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "Id")]
        public string Id { get; set; }
        [JsonDataMember(Name = "Rank")]
        public int Rank { get; set; }
        [JsonDataMember(Name = "BetMin")]
        public int BetMin { get; set; }
        [JsonDataMember(Name = "BetMax")]
        public int BetMax { get; set; }
        [JsonDataMember(Name = "Prize")]
        public Int64 Prize { get; set; }
        [JsonDataMember(Name = "Duration")]
        public Int64 Duration { get; set; }
        [JsonDataMember(Name = "StartTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// This property is excluded from the JSON mapping and nothing in this class sets it. It
        /// starts at 0 and holds whatever prize value other code stores in it.
        /// </summary>
        [JsonDataMemberIgnore]
        public Int64 OldPrize { get; set; }

        /// <summary>
        /// The JSON key is spelled MexBetStep while the property is named MaxBetStep, so serialized
        /// data uses the key text and not the property name.
        /// </summary>
        [JsonDataMember(Name = "MexBetStep")]
        public int MaxBetStep { get; set; }

        #endregion

        #region ToString Methods

        /// <summary>
        /// Logs seven fields with lowercase labels. OldPrize and MaxBetStep are not included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringToReturn = new StringBuilder();
            stringToReturn.AppendLine("id: " + Id);
            stringToReturn.AppendLine("rank: " + Rank);
            stringToReturn.AppendLine("betMin: " + BetMin);
            stringToReturn.AppendLine("betMax: " + BetMax);
            stringToReturn.AppendLine("prize: " + Prize);
            stringToReturn.AppendLine("duration: " + Duration);
            stringToReturn.AppendLine("startTime: " + StartTime);

            return stringToReturn.ToString();
        }
        #endregion
    }

    #endregion

    #region LiveTournaments

    /// <summary>
    /// Because LiveTournamentData implements IComparable, Tournaments.Sort() orders this list by
    /// Rank from highest to lowest.
    /// </summary>
    [JsonDataContract]
    public class LiveTournaments
    {
        #region Ctors

        public LiveTournaments()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "Tournaments")]
        public List<LiveTournamentData> Tournaments { get; set; }

        #endregion
    }

    /// <summary>
    /// One tournament: header values, the listed Users, the local player in CurrentUser, and
    /// IsComplete, a flag with no JSON key.
    /// </summary>
    [JsonDataContract]
    public class LiveTournamentData : IComparable<LiveTournamentData>
    {
        #region Ctors

        public LiveTournamentData()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "Id")]
        public string Id { get; set; }

        [JsonDataMember(Name = "Rank")]
        public int Rank { get; set; }

        [JsonDataMember(Name = "BetMin")]
        public int BetMin { get; set; }

        [JsonDataMember(Name = "BetMax")]
        public int BetMax { get; set; }

        [JsonDataMember(Name = "Prize")]
        public Int64 Prize { get; set; }

        [JsonDataMember(Name = "Duration")]
        public Int64 Duration { get; set; }

        [JsonDataMember(Name = "StartTime")]
        public DateTime StartTime { get; set; }

        [JsonDataMember(Name = "Users")]
        public LiveTournamentUser[] Users { get; set; }

        [JsonDataMember(Name = "CurrentUser")]
        public LiveTournamentUser CurrentUser { get; set; }

        [JsonDataMemberIgnore]
        public bool IsComplete { get; set; }

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Returns CurrentUser when its Position matches, otherwise the first Users entry with that
        /// Position, otherwise null. CurrentUser is checked first, so it is returned even if a
        /// listed user has the same position. Both CurrentUser and Users must be non-null, or the
        /// member access throws NullReferenceException. Example: with Users at positions 1, 2 and 3
        /// and CurrentUser at 7, position 2 returns the second entry and position 9 returns null.
        /// </summary>
        public LiveTournamentUser GetUserByPosition(int position)
        {
            if (this.CurrentUser.Position == position)
            {
                return this.CurrentUser;
            }

            foreach (LiveTournamentUser user in this.Users)
            {
                if (user.Position == position)
                {
                    return user;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares other's Rank against this Rank, which reverses the usual order so that sorting
        /// puts the higher Rank first. For example, Rank 5 sorts before Rank 2, and equal ranks
        /// return 0. other must be non-null.
        /// </summary>
        public int CompareTo(LiveTournamentData other)
        {
            return other.Rank.CompareTo(this.Rank);
        }

        #endregion
    }
    /// <summary>
    /// One participant: the JSON values plus Picture, Machine and LastBetTime, which have no JSON
    /// key.
    /// </summary>
    [JsonDataContract]
    public class LiveTournamentUser : IComparable<LiveTournamentUser>
    {
        #region Ctors

        public LiveTournamentUser()
        {
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "Id")]
        public string Id { get; set; }

        [JsonDataMember(Name = "Name")]
        public string Name { get; set; }

        [JsonDataMember(Name = "Position")]
        public int Position { get; set; }

        [JsonDataMember(Name = "Points")]
        public Int64 Points { get; set; }

        [JsonDataMember(Name = "Wins")]
        public int Wins { get; set; }

        [JsonDataMember(Name = "Balance")]
        public double Balance { get; set; }

        /// <summary>
        /// Seconds between spins, which may be fractional; SpinIntervalMiliseconds converts it to
        /// milliseconds.
        /// </summary>
        [JsonDataMember(Name = "SpinInterval")]
        public double SpinInterval { get; set; }

        #endregion

        #region Wrappers

        [JsonDataMemberIgnore]
        public UnityEngine.Sprite Picture { get; set; }

        [JsonDataMemberIgnore]
        public MachineInfoJson Machine { get; set; }

        [JsonDataMemberIgnore]
        public DateTime LastBetTime { get; set; }

        /// <summary>
        /// Splits SpinInterval into whole seconds and a fraction, converts the fraction to whole
        /// milliseconds, and sums both through a TimeSpan. Example: 2.75 gives a fraction of 0.75
        /// and TimeSpan(0,0,0,2,750), which is 2750. For 1.2345 the result is 1234, because the int
        /// cast drops parts smaller than a millisecond.
        /// </summary>
        [JsonDataMemberIgnore]
        public double SpinIntervalMiliseconds
        {
            get
            {
                double fractionPart = this.SpinInterval - UnityEngine.Mathf.Floor((float)this.SpinInterval);
                TimeSpan interval = new TimeSpan(0, 0, 0, (int)this.SpinInterval, (int)(fractionPart * 1000));
                return interval.TotalMilliseconds;
            }
        }

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Sorts by Points descending, then Wins descending, then Balance descending, each time
        /// comparing other against this. Example: two users on 100 points with 3 and 5 wins tie on
        /// points, so the one with 5 wins sorts first. If points and wins are also equal, the
        /// higher Balance comes first. Returns 0 only when all three values match. other must be
        /// non-null.
        /// </summary>
        public int CompareTo(LiveTournamentUser other)
        {
            if (this.Points == other.Points)
            {
                if (this.Wins == other.Wins)
                {
                    return other.Balance.CompareTo(this.Balance);
                }
                else
                {
                    return other.Wins.CompareTo(this.Wins);
                }
            }
            return other.Points.CompareTo(this.Points);
        }

        #endregion

        #region ToString Methods

        /// <summary>
        /// Prints id, name, position, points and balance but not Wins or SpinInterval. The picture
        /// and machine lines appear only when those references are set.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringToReturn = new StringBuilder();
            stringToReturn.AppendLine("id: " + Id);
            stringToReturn.AppendLine("name: " + Name);
            stringToReturn.AppendLine("position: " + Position);
            stringToReturn.AppendLine("points: " + Points);
            stringToReturn.AppendLine("balance: " + Balance);
            if (this.Picture != null)
            {
                stringToReturn.AppendLine("picture: " + this.Picture.name);
            }
            if (this.Machine != null)
            {
                stringToReturn.AppendLine("machine: " + this.Machine.MachineName);
            }
            return stringToReturn.ToString();
        }
        #endregion
    }
    #endregion

    #region LiveTournamentSuspendSnapshot

    /// <summary>
    /// Serializable copy of part of a LiveTournamentData, restored onto a live object with ApplyOn.
    /// </summary>
    [JsonDataContract]
    public class LiveTournamentSuspendSnapshot
    {
        #region Ctors

        public LiveTournamentSuspendSnapshot()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets only IsWaitForNextSnapshot; every other member keeps its default. ApplyOn
        /// dereferences CurrentUser, which is null here, so check IsWaitForNextSnapshot before
        /// applying a snapshot of unknown origin.
        /// </summary>
        public static LiveTournamentSuspendSnapshot TakeWaitForNextSnapshot()
        {
            return new LiveTournamentSuspendSnapshot
            {
                IsWaitForNextSnapshot = true,
            };
        }

        /// <summary>
        /// Copies Id, Rank, Prize and Duration from data and snapshots data.CurrentUser. StartTime
        /// comes from the tournamentStartTime argument, not from data.StartTime. Users and
        /// SuspendedAtTime are not set here and stay null and DateTime.MinValue unless the caller
        /// assigns them. data and its CurrentUser must be non-null.
        /// </summary>
        public static LiveTournamentSuspendSnapshot TakeSnapshot(LiveTournamentData data, DateTime tournamentStartTime)
        {
            LiveTournamentSuspendSnapshot suspendedState = new LiveTournamentSuspendSnapshot
            {
                Id = data.Id,
                Rank = data.Rank,
                Prize = data.Prize,
                Duration = data.Duration,
                StartTime = tournamentStartTime,
                IsWaitForNextSnapshot = false,
            };

            suspendedState.CurrentUser = LiveTournamentUserSnapshot.TakeSnapshot(data.CurrentUser);

            return suspendedState;
        }

        /// <summary>
        /// Writes the header fields back first, then overwrites users by index, then the current
        /// user. BetMin, BetMax, IsComplete and each user's Picture, Machine and LastBetTime keep
        /// their existing values.
        /// </summary>
        public void ApplyOn(LiveTournamentData liveData)
        {
            liveData.Id = this.Id;
            liveData.Rank = this.Rank;
            liveData.Prize = this.Prize;
            liveData.Duration = this.Duration;
            liveData.StartTime = this.StartTime;
            // Walks the live array and stops at the first index the snapshot lacks. With 5 live
            // users and 3 snapshot users, entries 0 to 2 are overwritten and entries 3 and 4 are
            // kept. When Users is null, as after TakeSnapshot, the loop breaks at once.
            // liveData.Users must be non-null.
            for (int i = 0; i < liveData.Users.Length; i++)
            {
                if (this.Users != null && this.Users.Length > i)
                {
                    LiveTournamentUser liveUserData = liveData.Users[i];
                    LiveTournamentUserSnapshot snapshotUserData = this.Users[i];
                    ApplyUserStateToUserData(snapshotUserData, liveUserData);
                }
                else
                {
                    break;
                }
            }
            // Runs after the loop in every case, so both this.CurrentUser and liveData.CurrentUser
            // must be non-null.
            ApplyUserStateToUserData(this.CurrentUser, liveData.CurrentUser);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies the seven serialized fields onto the existing object in place instead of
        /// replacing it. Other references to toData therefore see the new values, and its fields
        /// that have no JSON key are kept.
        /// </summary>
        private void ApplyUserStateToUserData(LiveTournamentUserSnapshot fromState, LiveTournamentUser toData)
        {
            toData.Id = fromState.Id;
            toData.Name = fromState.Name;
            toData.Position = fromState.Position;
            toData.Points = fromState.Points;
            toData.Wins = fromState.Wins;
            toData.Balance = fromState.Balance;
            toData.SpinInterval = fromState.SpinInterval;
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "Id")]
        public string Id { get; set; }

        [JsonDataMember(Name = "Rank")]
        public int Rank { get; set; }

        [JsonDataMember(Name = "Prize")]
        public Int64 Prize { get; set; }

        [JsonDataMember(Name = "Duration")]
        public Int64 Duration { get; set; }

        [JsonDataMember(Name = "StartTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Neither TakeSnapshot nor ApplyOn sets or reads this value.
        /// </summary>
        [JsonDataMember(Name = "SuspendedAtTime")]
        public DateTime SuspendedAtTime { get; set; }

        [JsonDataMember(Name = "Users")]
        public LiveTournamentUserSnapshot[] Users { get; set; }

        [JsonDataMember(Name = "CurrentUser")]
        public LiveTournamentUserSnapshot CurrentUser { get; set; }

        [JsonDataMember(Name = "IsWaitForNextSnapshot")]
        public bool IsWaitForNextSnapshot { get; set; }

        #endregion
    }

    /// <summary>
    /// Serializable copy of the seven JSON fields of a LiveTournamentUser, without Picture, Machine
    /// or LastBetTime.
    /// </summary>
    [JsonDataContract]
    public class LiveTournamentUserSnapshot
    {
        #region Ctors

        public LiveTournamentUserSnapshot()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies field by field into a new object, so later changes to data do not alter the
        /// snapshot. data must be non-null.
        /// </summary>
        public static LiveTournamentUserSnapshot TakeSnapshot(LiveTournamentUser data)
        {
            return new LiveTournamentUserSnapshot
            {
                Id = data.Id,
                Name = data.Name,
                Position = data.Position,
                Points = data.Points,
                Wins = data.Wins,
                Balance = data.Balance,
                SpinInterval = data.SpinInterval
            };
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "Id")]
        public string Id { get; set; }

        [JsonDataMember(Name = "Name")]
        public string Name { get; set; }

        [JsonDataMember(Name = "Position")]
        public int Position { get; set; }

        [JsonDataMember(Name = "Points")]
        public Int64 Points { get; set; }

        [JsonDataMember(Name = "Wins")]
        public int Wins { get; set; }

        [JsonDataMember(Name = "Balance")]
        public double Balance { get; set; }

        [JsonDataMember(Name = "SpinInterval")]
        public double SpinInterval { get; set; }

        #endregion
    }

    #endregion
}
