/*
 * Runs one slot machine screen in Unity. It builds reel cells from the machine's symbol strips,
 * spins every reel when spin is pressed, posts the spin to the server and stops each reel at the
 * positions the reply gives. When the last reel reports its stop, OnFullStop chooses between
 * highlighting winning paylines, opening result dialogs (free spins, level-up, scatter, big win,
 * jackpot) or just settling the balance. A free-spin run is tracked through shared flags
 * (_freeSpiningStart, _freeSpiningActive, _shouldResumeFreeSpining) and _freeSpinCounter, and each
 * finished free spin chains into the next through finallizeResultDisplay or gotoNextFreeSpin.
 * Reel-set overrides from the server are held one spin ahead and swapped in at the start of the
 * following spin. Start reads _machineInfo, so Init must have run before Unity calls Start.
 */
using Assets.Dialogs.FreeSpinsDialog.Scripts;
using Assets.Dialogs.JackpotPreGameDialog.Scripts;
using Assets.Dialogs.JackpotWinDialog.Scripts;
using Assets.Dialogs.LevelupDialog.Scripts;
using Assets.Scripts.Analytics;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Events;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.MessengerPayloads;
using Assets.Scripts.Network;
using ProtocolBuffers.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fabric.Answers;
using Google.ProtocolBuffers;
using static StrengthGameWinDialog;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using UI;
using UI.Extensions;
using Assets.Scripts.Common.Analytics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers
{
    public class SlotManager : MonoBehaviour
    {
	    /// <summary>
	    /// Decides how scatters are handled. With Custom, any wheel-of-fortune response that has
	    /// available types marks the spin as a scatter win. In ShowWinningDialogs, Generic opens a
	    /// ScatterWinOpenPayload and any other value opens a pre-game dialog followed by a
	    /// DreamlandScatterDialogPayload.
	    /// </summary>
	    public ScaterType ScaterType;
		public Image Background; 
        public Image MainImage;
        /// <summary>
        /// Reels run left to right. Reel i gets the strip keyed i.ToString() in initReels and the
        /// stop position reelsPositions[i] in stopReels. The array length also sets how many
        /// OnSpinEnd reports OnReelStop waits for.
        /// </summary>
        public SlotReel[] Reels;
        /// <summary>
        /// ShowWinningLine instantiates this under WinningLinesParent once per winning-line index
        /// and reuses the copy through _lineInstances until the next spin destroys it.
        /// </summary>
        public UILineTextureRenderer WinningLinePrefab;
        public RectTransform WinningLinesParent;
        /// <summary>
        /// Target point for the particle flight from a visible jackpot cell in OnFullStop. When it
        /// is null, no particle payload is published and the jackpot update carries no cell list.
        /// </summary>
        public RectTransform JackpotHolder;
		

        /// <summary>
        /// Integer division drops the remainder: a bet of 250 over 20 lines gives 12. It only feeds
        /// the bottom-bar text in OnSpin. The amount sent to the server is computed separately
        /// there.
        /// </summary>
        private int BetPerLine
        {
            get
            {
                var user = GenericSingleton<UserDataManager>.Instance;
                var bet = user.CurrentBet;
                var lines = GenericSingleton<MachinesManager>.Instance.CurrentMachine.MaxPaylines;

                return bet / lines;
            }
        }
        
        /// <summary>
        /// Set by Init. Supplies the reel strips, paylines, jackpot ordinal, free-spin resume
        /// fields and the animation trigger prefix.
        /// </summary>
        private MachineInfoJson _machineInfo;
        private GameObject _visuals;
        /// <summary>
        /// Counts the reels that have reported OnSpinEnd during the current spin. It returns to 0
        /// in OnSpin and again once it reaches Reels.Length. ImmediateStop also uses it to pick
        /// which reel to stop.
        /// </summary>
        private int _currentSpinningReel;
        /// <summary>
        /// Stays -1 until Init. It then selects the bet steps and is sent as machineTier with every
        /// spin.
        /// </summary>
        private int _machineTier = -1;
        private SpinResultGenerator _resultGenerator;
        private bool _isAutoSpinActive;
        /// <summary>
        /// TotalWinAmount of the latest reply. Zero sends OnFullStop down the no-win branch unless
        /// free spins, a jackpot wheel or a level-up came with it.
        /// </summary>
        private long _totalWon;
        private bool _isRegisteredToEvents;
        /// <summary>
        /// Set when a stop-all is requested, and cleared at spin start and at full stop.
        /// </summary>
        private bool _immediateStopAll;
        /// <summary>
        /// Every line renderer created during the current spin. OnSpin destroys them before the
        /// next spin, and StopShowingWinningLine hides them all.
        /// </summary>
        private List<UILineTextureRenderer> _displayedLines = new List<UILineTextureRenderer>();
        /// <summary>
        /// Built in OnSpinResult. OnFullStop, the dialog code, the highlight code and
        /// finallizeResultDisplay all read it, so it only holds meaningful data after a successful
        /// reply.
        /// </summary>
        private SpinData _calculatedResult;
        private Dictionary<int, float> _currentCellOrderPos;
        private List<WinLine> _winningLines;
        /// <summary>
        /// Set when a paid spin wins free spins. ShowWinningDialogs clears it once it queues the
        /// free-spins dialog.
        /// </summary>
        private bool _freeSpiningStart;
        /// <summary>
        /// True during a free-spin run. OnSpin then uses _freeSpinBet, skips the balance deduction
        /// and skips the spin sound, and the spinType sent to the server becomes 2.
        /// </summary>
        private bool _freeSpiningActive;
        /// <summary>
        /// Set when a scatter or level-up dialog pauses a running free-spin run.
        /// finallizeResultDisplay reads it to restart the music and continue the run.
        /// </summary>
        private bool _shouldResumeFreeSpining;
        /// <summary>
        /// Free spins still to play. gotoNextFreeSpin decrements it before each free spin and ends
        /// the run when it is already 0.
        /// </summary>
        private int _freeSpinCounter;
        /// <summary>
        /// Running total of one free-spin run. OnFullStop adds each spin's win, and
        /// gotoNextFreeSpin shows and zeroes it when the run ends.
        /// </summary>
        private float _freeSpinTotalWon;
        /// <summary>
        /// Bet used for every spin of a run. It comes from the resume data in checkForFreeSpins, or
        /// from the current bet when a run is won.
        /// </summary>
        private float _freeSpinBet;
        private SoundManager.SoundType _currentSpinSound;
        /// <summary>
        /// Kept so that the next spin, or the end of a run, can stop the looping line highlight and
        /// reset the cells.
        /// </summary>
        private IEnumerator _winningSymbolsCoroutine;
        private IEnumerator _autoSpinCoroutine;
        private bool _spinStopStarted;
        private string _mainLogPrefix;
        private int _currentReelSet;
        private List<GameObject> _staticLines;
        private bool _isFastModeActive;
        /// <summary>
        /// Animator state names: the first plays on cells of a winning line, the second restores
        /// them.
        /// </summary>
        private const string WinCellAnimationKey = "Win";
        private const string DefaultCellAnimationKey = "Default";
        /// <summary>
        /// Keyed by position in _winningLines, not by payline id. Repeat calls to ShowWinningLine
        /// reactivate the same renderer instead of instantiating another.
        /// </summary>
        private Dictionary<int, UILineTextureRenderer> _lineInstances = new Dictionary<int, UILineTextureRenderer>();
        private List<Action> _dialogActions = new List<Action>();
        /// <summary>
        /// Jackpot values from the latest reply. OnFullStop publishes them together with any
        /// jackpot cell transform.
        /// </summary>
        private MachineJackpotDataJson[] _jackpotsData;
        /// <summary>
        /// Stop positions from the latest reply. A stop press uses them so reels land where the
        /// server said. While it is null or empty, every reel is quick-stopped at 0.
        /// </summary>
        private int[] _stoppingReelsPositions;

        /// <summary>
        /// Taken from the parent transform in Init. Receives the free-spin intro and return
        /// triggers.
        /// </summary>
        public Animator anim;
        
        private readonly int[] SpinAnimLengthsNomral = new[] { 40, 50, 60, 70, 80 };
        private readonly int[] SpinAnimLengthsFast = new[] { 10, 15, 20, 25, 30 };
        /// <summary>
        /// Reset at the start of each spin. When the stop press comes before the server reply,
        /// OnSpinResult does not schedule its own staggered stop.
        /// </summary>
        private bool _isStopPressed;
        
        /// <summary>
        /// Publishes the machine's jackpot data once so jackpot displays have values before the
        /// first spin.
        /// </summary>
        private void Start()
        {
            MessengerProvider.Default.Publish(new MachineJackpotsDataUpdatePayload(_machineInfo.JackpotsData));
        }

        /// <summary>
        /// Sets MachinesManager.CurrentMachine early because InitializeLog and BetPerLine read
        /// MaxPaylines from it. The reels must exist before the result generator and free-spin
        /// resume run. RegisterEvents is guarded by a flag; the two messenger subscriptions are
        /// removed again in OnDestroy.
        /// </summary>
        public void Init(MachineInfoJson machineData, GameObject visuals, int machineTier)
        {
            // The fast-mode start state is taken from whether the fast button's light is active.
            // After that, fastModeSwitch keeps it in sync.
            _isFastModeActive = GameManager.Instance.BottomBar.FastButtonLight.activeInHierarchy;
            _machineTier = machineTier;
            anim = transform.parent.GetComponent<Animator>();
            _machineInfo = machineData;
            _visuals = visuals;
            var dreamlandBehaviour = GetComponent<DreamlandBehaviour>();
            if (dreamlandBehaviour != null)
            {
                dreamlandBehaviour.MachineName = _machineInfo.MachineName;
            }

            GenericSingleton<MachinesManager>.Instance.CurrentMachine = machineData;
            
            // Set Bet Steps:
            var steppingValuesKey = $"RollerInfos/{_machineInfo.MachineName}_RollerInfo";
            var steppingAsset = Resources.Load<MachineRollerInfo>(steppingValuesKey);
            // Precondition: a roller-info asset must exist at that Resources path and must contain
            // an entry whose Tier equals machineTier.
            var betStepsForTier = steppingAsset.BetSteps.FirstOrDefault(bs => bs.Tier == machineTier).Steps;
            GenericSingleton<UserDataManager>.Instance.SetBetSteps(betStepsForTier);
            
            // Hooks the spin and stop buttons and each reel's OnSpinEnd. This must happen before
            // any spin so that OnReelStop can count the stops.
            RegisterEvents();
            PopulateBackgroundFromData();
            InitializeLog();
            ResetReels(machineData);
            GameManager.Instance.BottomBar.ResetBottomBar();
            _resultGenerator = new SpinResultGenerator(machineData);
            MessengerProvider.Default.Subscribe<FastButtonClickPayload>(fastModeSwitch);
            MessengerProvider.Default.Subscribe<GoingToLobbyPayload>(removeMachineVisuals);
            // Runs last among the set-up steps so that a resumed free-spin dialog only appears
            // once the reels and result generator exist.
            checkForFreeSpins();
			InitAudio();
		}

        /// <summary>
        /// On the way back to the lobby, destroys the machine visuals, stops all sounds and ends
        /// every coroutine on this component, including the ambient loop and any free-spin chain.
        /// Exceptions from the sound or coroutine calls are swallowed.
        /// </summary>
        private void removeMachineVisuals(GoingToLobbyPayload payload)
        {
			Destroy(_visuals);
	        try
	        {
				GameManager.Instance.Sound.StopAllSounds();
				StopAllCoroutines();
	        }
	        catch
	        {
	        }
        }

	    private void InitAudio()
	    {
		    StartCoroutine(PlayAmbientSound());
	    }

		/// <summary>
		/// Endless loop. It waits a whole number of seconds from 10 to 19 (the int overload of
		/// Random.Range excludes the maximum), then passes the five ambient sound types to
		/// PlaySound. It ends only when coroutines are stopped or the object goes away.
		/// </summary>
		private IEnumerator PlayAmbientSound()
		{
			while (true)
			{
				yield return new WaitForSeconds(UnityEngine.Random.Range(10, 20));
				GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.Ambient1, SoundManager.SoundType.Ambient2, SoundManager.SoundType.Ambient3, SoundManager.SoundType.Ambient4, SoundManager.SoundType.Ambient5);
			}
		}

	    /// <summary>
	    /// Only affects the stop timing chosen in OnSpinResult for later replies.
	    /// </summary>
	    private void fastModeSwitch(FastButtonClickPayload payload)
	    {
		    _isFastModeActive = payload.Active;
	    }

	    /// <summary>
	    /// Resumes a free-spin run the server reports as unfinished. Example: 20 bet lines at 50
	    /// gives a _freeSpinBet of 1000; with 3 played and 7 remaining, the bottom bar shows 10 in
	    /// total and 7 left. StartFreeSpinAnimation is handed to the dialog as its callback.
	    /// </summary>
	    private void checkForFreeSpins()
        {
            if (_machineInfo.FreeSpinsRemaining > 0)
            {
                _freeSpinBet = _machineInfo.FreeSpinsRemainingBetLines * _machineInfo.FreeSpinsRemainingBetAmount;
                GameManager.Instance.BottomBar.OnFreeSpinsStart(_freeSpinBet, _machineInfo.FreeSpinsPlayed + _machineInfo.FreeSpinsRemaining, _machineInfo.FreeSpinsRemaining);
                _freeSpiningActive = true;
                _freeSpinCounter = _machineInfo.FreeSpinsRemaining;
                _freeSpinTotalWon = _machineInfo.FreeSpinsRemainingTotalWinAmount;
	            // The running total is cast to int for the dialog, so any fraction is dropped.
	            var data = new FreeSpinsDialogPayload(DialogPriority.High, _freeSpinCounter, (int)(_freeSpinTotalWon), true, StartFreeSpinAnimation);
				DialogManager.Instance.ShowNewDialog(data); 
            }
        }

	    private void PopulateBackgroundFromData()
        {

        }

        /// <summary>
        /// Builds the log prefix, e.g. 1 payline gives "Playing 1 line" and 25 give "Playing 25
        /// lines". OnSpin appends the per-line bet to it.
        /// </summary>
        private void InitializeLog()
        {
            string linesStr = "line";
            if (GenericSingleton<MachinesManager>.Instance.CurrentMachine.MaxPaylines > 1)
                linesStr += "s";
            _mainLogPrefix = string.Format("Playing {0} {1}", GenericSingleton<MachinesManager>.Instance.CurrentMachine.MaxPaylines, linesStr);
        }

        bool _isShowingDialog = false;
        private bool _privateDebugInit;

        /// <summary>
        /// Clears the spin counters and flags before rebuilding every reel from the machine's
        /// default strips.
        /// </summary>
        private void ResetReels(MachineInfoJson machineInfo)
        {
            _currentSpinningReel = 0;
            _currentReelSet = 0;
            _isAutoSpinActive = false;
            _immediateStopAll = false;
            initReels(machineInfo.ReelSymbols, machineInfo.MachineName);
        }

        /// <summary>
        /// Strips are looked up by the reel index as a string, so keys must run "0", "1", … without
        /// gaps or the lookup throws KeyNotFoundException. Strips beyond Reels.Length are ignored,
        /// and reels without a strip keep their old cells.
        /// </summary>
        private void initReels(Dictionary<string, int[]> data, string machineName)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (i >= Reels.Length) break;

                List<ReelCellData> sprites = new List<ReelCellData>();

                for (int j = 0; j < data[i.ToString()].Length; j++)
                {
                    int currSymbol = data[i.ToString()][j];

                    // The sprite key joins the machine name and the symbol number with an
                    // underscore, e.g. symbol 7 on machine M gives "M_7".
                    string spriteKey = $"{machineName}_{currSymbol}";

                    var sprite = GenericSingleton<MachinesManager>.Instance.MachineVisualsFromJson[machineName].GetSymbolSprite(spriteKey);

                    var width = Reels[i].Transform.sizeDelta.x;
                    // Width is fixed by the reel and height keeps the sprite's aspect. A 200-wide
                    // reel with sprite bounds of 1.0 × 1.5 gives a 300-high cell.
                    var height = width * (sprite.bounds.size.y / sprite.bounds.size.x);

                    sprites.Add(new ReelCellData()
                    {
                        Position = j,
                        Size = new Vector2(width, height),
                        Image = sprite,
                        Ordinal = currSymbol,
                        IsJackpot = currSymbol == _machineInfo.JackpotOrdinal
                    });
                }

                Reels[i].Init(sprites);
            }
        }

        /// <summary>
        /// True only when no reel reports IsSpinning; with no reels it is true. OnSpin refuses to
        /// start a spin otherwise.
        /// </summary>
        public bool IsFullStopped
        {
            get { return Reels.Where(r => r.IsSpinning).ToList().Count == 0; }
        }

        /// <summary>
        /// Coroutine started by a spin press or by gotoNextFreeSpin. It clears the previous spin's
        /// lines and highlight, swaps in any pending reel-set override while the reels are still,
        /// deducts a paid bet locally, waits a frame, spins every reel and posts the spin. The
        /// reply continues in OnSpinResult. On a network failure the buttons reset and every reel
        /// quick-stops at position 0.
        /// </summary>
        IEnumerator OnSpin()
        {

            if (!IsFullStopped)
            {
                yield break;
            }
            foreach (var line in _displayedLines)
            {
                Destroy(line.gameObject);
            }
            _displayedLines.Clear();
            _lineInstances.Clear();
            GenericSingleton<SyncManager>.Instance.StopTimer();
            var userData = GenericSingleton<UserDataManager>.Instance;
            var moneySyncManager = GenericSingleton<MoneySyncManager>.Instance;
            var expSyncManager = GenericSingleton<ExperienceSyncManager>.Instance;

            // Free spins bet the fixed run bet instead of the player's current bet.
            var currentBet = !_freeSpiningActive ? userData.CurrentBet : _freeSpinBet;
            
            _currentSpinningReel = 0;
            _immediateStopAll = false;
            _isStopPressed = false;

            GameManager.Instance.Sound.StopSound(_currentSpinSound);

            if (!_freeSpiningActive)
                _currentSpinSound = GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.spin1, SoundManager.SoundType.spin2, SoundManager.SoundType.spin3);

            // The override is applied before Reels[i].Spin, so the new strips are in place when
            // the reels start moving.
            if (_nextSpinReelSetSymbolsOverride != null)
            {
                initReels(_nextSpinReelSetSymbolsOverride, _machineInfo.MachineName);
            }

            // Lets ShowAllWinningSymbols open this spin's dialogs exactly once.
            DialogsShown = false;
            if (_winningSymbolsCoroutine != null)
            {
                StopCoroutine(_winningSymbolsCoroutine);
                StopShowingWinningSymbols();
            }

            if (_autoSpinCoroutine != null)
            {
                StopCoroutine(_autoSpinCoroutine);
            }

            // Only paid spins are deducted at once so the display drops right away. The
            // authoritative value from TrueBalance replaces it in OnFullStop or
            // finallizeResultDisplay.
            if (!_freeSpiningActive)
                GenericSingleton<UserDataManager>.Instance.User.CurrentBalance -= currentBet;

            // Unity applies Destroy at the end of the frame, so the reels start only after the old
            // line objects are gone.
            yield return null;
            for (int i = 0; i < Reels.Length; i++)
            {
                Reels[i].Spin();
            }
            
            // Send Server Command 
            var data = new ParamList();
            data.Add("ver", "v3.4.0");
            data.Add("sessionid", GenericSingleton<UserDataManager>.Instance.SessionId);
            data.Add("id", GenericSingleton<MachinesManager>.Instance.CurrentMachine.MachineId);
            // 1 marks a paid spin and 2 a free spin.
            data.Add("spinType", !_freeSpiningActive ? 1 : 2);
            data.Add("lines", GenericSingleton<MachinesManager>.Instance.CurrentMachine.MaxPaylines);
            // Per-line amount: a 500 bet over 20 paylines sends 25. The division is not forced to
            // whole numbers here.
            data.Add("amount", (!_freeSpiningActive ? userData.CurrentBet : _freeSpinBet)
                / GenericSingleton<MachinesManager>.Instance.CurrentMachine.MaxPaylines);

            if (MissionsManager.Instance.IsCurrentEventItemMatchingChosenMachine)
            {
                // The Player Actually chose a machine to Boostify Event Item
                data.Add("EventItemId", MissionsManager.Instance.CurrentEventItemId);
            }

            data.Add("machineTier", _machineTier);
            GameManager.Instance.BottomBar.BottomTextBar.text = string.Empty;
            // Shows, e.g., "Playing 20 lines at 25 per line" while the reels spin.
            GameManager.Instance.BottomBar.TotalWonText.text = $"{_mainLogPrefix} at {BetPerLine} per line";
            // A successful reply goes to OnSpinResult; a thrown error shows a network error,
            // re-enables the buttons and quick-stops every reel at 0.
            ApiHandler.Post<SpinResultInfoJson>("BestJackpot/SlotServer/SpinSlot", data, 20)
                .Then(OnSpinResult)
                .Catch(ex =>
                {
                    ErrorManager.DisplayNetworkError(false, ex, "Spin Failed");
                    GameManager.Instance.BottomBar.ResetAllButtons();
                    for (int i = 0; i < Reels.Length; i++)
                    {
                        Reels[i].QuickStop(0);
                    }
                });
        }

        /// <summary>
        /// Waits the given whole seconds, processes the result as if it had just arrived, then
        /// publishes SpinResultReturnedPayload.
        /// </summary>
        private IEnumerator DoSomethingInAWhile(SpinResultInfoJson spinResultInfo, int wait)
        {
            yield return new WaitForSeconds(wait);

            OnSpinResult(spinResultInfo);

            MessengerProvider.Default.Publish(new SpinResultReturnedPayload(spinResultInfo));
        }

        /// <summary>
        /// Moves the reel-set overrides one step: the override applied at this spin's start becomes
        /// _thisSpinReelSetSymbolsOverride, and any new override from the reply waits for the next
        /// spin. On success it builds _calculatedResult, updates free-spin counts and schedules the
        /// staggered reel stop.
        /// </summary>
        private void OnSpinResult(SpinResultInfoJson info)
        {
            // _nextSpinReelSetSymbolsOverride was swapped into the reels in OnSpin, so it now
            // describes the spin being resolved and is cleared for the reply's own value.
            _thisSpinReelSetSymbolsOverride = _nextSpinReelSetSymbolsOverride;
            _nextSpinReelSetSymbolsOverride = null;
            
            var userData = GenericSingleton<UserDataManager>.Instance;

            // ResultCode 0 is the only success path. Any other code shows a warning with both
            // result codes and quick-stops the reels at 0.
            if (info.ResultCode == 0)
            {
                MissionsManager.Instance.UpdateMissions(info.MissionData, info.EventItemState);

                if (info.NextSpinReelSetSymbols != null)
                {
                    _nextSpinReelSetSymbolsOverride = info.NextSpinReelSetSymbols;
                }
	            _resultGenerator.ReelSetOveride = _thisSpinReelSetSymbolsOverride;
				// The last argument is true only when a free-spin run is active and this spin used
				// an override strip.
				_calculatedResult = _resultGenerator.CreateSpinResultFromJson(info, userData.CurrentBetIndex, _freeSpiningActive && _thisSpinReelSetSymbolsOverride != null);
                _calculatedResult.NewLevelNextLevelRequiredXP = info.NewLevelNextLevelRequiredXP;
                _calculatedResult.isLevelUp = info.IsNewLevelReached;
                _calculatedResult.CurrentXP = info.CurrentXP;
                _calculatedResult.NextLevelMinExp = info.NewLevelNextLevelRequiredXP;
                _calculatedResult.NewLevelName = info.NewLevelName;
                _calculatedResult.CurrentXP = info.CurrentXP;
                // For Custom scatters the wheel-of-fortune response alone decides the scatter win.
                // Generic scatter wins come from the generator.
                if (ScaterType == ScaterType.Custom)
                {
                    if (info.WheelOfFortuneResponse != null && info.WheelOfFortuneResponse.AvailableTypes != null && info.WheelOfFortuneResponse.AvailableTypes.Length > 0)
                    {
                        _calculatedResult.IsScatterWin = true;
                    }
                }
                
                var betToUse = userData.CurrentBet;

                // The cast to long drops any fraction of the win.
                _totalWon = (long)info.TotalWinAmount;

                if (info.LevelUpPrizeResponse != null)
                {
                    print("test");
                }
                
                // A paid spin that wins free spins starts a run with that count. A win during a
                // run adds to what is left, so 3 remaining plus 5 won gives 8.
                if (info.FreeSpinsWon > 0 && !_freeSpiningActive)
                {
                    _freeSpiningStart = true;
                    _freeSpinCounter = info.FreeSpinsWon;
                }
                else if (info.FreeSpinsWon > 0 && _freeSpiningActive)
                {
                    _freeSpinCounter += info.FreeSpinsWon;
                }
                
                _jackpotsData = info.JackpotsData;

                
                GameManager.Instance.BottomBar.ResetScore();
				// Kept so that a stop press during the wait still lands each reel on the server's
				// position.
				_stoppingReelsPositions = info.ReelsPositions;
	            if (!_freeSpiningActive)
		            GameManager.Instance.BottomBar.OnSpinResult();

                // When stop was already pressed, the reels are being stopped elsewhere, so no
                // second staggered stop is scheduled.
                if (_isStopPressed)
                {
                    return;
                }

                // Fast mode waits 0.2 s and then stops reels 0.2 s apart. Normal mode waits 1.5 s
                // and then 0.3 s apart, so with 5 reels the last stop call comes at 1.5 + 4 × 0.3
                // = 2.7 s.
                if (_isFastModeActive)
                {
                    StartCoroutine(stopReels(info.ReelsPositions, 0.2f, 0.2f));
                }
                else
                {
                    StartCoroutine(stopReels(info.ReelsPositions, 0.3f, 1.5f));
                }
            }
            else
            {
                ErrorManager.DisplayWarning("Spin Failed", new Exception("Error in sping. ResultCode: " + info.ResultCode + "; ResultSubCode: " + info.ResultSubCode), "OK", string.Empty, null);
                for (int i = 0; i < Reels.Length; i++)
                {
                    Reels[i].QuickStop(0);
                }
            }
        }

        /// <summary>
        /// Stops reel i at reelsPositions[i] in order, so the array needs at least Reels.Length
        /// entries. A wait follows every stop, the last one included.
        /// </summary>
        IEnumerator stopReels(int[] reelsPositions, float intervalBetweenStops, float delayedStopTime = 0)
        {
            yield return new WaitForSeconds(delayedStopTime);
            for (int i = 0; i < Reels.Length; i++)
            {
                Reels[i].QuickStop(reelsPositions[i]);
                yield return new WaitForSeconds(intervalBetweenStops);
            }
        }

		/// <summary>
		/// Marks the stop as pressed before stopping, so a reply arriving later does not start
		/// another stop sequence.
		/// </summary>
		void OnStop()
		{
            _isStopPressed = true;
			ImmediateStopAllReels();
		}

	    /// <summary>
	    /// Acts only while auto-spin is on. The loop keeps quick-stopping reel _currentSpinningReel
	    /// and only ends once every reel reports it is no longer spinning.
	    /// </summary>
	    public void ForceAutoSpinStop()
	    {
	        if (_isAutoSpinActive)
	        {
	            _isAutoSpinActive = false;
                ImmediateStopAllReels();
                while (ReelsSpinning()) { ImmediateStop(); }
	        }
	    }
        
        /// <summary>
        /// Unhooks the bottom-bar button handlers (only if the game manager and bar still exist)
        /// and both messenger subscriptions made in Init.
        /// </summary>
        private void OnDestroy()
        {
            if (GameManager.Instance != null && GameManager.Instance.BottomBar != null)
            {
                GameManager.Instance.BottomBar.OnSpinPress -= onSpinPress;
                GameManager.Instance.BottomBar.OnStopPress -= OnStop;
            }

            MessengerProvider.Default.Unsubscribe<FastButtonClickPayload>(fastModeSwitch);
            MessengerProvider.Default.Unsubscribe<GoingToLobbyPayload>(removeMachineVisuals);
        }

        void onSpinPress()
        {
            StartCoroutine(OnSpin());
        }

        /// <summary>
        /// The flag keeps handlers from being added twice if Init runs again on the same component.
        /// </summary>
        private void RegisterEvents()
        {
            if (!_isRegisteredToEvents)
            {
                GameManager.Instance.BottomBar.OnSpinPress += onSpinPress;
                GameManager.Instance.BottomBar.OnStopPress += OnStop;

                for (int i = 0; i < Reels.Length; i++)
                {
                    Reels[i].OnSpinEnd += OnReelStop;
                }

                _isRegisteredToEvents = true;
            }
        }

        // When quitting current machine
        void OnChangeSlot()
        {
            foreach (var reel in Reels)
            {
                reel.IsSpinning = false;
            }

            if (_winningSymbolsCoroutine != null)
            {
                StopCoroutine(_winningSymbolsCoroutine);
                StopShowingWinningSymbols();
            }

            _isAutoSpinActive = false;
            if (_autoSpinCoroutine != null)
            {
                StopCoroutine(_autoSpinCoroutine);
            }
        }

        /// <summary>
        /// Each reel's OnSpinEnd lands here. Only the report that brings the count to Reels.Length
        /// triggers OnFullStop; with 5 reels that is the fifth call.
        /// </summary>
        private void OnReelStop()
        {
            _currentSpinningReel++;

            if (_currentSpinningReel >= Reels.Length)
            {
                _currentSpinningReel = 0;
                _immediateStopAll = false;
                OnFullStop();
            }
        }

        /// <summary>
        /// Quick-stops only the reel at _currentSpinningReel, at position 0.
        /// </summary>
        private void ImmediateStop()
        {
            Reels[_currentSpinningReel].QuickStop(0);
        }

        /// <summary>
        /// With known stop positions it runs stopReels with no delay before or between stops.
        /// Before any reply has arrived, every reel is stopped at 0.
        /// </summary>
        private void ImmediateStopAllReels()
        {
            _immediateStopAll = true;
            
            if (_stoppingReelsPositions == null || _stoppingReelsPositions.Length == 0)
            {
                foreach (var reel in Reels)
                {
                    reel.QuickStop(0);
                }
            }
            else
            {
                StartCoroutine(stopReels(_stoppingReelsPositions, 0, 0));
            }
        }

        /// <summary>
        /// Polls every end of frame until no dialog is displayed, waits delayTime more, then runs
        /// OnSpin inline as a nested coroutine.
        /// </summary>
        private IEnumerator DelayedOnSpin(float delayTime = 1f)
        {
            while (DialogManager.Instance.IsDisplayingDialog())
            {
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(delayTime);
            yield return OnSpin();
        }

        /// <summary>
        /// Runs once per spin after the last reel stops. It reports a visible jackpot cell,
        /// publishes jackpot data, records XP unless a level-up dialog will do it, chooses a win
        /// presentation and then updates the free-spin state.
        /// </summary>
        void OnFullStop()
        {
            if (!_freeSpiningActive)
                GameManager.Instance.BottomBar.ResetAllButtons();
            
            // Only the first reel with a visible jackpot cell, and the first such cell in it, is
            // used, so jackpotCells has at most one entry.
            var spinningReel = Reels
                .FirstOrDefault(r => r.GetCells().Exists(c => c.Data.IsJackpot && c.IsVisible));
            List<Transform> jackpotCells = null;

            if (spinningReel != null && JackpotHolder != null)
            {
                var jackpotCell = spinningReel.GetCells().FirstOrDefault(c => c.Data.IsJackpot && c.IsVisible);
                if (jackpotCell != null)
                {
                    if (jackpotCells == null)
                    {
                        jackpotCells = new List<Transform>();
                    }
                    jackpotCells.Add(jackpotCell.transform);
                    var jackpotRect = jackpotCell.GetComponent<RectTransform>();
                    MessengerProvider.Default.Publish(new ParticlesMovementPayload()
                    {
                        From = jackpotRect.position,
                        To = JackpotHolder.position
                    });
                }
            }
            
            MessengerProvider.Default.Publish(new MachineJackpotsDataUpdatePayload(_jackpotsData, jackpotCells));
            
            GameManager.Instance.BottomBar.StopButton.interactable = false;
            // A level-up defers the XP update to the level dialog's callback, so the level data is
            // updated once the dialog completes.
            if (!_calculatedResult.isLevelUp)
            {
                updateLevelAfterSpin();
            }

	        // Custom analytics events are logged for jackpot wheel wins and for level-ups together
	        // with the new level name.
	        if (_calculatedResult.IsJackpotWheelGame)
				Answers.LogCustom("Won Jackpot", null);

	        if(_calculatedResult.isLevelUp)
		        Answers.LogCustom("Level up", new Dictionary<string,object> { { "level", _calculatedResult.NewLevelName } } );

			if (_totalWon > 0 || _freeSpiningStart || _calculatedResult.IsJackpotWheelGame || _calculatedResult.isLevelUp)
            {
	            GameManager.Instance.Sound.StopSound(_currentSpinSound);
                GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.win_small, 1.0f);

                // Scatter wins open dialogs directly. Line wins are highlighted first, and the
                // highlight coroutine opens the dialogs about a second later. Other wins open
                // dialogs at once.
                if (_calculatedResult.IsScatterWin)
                {
                    ShowWinningDialogs();
                }
                else if (_calculatedResult.WinningLinesJson.Length > 0)
                {
                    ShowWinningSymbols();
                }
                else
                {
                    ShowWinningDialogs();
                }

                StartCoroutine(GameManager.Instance
                    .BottomBar.WaitAndStopWinSound());
            }
            else
            {
                // No-win path: the spin sound fades, the texts clear and the balance is set from
                // the server's TrueBalance.
                GameManager.Instance.Sound.StopSound(_currentSpinSound, 0.5f);
                GameManager.Instance.BottomBar.BottomTextBar.text = string.Empty;
                GameManager.Instance.BottomBar.TotalWonText.text = string.Empty;
                if (!_freeSpiningActive) {
					GameManager.Instance.BottomBar.ResetAllButtons();
				}

	            GenericSingleton<UserDataManager>.Instance.User.CurrentBalance = _calculatedResult.TrueBalance;
            }

	        // _freeSpiningStart is still set here only when dialogs were deferred to the highlight
	        // coroutine; if ShowWinningDialogs already ran, it has been cleared.
	        if (_freeSpiningStart)
	        {
				_freeSpiningActive = true;
			}
			else if (_freeSpiningActive)
			{
				// In a run, a spin that won nothing moves straight to the next free spin. A
				// winning spin moves on later through finallizeResultDisplay, once its
				// presentation ends.
				if (_totalWon == 0)
				{
					gotoNextFreeSpin();
				}
				_freeSpinTotalWon += _totalWon;
			}
			else if (_isShowingDialog)
			{
				_isShowingDialog = false;
			}
        }

        /// <summary>
        /// Set by ShowWinningDialogs and cleared in OnSpin, so the highlight coroutine opens a
        /// spin's dialogs only once.
        /// </summary>
        bool DialogsShown;

		/// <summary>
		/// Ranks the outcomes to pick which single dialog carries finallizeResultDisplay as its
		/// close callback; the other dialogs open without it. Example: a level-up together with a
		/// big win gives order 2, so the level dialog finalizes and the big-win dialog opens
		/// plainly.
		/// </summary>
		private void ShowWinningDialogs()
        {
            DialogsShown = true;

            var dialogSequenceOrder = 0;
            //0 - none, 1 - 1st free spins,  2 - levelup, 3 - scatter/big/mega, 4 - jackpot
            if (_freeSpiningStart)
            {
                dialogSequenceOrder = 1;
            }
            else if (_calculatedResult.isLevelUp)
            {
                dialogSequenceOrder = 2;
            }
            else if (_calculatedResult.IsScatterWin && ScaterType == ScaterType.Generic || (_calculatedResult.IsMegaWin || _calculatedResult.IsBigWin))
            {
                dialogSequenceOrder = 3;
            }
            else if (_calculatedResult.IsJackpotWheelGame)
            {
                dialogSequenceOrder = 4;
            }

            if (dialogSequenceOrder != 0)
            {
                _isShowingDialog = true;
            }
            // A plain win outside free spins, with none of these flags, finalizes at once without
            // any dialog.
            if (!_calculatedResult.isLevelUp && !_calculatedResult.IsBigWin &&
                !_calculatedResult.IsMegaWin && !_freeSpiningActive && !_freeSpiningStart &&
                !_calculatedResult.IsScatterWin && !_calculatedResult.IsJackpotWheelGame && !_calculatedResult.IsDoubleWheel)
	        {
				finallizeResultDisplay();
			} else {
                if (_calculatedResult.IsJackpotWheelGame)
                {
					// The jackpot dialog finalizes only when the jackpot is the top-ranked
					// outcome.
					if (dialogSequenceOrder == 4) {
						DialogManager.Instance.ShowNewDialog(new JackpotWinDialogPayload(_calculatedResult.JackpotWinAmount, _calculatedResult.JackpotWinName, finallizeResultDisplay), false);   
					} else {
						DialogManager.Instance.ShowNewDialog(new JackpotWinDialogPayload(_calculatedResult.JackpotWinAmount, _calculatedResult.JackpotWinName), false);   
					}
				}

				if (_calculatedResult.IsDoubleWheel)
				{
				    // The wheel list needs at least two entries: index 0 is the outer wheel and
				    // index 1 the inner. The wheel dialog opens from the pre-game dialog's
				    // callback, and no finalize callback is passed.
				    var outerWheelIndex = 0;
				    var innerWheelIndex = outerWheelIndex == 0 ? 1 : 0;
                    var outerWheel = _calculatedResult.WheelOfFortuneResponeList[outerWheelIndex];
				    var innerWheel = _calculatedResult.WheelOfFortuneResponeList[innerWheelIndex];
                    DialogManager.Instance.ShowNewDialog(new JackpotPreGameDialogPayload(DialogPriority.Normal, null, () =>
                    {
                        DialogManager.Instance.ShowNewDialog(new DiscoWheelOpenPayload(_machineInfo.MachineName, outerWheel, innerWheel), false);
                    }), false);
                }
                else if (_calculatedResult.IsScatterWin)
                {
                    if (ScaterType == ScaterType.Generic)
                    {
                        // A Generic scatter during a run pauses the run and its music.
                        // _shouldResumeFreeSpining lets finallizeResultDisplay restart it
                        // afterwards.
                        if (_freeSpiningActive)
                        {
                            _freeSpiningActive = false;
                            _shouldResumeFreeSpining = true;
                            GameManager.Instance.Sound.StopSound(SoundManager.SoundType.free_spins);
                        }
                        if (dialogSequenceOrder == 3)
                        {
                            DialogManager.Instance.ShowNewDialog(new ScatterWinOpenPayload(DialogPriority.Normal, _machineInfo.MachineName, _calculatedResult.ScatterWinData, finallizeResultDisplay), false);
                        }
                        else
                        {
                            DialogManager.Instance.ShowNewDialog(new ScatterWinOpenPayload(DialogPriority.Normal, _machineInfo.MachineName, _calculatedResult.ScatterWinData), false);
                        }
                    }
                    else
                    {
                        // On the spin that starts free spins, the scatter dialog gets no finalize
                        // callback; the free-spins dialog queued below leads on from there.
                        if (_freeSpiningStart)
                        {
                            DialogManager.Instance.ShowNewDialog(new JackpotPreGameDialogPayload(DialogPriority.Normal, null, () =>
                            {
                                DialogManager.Instance.ShowNewDialog(
                                    new DreamlandScatterDialogPayload(
                                        _machineInfo.MachineName + "ScatterDialog",
                                        _calculatedResult.WheelOfFortuneResponse.WheelPrize,
                                        _calculatedResult.WheelOfFortuneResponse.BetMultiplier,
                                        _calculatedResult.WheelOfFortuneResponse.AvailableValues,
                                        _calculatedResult.WheelOfFortuneResponse.SelectedIndex
                                    ), false);
                            }), false);
                        }
                        else
                        {
                            if (_freeSpiningActive)
                            {
                                _freeSpiningActive = false;
                                _shouldResumeFreeSpining = true;
                                GameManager.Instance.Sound.StopSound(SoundManager.SoundType.free_spins);
                            }
                            DialogManager.Instance.ShowNewDialog(new JackpotPreGameDialogPayload(DialogPriority.Normal, null, () =>
                            {
                                DialogManager.Instance.ShowNewDialog(
                                    new DreamlandScatterDialogPayload(
                                        _machineInfo.MachineName + "ScatterDialog",
                                        _calculatedResult.WheelOfFortuneResponse.WheelPrize,
                                        _calculatedResult.WheelOfFortuneResponse.BetMultiplier,
                                        _calculatedResult.WheelOfFortuneResponse.AvailableValues,
                                        _calculatedResult.WheelOfFortuneResponse.SelectedIndex,
                                        finallizeResultDisplay
                                    ), false);
                            }), false);
                        }
                    }

                }
				else if (_calculatedResult.IsMegaWin || _calculatedResult.IsBigWin)
				{
				    // Big and mega wins inside a run skip the dialog and finalize at once, which
				    // continues to the next free spin.
				    if (_freeSpiningActive)
				    {
                        finallizeResultDisplay();
				    }
				    else
				    {
				        if (dialogSequenceOrder == 3)
				        {
				            DialogManager.Instance.ShowNewDialog(new BigWinOpenPayload(DialogPriority.Normal, _totalWon, finallizeResultDisplay), false);
				        }
				        else
				        {
				            DialogManager.Instance.ShowNewDialog(new BigWinOpenPayload(DialogPriority.Normal, _totalWon), false);
				        }

				    }
				}

	            // Any games unlocked by this spin are published for other listeners.
	            if (_calculatedResult.GamesOpenedId != null && _calculatedResult.GamesOpenedId.Count > 0)
	            {
	                MessengerProvider.Default.Publish(new MachineUnlockPayload(_calculatedResult.GamesOpenedId));
	            }

	            if (_calculatedResult.isLevelUp)
				{
				    // A level-up pauses a running free-spin run in the same way as a Generic
				    // scatter.
				    if (_freeSpiningActive)
				    {
                        _freeSpiningActive = false;
                        _shouldResumeFreeSpining = true;
                        GameManager.Instance.Sound.StopSound(SoundManager.SoundType.free_spins);
                    }
                    var dialogAction = new Action(() =>
				    {
				        // With a prize response the level dialog is shown; otherwise a
				        // strength-game dialog wraps a level payload. When the level-up ranks
				        // first, both add finalize before the XP update. int.Parse needs
				        // NewLevelName to be numeric or it throws FormatException.
				        if (_calculatedResult.LevelUpPrizeResponse != null)
				        {
				            if (dialogSequenceOrder == 2)
				            {
				                DialogManager.Instance.ShowNewDialog(new LevelupOpenDialogPayload(_calculatedResult.GamesOpenedId, int.Parse(_calculatedResult.NewLevelName), (int) _calculatedResult.NewLevelBonus, _machineInfo.MachineName, _machineInfo.MachineId, () =>
				                {
				                    finallizeResultDisplay();
				                    updateLevelAfterSpin();
				                }, _calculatedResult.LevelUpPrizeResponse), false);
				            }
				            else
				            {
				                DialogManager.Instance.ShowNewDialog(new LevelupOpenDialogPayload(_calculatedResult.GamesOpenedId, int.Parse(_calculatedResult.NewLevelName), (int) _calculatedResult.NewLevelBonus, _machineInfo.MachineName, _machineInfo.MachineId, () =>
				                {
				                    updateLevelAfterSpin();
				                }, _calculatedResult.LevelUpPrizeResponse), false);
				            }
				        }
				        else if (dialogSequenceOrder == 2)
				        {
				            DialogManager.Instance.ShowNewDialog(new StrengthGameWinOpenPayload(_calculatedResult.NewLevelBonus, () =>
				            {
				                finallizeResultDisplay();
				                updateLevelAfterSpin();
				            }, new LevelupOpenDialogPayload(null, int.Parse(_calculatedResult.NewLevelName), (int) _calculatedResult.NewLevelBonus)), false);
				        }
				        else
				        {
				            DialogManager.Instance.ShowNewDialog(new StrengthGameWinOpenPayload(_calculatedResult.NewLevelBonus, () =>
				            {
				                updateLevelAfterSpin();
				            }, new LevelupOpenDialogPayload(null, int.Parse(_calculatedResult.NewLevelName), (int) _calculatedResult.NewLevelBonus)), false);
				        }
                    });

                    dialogAction();
				}

                // Starting a run locks its bet to the current bet and queues the free-spins dialog
                // at low priority, with StartFreeSpinAnimation as its callback.
                if (_freeSpiningStart)
				{
					_freeSpiningStart = false;
					_freeSpinBet = GenericSingleton<UserDataManager>.Instance.CurrentBet;
                    DialogManager.Instance.ShowNewDialog(new FreeSpinsDialogPayload(DialogPriority.Low, _freeSpinCounter, (int)_freeSpinTotalWon, false, StartFreeSpinAnimation), false);
				}

				// Inside a run with no ranked dialog, nothing else will finalize, so it is done
				// here to continue the run.
				if (_freeSpiningActive && dialogSequenceOrder == 0) {
					finallizeResultDisplay();
				}
			}
		}

	    /// <summary>
	    /// Stores the new XP. On a level-up it shifts the thresholds: with a min of 500 and a next
	    /// of 1000, a level-up requiring 2500 leaves a min of 1000 and a next of 2500, and the
	    /// level becomes the parsed NewLevelName.
	    /// </summary>
	    private void updateLevelAfterSpin()
	    {
	        var userData = GenericSingleton<UserDataManager>.Instance;

            userData.User.CurrentXP = _calculatedResult.CurrentXP;
	        if (_calculatedResult.isLevelUp)
	        {
	            userData.CurrentLevelMinExp = userData.NextLevelMinExp;
	            userData.NextLevelMinExp = _calculatedResult.NewLevelNextLevelRequiredXP;
                userData.User.Level = int.Parse(_calculatedResult.NewLevelName);
                userData.User.CurrentXP = _calculatedResult.CurrentXP;
	        }
        }
		

		/// <summary>
		/// Ends a spin's presentation. Buttons reset only when no run is active or paused. The
		/// balance comes from TrueBalance and the bottom text shows the spin's win. An active or
		/// paused run is reactivated (its music resumed if it was paused) and moves to its next
		/// spin.
		/// </summary>
		private void finallizeResultDisplay()
		{
			if (!_freeSpiningActive && !_shouldResumeFreeSpining) {
                GameManager.Instance.BottomBar.ResetAllButtons();
			}

            GenericSingleton<UserDataManager>.Instance.User.CurrentBalance = _calculatedResult.TrueBalance;
            GameManager.Instance.BottomBar.BottomTextBar.text = StringFormatHelper.FormatMoneyOverThreshold(_calculatedResult.TotalWon);

			if (_freeSpiningActive || _shouldResumeFreeSpining)
			{
                if (_shouldResumeFreeSpining)
                {
                    GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.free_spins, 1.0f);
                }
                _freeSpiningActive = true;
                _shouldResumeFreeSpining = false;
				gotoNextFreeSpin();
			}
		}

        /// <summary>
        /// Rebind returns the animator to its default state so the intro trigger, the machine's
        /// prefix followed by "IntroFreeSpins", starts cleanly. The bottom bar gets the counter as
        /// both total and remaining.
        /// </summary>
        private void StartFreeSpinAnimation()
        {
            _freeSpiningActive = true;
            anim.Rebind();
            anim.SetTrigger($"{_machineInfo.Info.FreeSpinsAnimationTriggerPrefix}IntroFreeSpins");
            GameManager.Instance.BottomBar.OnFreeSpinsStart(GenericSingleton<UserDataManager>.Instance.CurrentBet, _freeSpinCounter, _freeSpinCounter);

			MessengerProvider.Default.Publish(new FreeSpinsStartPatload());
		}

		/// <summary>
		/// Queues the machine's default strips as the next spin's override, so normal reels return
		/// after any free-spin strips.
		/// </summary>
		public void OnFreeSpinsExitAnimation()
		{
			_nextSpinReelSetSymbolsOverride = _machineInfo.ReelSymbols;
			MessengerProvider.Default.Publish(new FreeSpinsEndPatload());
			Debug.Log("Free spins exit animation ended");
		}

		/// <summary>
		/// Checks every frame until the given Animation stops playing, then starts the winning-line
		/// highlight.
		/// </summary>
		IEnumerator WaitForAnimation(Animation animation)
        {
            do
            {
                yield return null;
            } while (animation.isPlaying);

            ShowWinningSymbols();
        }

        /// <summary>
        /// Builds one WinLine per winning line with Ordinal set to its LineID, so _winningLines
        /// indices match WinningLinesJson indices, which ShowWinningLine relies on for its text.
        /// Coordinates on a reel past Reels.Length, and rows with no image, are skipped.
        /// </summary>
        private void ShowWinningSymbols()
        {
            _winningLines = new List<WinLine>(_calculatedResult.WinningLinesJson.Length);
            for (int i = 0; i < _calculatedResult.WinningLinesJson.Length; i++)
            {
                _winningLines.Add(new WinLine(0)
                {
                    Ordinal = _calculatedResult.WinningLinesJson[i].LineID
                });
            }

            for (int i = 0; i < _calculatedResult.WinningLinesJson.Length; i++)
            {
                _winningLines[i].Images = new List<Image>(_calculatedResult.WinningLinesJson[i].WinningSymbolsIndices.Length);
                for (int j = 0; j < _calculatedResult.WinningLinesJson[i].WinningSymbolsIndices.Length; j++)
                {
                    var currCoordinates = _calculatedResult.WinningLinesJson[i].WinningSymbolsIndices[j];
                    if (currCoordinates.Reel >= Reels.Length) continue;
                    var image = Reels[currCoordinates.Reel].GetImageAtIndex(currCoordinates.Row);
                    if (image == null) continue;

                    _winningLines[i].Images.Add(image);
                }
            }

            _winningSymbolsCoroutine = ShowAllWinningSymbols();
            StartCoroutine(_winningSymbolsCoroutine);
        }

        /// <summary>
        /// Returns the keys ordered by their float value, highest first. For each sorted value the
        /// dictionary is scanned for keys holding it.
        /// </summary>
        List<int> SortCellsDictionaryByValue()
        {
            List<int> list = new List<int>();
            List<float> valueList = new List<float>();
            foreach (KeyValuePair<int, float> entry in _currentCellOrderPos)
            {
                valueList.Add(entry.Value);
            }
            valueList.Sort();
            valueList.Reverse();
            foreach (float i in valueList)
            {
                foreach (KeyValuePair<int, float> entry in _currentCellOrderPos)
                {
                    if (i.Equals(entry.Value))
                    {
                        list.Add(entry.Key);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Shows every line at once with the line-wins total. It reads WinningLinesJson[0], so it
        /// needs at least one line, which OnFullStop checks first. With one line or during free
        /// spins it waits 1 s, opens dialogs if needed and ends with the lines still shown.
        /// Otherwise it opens the dialogs and cycles until stopped: with 3 lines the order is 0, 1,
        /// 2, all, 0, …
        /// </summary>
        IEnumerator ShowAllWinningSymbols()
        {
            float lineWin = _calculatedResult.WinningLinesJson[0].WinAmount;
            int lineMainIndex = _calculatedResult.WinningLinesJson[0].LineID;
            GameManager.Instance.BottomBar.BottomTextBar.text = StringFormatHelper.FormatMoneyOverThreshold((long)_calculatedResult.LineWinsTotal);
            GameManager.Instance.BottomBar.TotalWonText.text = "Total Won";
            for (int i = 0; i < _winningLines.Count; i++)
            {
                // Each ShowWinningLine call overwrites the text with its own line text, so "Total
                // Won" is restored after every call.
                ShowWinningLine(i);
                GameManager.Instance.BottomBar.TotalWonText.text = "Total Won";
            }
            yield return null;

            if (_winningLines.Count == 1 || _freeSpiningActive)
            {
                if (_calculatedResult.IsJackpotWin)
                {
                    GameManager.Instance.BottomBar.BottomTextBar.text = "JACKPOT!!!";
                }
                yield return new WaitForSeconds(1f);

                if (!DialogsShown)
                {
                    ShowWinningDialogs();
                }
			}
            else
            {
                yield return new WaitForSeconds(1f);
                if (!DialogsShown)
                {
                    ShowWinningDialogs();
                }
				StopShowingWinningSymbols();
                yield return null;

                int lineIndex = 0;
                while (true)
                {
                    if (lineIndex == -1)
                    {
                        for (int i = 0; i < _winningLines.Count; i++)
                        {
                            ShowWinningLine(i);
                        }
                        GameManager.Instance.BottomBar.TotalWonText.text = "Total Won";
                    }
                    else
                    {
                        ShowWinningLine(lineIndex);
                    }

                    yield return new WaitForSeconds(1f);
                    StopShowingWinningSymbols();
                    yield return null;

                    // After the last single line, -1 selects one pass with all lines together
                    // before starting again at 0.
                    if (lineIndex + 1 == _winningLines.Count)
                    {
                        lineIndex = -1;
                    }
                    else
                    {
                        lineIndex++;
                    }
                }
            }
        }


		/// <summary>
		/// A counter of N plays N more spins, each after a decrement (3→2, 2→1, 1→0); the next call
		/// then ends the run. Ending stops the highlight, triggers the return animation, resets the
		/// buttons and music, shows the run total if above 0, zeroes it and clears the active flag.
		/// </summary>
		public void gotoNextFreeSpin()
		{
			if (_freeSpinCounter == 0)
			{
				if (_winningSymbolsCoroutine != null)
				{
					StopCoroutine(_winningSymbolsCoroutine);
					StopShowingWinningSymbols();
				}
                anim.SetTrigger($"{_machineInfo.Info.FreeSpinsAnimationTriggerPrefix}ReturnFromFreeSpins");
                GameManager.Instance.BottomBar.ResetAllButtons();

                GameManager.Instance.Sound.StopSound(SoundManager.SoundType.free_spins);
			
                if (_freeSpinTotalWon > 0)
                {
                    GameManager.Instance.BottomBar.BottomTextBar.text = StringFormatHelper.FormatMoneyOverThreshold((long)_freeSpinTotalWon);
                    GameManager.Instance.BottomBar.TotalWonText.text = "Total Won";
                }
                _freeSpinTotalWon = 0;
                _freeSpiningActive = false;
                // _dialogActions are run and cleared when the free-spin run ends, whatever it won.
                for (int i = 0; i < _dialogActions.Count; i++)
                {
                    _dialogActions[i].Invoke();
                }
                _dialogActions.Clear();
			}
			else
			{
				_freeSpinCounter--;
                GameManager.Instance.BottomBar.currentFreeSpin = _freeSpinCounter;
                StartCoroutine(OnSpin());
			}
		}

		/// <summary>
		/// Does nothing before the first highlight, when no winning lines have been built.
		/// </summary>
		void StopShowingWinningSymbols()
        {
            if (_winningLines == null) return;

            for (int i = 0; i < _winningLines.Count; i++)
            {
                StopShowingWinningLine(i);
            }
        }

        /// <summary>
        /// Looks up the payline by the line's Ordinal, so the machine must define it. On first
        /// display the points sit at ((Column−1)·CellSize, −(Row−1)·CellHeight), taken from reel 0,
        /// plus half-cell end caps. With a cell size of 100, a height of 80 and cells (1,2), (2,2),
        /// (3,1), the points are (−50,−80), (0,−80), (100,−80), (200,0), (250,0). Each new line
        /// gets a random opaque colour.
        /// </summary>
        private void ShowWinningLine(int lineIndex)
        {
            if (_winningLines == null)
            {
                return;
            }
            var payLine = _machineInfo.PayLines.FirstOrDefault(l => l.Ordinal == _winningLines[lineIndex].Ordinal);

            if (!_lineInstances.ContainsKey(lineIndex))
            {
				List<Vector2> positions = new List<Vector2>();
				var uiLine = Instantiate(WinningLinePrefab, WinningLinesParent);
				_displayedLines.Add(uiLine);
				_lineInstances.Add(lineIndex, uiLine);
				positions.Add(new Vector2());

				foreach (var coordinate in payLine.Coordinates)
				{
					var point =
						new Vector2((coordinate.Column - 1) * Reels[0].CellSize, (coordinate.Row - 1) * -Reels[0].CellHeight);
					positions.Add(point);
				}
				positions[0] = new Vector2(-Reels[0].CellSize / 2f, positions[1].y);
				var lastPoint = new Vector2(positions[positions.Count - 1].x + Reels[0].CellSize / 2f, positions[positions.Count - 1].y);
				positions.Add(lastPoint);
                uiLine.Points = positions.ToArray();
                uiLine.color = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
			}
            else
            {
                _lineInstances[lineIndex].gameObject.SetActive(true);
			}
            for (int i = 0; i < _winningLines[lineIndex].Images.Count; i++)
            {
                _winningLines[lineIndex].Images[i].GetComponent<Animator>().Play(WinCellAnimationKey);
            }
            
            GameManager.Instance.BottomBar.TotalWonText.text =
                $"Line {_calculatedResult.WinningLinesJson[lineIndex].LineID} Wins {StringFormatHelper.FormatMoneyOverThreshold((long)_calculatedResult.WinningLinesJson[lineIndex].WinAmount)}";
        }

        /// <summary>
        /// Returns only this line's cells to the default animation but hides every displayed line
        /// object.
        /// </summary>
        private void StopShowingWinningLine(int lineIndex)
        {
            if (_winningLines == null)
            {
                return;
            }
            foreach (var image in _winningLines[lineIndex].Images)
            {
                image.GetComponent<Animator>().Play(DefaultCellAnimationKey);
            }
            for (int i = 0; i < _displayedLines.Count; i++)
            {
                _displayedLines[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Same test as IsFullStopped, inverted, returning at the first spinning reel.
        /// </summary>
        private bool ReelsSpinning()
        {
            foreach (var reel in Reels)
            {
                if (reel.IsSpinning)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Waits 0.1 s once _spinStopStarted is set and 0.5 s otherwise.
        /// </summary>
        private IEnumerator CheckSpinButtonState()
        {
            float delayTime = 0.1f;
            if (!_spinStopStarted)
            {
                delayTime = 0.5f;
            }
            yield return new WaitForSeconds(delayTime);
        }

        /// <summary>
        /// Turns on the first MaxPaylines static line objects and turns off the rest: 25 objects
        /// with 20 paylines leave indices 0–19 on.
        /// </summary>
        private void InitStaticLines()
        {
            for (int i = 0; i < _staticLines.Count; i++)
            {
                _staticLines[i].SetActive((GenericSingleton<MachinesManager>.Instance.CurrentMachine.MaxPaylines > i));
            }
        }

		/// <summary>
		/// Sends one analytics event when the session spin count is exactly 1, 3, 5 or 20; other
		/// counts send nothing.
		/// </summary>
		private void CheckAndUpdateSessionSpinsEvent()
		{
            switch (GenericSingleton<AppSessionProperties>.Instance.SessionSpinCount)
            {
                case 1:
                    GenericSingleton<AnalyticsManager>.Instance.SendEvent("Session 1st Spin", 1, true);
                    break;
                case 3:
                    GenericSingleton<AnalyticsManager>.Instance.SendEvent("Session 3rd Spin", 1, true);
                    break;
                case 5:
                    GenericSingleton<AnalyticsManager>.Instance.SendEvent("Session 5th Spin", 1, true);
                    break;
                case 20:
                    GenericSingleton<AnalyticsManager>.Instance.SendEvent("Session 20th Spin", 1, true);
                    break;
            }
        }

		/// <summary>
		/// Turns each credit multiplier into a total bet: 20 paylines with multipliers [1, 2, 5]
		/// give [20, 40, 100]. An empty list gives an empty array.
		/// </summary>
		public int[] GetBetStepValues(MachineInfoJson machine)
		{
			var steps = new List<int>();
			foreach (int currMul in machine.CreditMultipliersList)
			{
				steps.Add(machine.MaxPaylines * currMul);
			}

			return steps.ToArray();
		}

		/// <summary>
		/// The override in force for the spin whose reply is being processed. It is handed to the
		/// result generator so results are read against those strips.
		/// </summary>
		private Dictionary<string, int[]> _thisSpinReelSetSymbolsOverride;
		/// <summary>
		/// Swapped into the reels by OnSpin before they move. It is set from the server reply or by
		/// OnFreeSpinsExitAnimation.
		/// </summary>
		private Dictionary<string, int[]> _nextSpinReelSetSymbolsOverride;
    }
}
