/*
 * Runs one bet-range tournament per component. BeginTournamentTimer or BeginRestoredTurnamentTimer
 * builds TournamentData, and the host then feeds it spin events and per-frame
 * UpdateTournamentTimer calls. The user's points rise in HandleSpinStartRequest and the bots'
 * points rise in the timer, and UpdateUsersPositions re-ranks everyone after each change. At zero
 * the timer stops and saves the finished state; SaveTournamentState can also be called at any
 * time, and CanRestoreLastTournament and the restore path read that JSON back. Apart from the
 * guarded methods, everything that touches TournamentData needs one of the two Begin calls first.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using Assets.Scripts.MessengerPayloads;
using Assets.Scripts.ScriptableDataObjects;
using BRIRENEX.Common.Serialization.Json;
using UnityEngine;

namespace Asset.Scripts
{
    /// <summary>
    /// A timed tournament for the bets from BetMin to BetMax: the user and a field of bots collect
    /// points (the credits they bet) until the time runs out; the bar shows the user's place. Its
    /// state is saved on the device so that a tournament still running can be taken up again.
    /// </summary>
    public class BestVegasTournament : MonoBehaviour
    {
        /// <summary>
        /// Doubles as the tournament's Id and as the suffix of SaveKey, so each rank keeps its own
        /// saved state.
        /// </summary>
        public int Rank;
        public int BetMin;
        public int BetMax;
        public long Prize;
        public long DurationSeconds = 3600;
        /// <summary>
        /// Sizes both TournamentData.Users and _botTimers, and is read only when a tournament is
        /// created.
        /// </summary>
        public int BotsCount = 9;
        public TournamentVisualData Visuals;

        private TournamentBarManager _bar;
        /// <summary>
        /// Starts empty rather than null so that CreateTournament's Length check works when
        /// SetAvatars was never called.
        /// </summary>
        private Sprite[] _avatars = new Sprite[0];
        private bool _isTimerRunning;
        /// <summary>
        /// Holds the milliseconds since each bot last bet, index-aligned with TournamentData.Users.
        /// Every CreateTournament replaces it.
        /// </summary>
        private double[] _botTimers;

        public LiveTournamentData TournamentData { get; private set; }
        public int TournamentRank { get { return Rank; } }
        public bool IsDisplayed { get; private set; }
        public bool IsCompleted { get { return TournamentData != null && TournamentData.IsComplete; } }
        public double TimeRemainingMilliseconds { get; private set; }

        /// <summary>
        /// Example: with Rank 2 the key is TournamentsKey followed by "2".
        /// </summary>
        private string SaveKey { get { return PlayerPrefsKeys.TournamentsKey + Rank; } }

        public void SetBar(TournamentBarManager bar)
        {
            _bar = bar;
        }

        public void SetAvatars(Sprite[] avatars)
        {
            _avatars = avatars;
        }

        /// <summary>
        /// Both ends are inclusive: with BetMin 10 and BetMax 50, bets of 10 and 50 count and 51
        /// does not.
        /// </summary>
        public bool CanHandleSpinStartRequest(int bet)
        {
            return bet >= BetMin && bet <= BetMax;
        }

        public void Show()
        {
            IsDisplayed = true;
            if (TournamentData != null)
            {
                UpdateUsersVisualStatistics();
            }
        }

        public void Hide()
        {
            IsDisplayed = false;
        }

        public void HandleSpinStartRequest(SpinStartPayload payload)
        {
            // Needs a created TournamentData. The bet adds to the points here, but positions
            // change only in HandleSpinEndRequest or on the next timer tick.
            TournamentData.CurrentUser.Points += payload.CurrentBet;
            TournamentData.CurrentUser.LastBetTime = Helpers.GetCurrentTime();
        }

        public void HandleSpinEndRequest(SpinEndPayload payload)
        {
            UpdateUsersPositions();
            UpdateUsersVisualStatistics();
        }

        /// <summary>
        /// True when a saved tournament of this rank is still running at the given time.
        /// </summary>
        public bool CanRestoreLastTournament(DateTime now)
        {
            // LoadSnapshot gives null when nothing was saved for this rank.
            var snapshot = LoadSnapshot();
            // The end time must be strictly later than now: a snapshot started 3000 s ago with
            // Duration 3600 is restorable, and one started 3600 s ago is not.
            return snapshot != null && !snapshot.IsWaitForNextSnapshot && snapshot.StartTime.AddSeconds(snapshot.Duration) > now;
        }

        public void BeginTournamentTimer()
        {
            CreateTournament(Helpers.GetCurrentTime());
            _isTimerRunning = true;
        }

        public void BeginRestoredTurnamentTimer()
        {
            // Call this only after CanRestoreLastTournament returned true; a null snapshot would
            // throw at snapshot.StartTime.
            var snapshot = LoadSnapshot();
            // Building from the saved start time makes the remaining time count from the original
            // start instead of restarting the clock.
            CreateTournament(snapshot.StartTime);
            // ApplyOn works on the freshly built data, so it must come after CreateTournament;
            // positions are then recomputed from whatever it set.
            snapshot.ApplyOn(TournamentData);
            UpdateUsersPositions();
            _isTimerRunning = true;
        }

        public void SuspendTournamentControllTimer()
        {
            _isTimerRunning = false;
        }

        public void ContinueTournamentControllTimer()
        {
            // Resumes only a tournament that exists and has not finished, so a resume after
            // completion leaves the timer off.
            _isTimerRunning = TournamentData != null && !IsCompleted;
        }

        public void SaveTournamentState()
        {
            if (TournamentData == null)
            {
                return;
            }
            var snapshot = LiveTournamentSuspendSnapshot.TakeSnapshot(TournamentData, TournamentData.StartTime);
            // The saved users are one snapshot per bot, in the order of TournamentData.Users.
            snapshot.Users = TournamentData.Users.Select(LiveTournamentUserSnapshot.TakeSnapshot).ToArray();
            PlayerPrefs.SetString(SaveKey, JsonMapper.Default.ToJson(snapshot));
            // Writes PlayerPrefs to disk now rather than at application quit.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Runs the clock, lets each bot bet at its own pace, and ends the tournament at zero.
        /// </summary>
        public void UpdateTournamentTimer(float deltaTime)
        {
            if (!_isTimerRunning)
            {
                return;
            }
            // deltaTime is in seconds: 0.02 s removes 20 ms, and the result never goes below 0.
            TimeRemainingMilliseconds = Math.Max(0, TimeRemainingMilliseconds - deltaTime * 1000);
            for (int i = 0; i < TournamentData.Users.Length; i++)
            {
                var bot = TournamentData.Users[i];
                // Every bot's timer grows by the same frame time, so each bot bets by its own
                // interval.
                _botTimers[i] += deltaTime * 1000;
                if (_botTimers[i] >= bot.SpinIntervalMiliseconds)
                {
                    // Resetting to 0 drops any time past the interval instead of carrying it over.
                    _botTimers[i] = 0;
                    // Unity's int Random.Range excludes its maximum, hence the +1: BetMin 10 and
                    // BetMax 50 give 10 to 50.
                    bot.Points += UnityEngine.Random.Range(BetMin, BetMax + 1);
                }
            }
            UpdateUsersPositions();

            if (TimeRemainingMilliseconds <= 0)
            {
                // Completion happens once: with _isTimerRunning false, later calls return at the
                // top.
                _isTimerRunning = false;
                TournamentData.IsComplete = true;
                SaveTournamentState();
            }
            // The bar is refreshed only while shown; Show refreshes it when it comes back.
            if (IsDisplayed)
            {
                UpdateUsersVisualStatistics();
            }
        }

        /// <summary>
        /// Places everyone by points (then wins, then balance), the leader first.
        /// </summary>
        public void UpdateUsersPositions()
        {
            // The current user is appended to the bots so that all are ranked together. ToList
            // makes a new list, so the sort leaves TournamentData.Users in its order.
            var everyone = TournamentData.Users.Concat(new[] { TournamentData.CurrentUser }).ToList();
            // List.Sort uses the users' own comparison and does not keep the order of equal users.
            everyone.Sort();
            for (int i = 0; i < everyone.Count; i++)
            {
                // Positions are 1-based: with 9 bots they run from 1 to 10.
                everyone[i].Position = i + 1;
            }
        }

        public void UpdateUsersVisualStatistics()
        {
            if (_bar == null || TournamentData == null)
            {
                return;
            }
            if (IsCompleted)
            {
                // A finished tournament shows the no-tournament view instead of the standings.
                _bar.ShowNoTournament(TournamentData, Visuals);
                return;
            }
            _bar.ShowTournament();
            _bar.ApplyTournamentVisualData(Visuals);
            _bar.UpdateVisualStatisitics(TournamentData, Visuals);
            // Example: 2400000 ms remaining becomes a 40-minute TimeSpan handed to FormatTime.
            _bar.TimeRemainingValueText.text = Helpers.FormatTime(TimeSpan.FromMilliseconds(TimeRemainingMilliseconds));
        }

        private void CreateTournament(DateTime startTime)
        {
            var userData = GenericSingleton<UserDataManager>.Instance;
            TournamentData = new LiveTournamentData
            {
                Id = Rank.ToString(),
                Rank = Rank,
                BetMin = BetMin,
                BetMax = BetMax,
                Prize = Prize,
                Duration = DurationSeconds,
                StartTime = startTime,
                CurrentUser = new LiveTournamentUser { Id = userData.SessionId, Name = "You", Picture = userData.UserProfilePicture },
                Users = new LiveTournamentUser[BotsCount]
            };
            for (int i = 0; i < BotsCount; i++)
            {
                TournamentData.Users[i] = new LiveTournamentUser
                {
                    Id = "bot" + i,
                    Name = "Player " + (i + 1),
                    SpinInterval = UnityEngine.Random.Range(2, 9),
                    Picture = _avatars.Length > 0 ? _avatars[i % _avatars.Length] : null
                };
            }
            _botTimers = new double[BotsCount];
            // Example: a tournament started 1200 s ago with DurationSeconds 3600 has 2400000 ms
            // left. A start older than the duration gives 0.
            TimeRemainingMilliseconds = Math.Max(0, (startTime.AddSeconds(DurationSeconds) - Helpers.GetCurrentTime()).TotalMilliseconds);
            // Ranks everyone before any bet, so each user has a position from the start.
            UpdateUsersPositions();
        }

        private LiveTournamentSuspendSnapshot LoadSnapshot()
        {
            return PlayerPrefs.HasKey(SaveKey) ? JsonMapper.Default.ToObject<LiveTournamentSuspendSnapshot>(PlayerPrefs.GetString(SaveKey)) : null;
        }
    }
}
