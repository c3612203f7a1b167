/*
 * Owns the scene's BestVegasTournament instances and routes game events to them. Awake checks the
 * serialized fields, loads bot avatar sprites from Resources, gives every tournament the shared
 * bar and avatars, and then subscribes to spin start, spin end, picture updates and bet changes,
 * all of which OnDestroy removes. The current bet decides which tournaments are shown, and spin
 * events act only on shown tournaments that are not completed. Timers advance every frame by
 * Time.deltaTime; HandleTournaments starts or restores them, and losing application focus saves
 * their state and suspends them. CurrentTournament is the first displayed tournament.
 */
using System;
using Assets.Scripts.Events;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.MessengerPayloads;
using Assets.Scripts.ScriptableDataObjects;
using Asset.Scripts;
using Object = UnityEngine.Object;
using ProtocolBuffers.Data;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using BRIRENEX.Common.Tasks.Timeout;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Assets.Scripts.Managers
{
    public class TournamentManager : MonoBehaviour
    {
        private const string DefaultBotAvatarsSpritePath = "Sprites/avatarsatlas";
        /// <summary>
        /// A Resources-relative folder; it can be overridden in the inspector and falls back to the
        /// default constant.
        /// </summary>
        [SerializeField] private string _botAvatarsSpritePath = DefaultBotAvatarsSpritePath;

        [SerializeField]
        private BestVegasTournament[] _tournaments;
        [SerializeField]
        private TournamentBarManager _tournamentBarManager;

        private Sprite[] _botAvatarSprites;
        /// <summary>
        /// True until the first OnApplicationFocus call, which is then ignored.
        /// </summary>
        private bool _firstFocus;
        /// <summary>
        /// Last focus value seen, so timers resume only when focus comes back after being lost.
        /// </summary>
        private bool _lastFocusState;

        private void Awake()
        {
            // Missing fields are only logged; later methods guard against a null tournament array
            // themselves.
            CheckMembers();
            InitializeMembers();
            SubscribeToPayloads();
        }

        private void Update()
        {
            UpdateTournaments();
        }

        private void OnDestroy()
        {
            Game.Messenger.Unsubscribe<SpinStartPayload>(OnSpinStartPayload);
            Game.Messenger.Unsubscribe<SpinEndPayload>(OnSpinEndPayload);
            Game.Messenger.Unsubscribe<UserPictureUpdatedPayload>(OnUserPictureUpdated);
            Events.Events.onBetChanged -= ShowTournamentByRank;
        }

        private void CheckMembers()
        {
            if (_tournaments == null || _tournaments.Length == 0)
            {
                LogMessage.Log("Tournaments are not set in tournament manager", LogMessage.LogType.Error);
            }

            if (_tournamentBarManager == null)
            {
                LogMessage.Log("Tournament bar manager is not set in tournament manager", LogMessage.LogType.Error);
            }
        }

        private void InitializeMembers()
        {
            _firstFocus = true;
            _lastFocusState = true;
            _botAvatarSprites = LoadBotAvatars(_botAvatarsSpritePath);
            // The bar check uses UnityEngine.Object's bool conversion, which is false for a
            // missing or destroyed object. When either member is missing, no tournament gets a bar
            // or avatars.
            if (_tournaments != null && _tournamentBarManager)
            {
                foreach (var tournamentItem in _tournaments)
                {
                    tournamentItem.SetBar(_tournamentBarManager);
                    tournamentItem.SetAvatars(_botAvatarSprites);
                }
            }
        }

        private void SubscribeToPayloads()
        {
            Game.Messenger.Subscribe<SpinStartPayload>(OnSpinStartPayload);
            Game.Messenger.Subscribe<SpinEndPayload>(OnSpinEndPayload);
            Game.Messenger.Subscribe<UserPictureUpdatedPayload>(OnUserPictureUpdated);
            Events.Events.onBetChanged += ShowTournamentByRank;
        }

        private void OnSpinStartPayload(SpinStartPayload payload)
        {
            if (_tournaments == null)
            {
                return;
            }

            foreach (var tournamentItem in _tournaments)
            {
                // A tournament that accepts the bet is shown even if it has completed, but only an
                // unfinished one processes the spin.
                if (tournamentItem.CanHandleSpinStartRequest(payload.CurrentBet))
                {
                    tournamentItem.Show();
                    if (!tournamentItem.IsCompleted)
                    {
                        tournamentItem.HandleSpinStartRequest(payload);
                    }
                }
                else
                {
                    tournamentItem.Hide();
                }
            }
        }

        private void OnSpinEndPayload(SpinEndPayload payload)
        {
            if (_tournaments == null)
            {
                return;
            }

            foreach (var tournamentItem in _tournaments)
            {
                // A spin end reaches only tournaments that are displayed and not completed, the
                // same ones that handled the spin start for the current bet.
                if (tournamentItem.IsDisplayed && !tournamentItem.IsCompleted)
                {
                    tournamentItem.HandleSpinEndRequest(payload);
                }
            }
        }

        private void OnUserPictureUpdated(UserPictureUpdatedPayload payload)
        {
            if (_tournaments == null)
            {
                return;
            }

            foreach (var tournamentItem in _tournaments)
            {
                if (!tournamentItem.IsCompleted)
                {
                    // Positions are recomputed for every unfinished tournament, but visuals are
                    // refreshed only for the one on screen.
                    tournamentItem.UpdateUsersPositions();
                    if (tournamentItem.IsDisplayed)
                    {
                        tournamentItem.UpdateUsersVisualStatistics();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same bet rule as spin start, without handling a spin; it runs on every bet
        /// change and from HandleTournaments.
        /// </summary>
        private void ShowTournamentByRank(int currentBet)
        {
            if (_tournaments == null)
            {
                return;
            }

            foreach (var tournamentItem in _tournaments)
            {
                if (tournamentItem.CanHandleSpinStartRequest(currentBet))
                {
                    tournamentItem.Show();
                }
                else
                {
                    tournamentItem.Hide();
                }
            }
        }

        private Sprite[] LoadBotAvatars(string pathToSprite)
        {
            // Loads every sprite stored under the given Resources path.
            return Resources.LoadAll<Sprite>(pathToSprite);
        }

        public void RestoreTournaments()
        {

        }

        public void HandleTournaments()
        {
            // If any tournament can restore, all tournaments take the restored timer path;
            // otherwise all start fresh timers.
            if (CanRestoreEatherOfTournaments())
            {
                BeginRestoredTurnamentTimers();
            }
            else
            {
                BeginTournamentTimers();
            }
            // Visibility is set last, from the bet currently stored in UserDataManager.
            ShowTournamentByRank(Infra.GenericSingleton<UserDataManager>.Instance.CurrentBet);
        }

        /// <summary>
        /// Expects _tournaments to be set. The loop stops at the first tournament that can restore,
        /// checked against the current time.
        /// </summary>
        private bool CanRestoreEatherOfTournaments()
        {
            var result = false;
            foreach (var tournamentItem in _tournaments)
            {
                result = tournamentItem.CanRestoreLastTournament(Helpers.Helpers.GetCurrentTime());
                if (result)
                {
                    break;
                }
            }
            return result;
        }

        private void ShowFirstTournament()
        {
            if (_tournaments == null || _tournaments.Length == 0)
            {
                return;
            }

            ShowTournamentByIndex(0);
        }

        /// <summary>
        /// Exactly the tournament at the given index is shown and the rest are hidden; an index
        /// outside the array hides them all.
        /// </summary>
        public void ShowTournamentByIndex(int index)
        {
            for (var i = 0; i < _tournaments.Length; i++)
            {
                if (i == index)
                {
                    _tournaments[i].Show();
                }
                else
                {
                    _tournaments[i].Hide();
                }
            }
        }

        private void BeginRestoredTurnamentTimers()
        {
            if (_tournaments == null)
            {
                return;
            }

            for (var i = 0; i < _tournaments.Length; i++)
            {
                _tournaments[i].BeginRestoredTurnamentTimer();
            }
        }

        private void BeginTournamentTimers()
        {
            if (_tournaments == null)
            {
                return;
            }

            for (var i = 0; i < _tournaments.Length; i++)
            {
                _tournaments[i].BeginTournamentTimer();
            }
        }

        private void UpdateTournaments()
        {
            if (_tournaments == null)
            {
                return;
            }

            for (var i = 0; i < _tournaments.Length; i++)
            {
                // Each tournament gets the last frame's duration in seconds.
                _tournaments[i].UpdateTournamentTimer(Time.deltaTime);
            }
        }

        /// <summary>
        /// Expects _tournaments to be set; it is also called when the application loses focus.
        /// </summary>
        public void SaveTournamentsStates()
        {
            foreach (var tournamentItem in _tournaments)
            {
                tournamentItem.SaveTournamentState();
            }
        }

        #region Application state handling

        public void OnApplicationFocus(bool focus)
        {
            // The first callback is skipped and its value is not recorded in _lastFocusState.
            if (_firstFocus)
            {
                _firstFocus = false;
                return;
            }

            // Timers resume only on a change from unfocused to focused. Every unfocused callback
            // saves state and then suspends timers, so the saved state is taken before the timers
            // stop.
            if (focus && !_lastFocusState)
            {
                ContinueTournamentTimers();
            }
            else if (!focus)
            {
                SaveTournamentsStates();
                SuspendTournamentTimers();
            }
            _lastFocusState = focus;
        }

        #endregion



        #region Public members

        /// <summary>
        /// Ready means at least one tournament is assigned.
        /// </summary>
        public bool IsReady()
        {
            if (_tournaments == null || _tournaments.Length == 0)
            {
                return false;
            }

            return true;
        }

        public BestVegasTournament[] Tournaments { get { return _tournaments; } }

        /// <summary>
        /// The first tournament whose IsDisplayed is true, or null when none is shown. It expects
        /// _tournaments to be set.
        /// </summary>
        public BestVegasTournament CurrentTournament
        {
            get
            {
                BestVegasTournament tournament = null;
                for (var i = 0; i < _tournaments.Length; i++)
                {
                    if (_tournaments[i].IsDisplayed)
                    {
                        tournament = _tournaments[i];
                        break;
                    }
                }

                return tournament;
            }
        }


        #endregion

        #region Debug members

        public String DataToString()
        {
            String data = String.Empty;

            // Without a displayed tournament, the method returns a fixed message instead of
            // dereferencing null.
            if (CurrentTournament == null)
                return "No current tournament info";

            data += String.Format("{0}: {1}", "Tournament Users", CurrentTournament.TournamentData.Users.Length + 1);
            data += Environment.NewLine + String.Format("{0}: {1}", "Rank", CurrentTournament.TournamentRank);
            data += Environment.NewLine + String.Format("{0}: {1}", "IsCompleted", CurrentTournament.IsCompleted);
            // The remaining milliseconds are cast to int and used as the millisecond part of a
            // TimeSpan, so 90000 becomes a 90-second span.
            data += Environment.NewLine + String.Format("{0}: {1}", "TimeRemaining", Helpers.Helpers.FormatTime(new TimeSpan(0, 0, 0, 0, (int)CurrentTournament.TimeRemainingMilliseconds)));
            data += Environment.NewLine + String.Format("{0}: {1}{2}{3}", "Current User", Environment.NewLine, CurrentTournament.TournamentData.CurrentUser, Environment.NewLine);
            data += Environment.NewLine + String.Format("{0}: {1}{2}{3}", "1st Place User", Environment.NewLine, CurrentTournament.TournamentData.GetUserByPosition(1), Environment.NewLine);
            data += Environment.NewLine + String.Format("{0}: {1}{2}{3}", "2nd Place User", Environment.NewLine, CurrentTournament.TournamentData.GetUserByPosition(2), Environment.NewLine);
            data += Environment.NewLine + String.Format("{0}: {1}{2}{3}", "3rd Place User", Environment.NewLine, CurrentTournament.TournamentData.GetUserByPosition(3), Environment.NewLine);
       
            return data;
        }

        #endregion

        #region Private members

        private void SuspendTournamentTimers()
        {
            foreach (var tournamentItem in _tournaments)
            {
                // Called after SaveTournamentsStates when focus is lost.
                tournamentItem.SuspendTournamentControllTimer();
            }
        }

        private void ContinueTournamentTimers()
        {
            foreach (var tournamentItem in _tournaments)
            {
                // Called only when focus returns after having been lost.
                tournamentItem.ContinueTournamentControllTimer();
            }
        }

        #endregion
    }
}
