/*
 * Animates one slot-machine reel: a column of UI images scrolls downward, and each image that
 * leaves the bottom wraps back to the top with a new symbol from this reel's strip in the machine
 * info. Init fills the cells and records their resting Y positions. StartSpinning arms Update,
 * which eases the speed up, moves the cells and calls OnRotationComplete on each wrap. After
 * StopSpinning, later wraps place the result symbols and build FinalCellOrderPos, and Update then
 * clamps each cell onto its slot and ends the spin. The result must be set before the stopping and
 * forced-stop paths run, since both read _reelResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Events;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using UnityEngine;
using UnityEngine.UI;
using BRIRENEX.Common.Helpers;
#pragma warning disable 649

namespace Assets.Scripts.Managers
{
    public class ReelManager : MonoBehaviour
    {
        /// <summary>
        /// Cell i pairs with FinalYPositions[i], and on an immediate stop with
        /// _reelResult.Cells[i].
        /// </summary>
        public Image[] Cells;

        /// <summary>
        /// Once this many wraps have happened and a result is set, Update forces an immediate stop;
        /// the slowdown easing starts when the count passes this value minus the cell count.
        /// </summary>
        public int SpinSymbolMax = 300;

        /// <summary>
        /// Downward step per frame at full speed; Update subtracts the current speed each frame
        /// without scaling it by frame time.
        /// </summary>
        public float Speed;

        public float StartSpinDuration;

        public float StopSpinDuration;

        /// <summary>
        /// The resting anchored Y of each cell, taken from the layout on the first SetCellsPosition
        /// call and restored on later calls. SetCellsHierarchyPosition scans it in index order, so
        /// its order decides the draw order.
        /// </summary>
        [SerializeField]
        private List<float> FinalYPositions = new List<float>();

        private ReelResult _reelResult;

        private MachineInfoJson _machineInfo;

        /// <summary>
        /// Strip index of the next symbol SetCellSprite draws. It moves backwards and wraps from 0
        /// to the last index.
        /// </summary>
        private int _currentSymbolIndex;

        /// <summary>
        /// Set on the first wrap after StopSpinning; from then on, each wrap places a result symbol
        /// instead of a strip symbol.
        /// </summary>
        private bool _isStopping;

        /// <summary>
        /// Stop request raised by StopSpinning and acted on at the next wrap.
        /// </summary>
        private bool _isStartStopping;

        private bool _isSpinning;

        private int _reelIndex;

        /// <summary>
        /// Counts result cells placed during stopping; when it equals Cells.Length, Update switches
        /// to the settle branch.
        /// </summary>
        private int _counter;

        /// <summary>
        /// Wraps since StartSpinning, used for the slowdown and forced-stop thresholds.
        /// </summary>
        private int _spinSymbolCount;

        /// <summary>
        /// Becomes -1 when the last result cell is a blank symbol, so that the next placement skips
        /// it.
        /// </summary>
        private int _reelSymbolsOffset;

        /// <summary>
        /// Keeps SetStoppingOffset to a single blank check per spin.
        /// </summary>
        private bool _checkOffset;

        /// <summary>
        /// Maps each cell index to the resting Y it settles on. It is rebuilt when the last result
        /// symbol is placed, because wrapping leaves the cells out of their original order.
        /// </summary>
        [SerializeField]
        private Dictionary<int, float> FinalCellOrderPos;

        public Animator ReelAnimator;

        private float _reelSpeed;

        private float _startSpinTimer;

        private float _stopSpinTimer;

        /// <summary>
        /// Update passes elapsed time, two long values and a duration; Speed is truncated to long
        /// for these calls.
        /// </summary>
        private Func<float, long, long, float, float> _easingFunc = EasingFunctions.EasingFuncByType[EasingFunctionType.CircularIn];

        private const string ReelBounceAnimation = "Bounce";

        private const string ReelDefaultAnimation = "Default";

        private OnSpinEndEvent _onSpinEnd;

        public event OnSpinEndEvent OnSpinEnd
        {
            add { _onSpinEnd += value; }
            remove { _onSpinEnd -= value; }
        }

        /// <summary>
        /// StartSpinning clears the result, so this must be called after starting and before the
        /// stop completes.
        /// </summary>
        public void setResult(ReelResult result)
        {
            _reelResult = result;
        }

        /// <summary>
        /// Resets all spin state, plays the stop sound, fixes the draw order for the final layout
        /// and then notifies listeners, in that order.
        /// </summary>
        private void OnSpinEnded()
        {
            _isStopping = false;
            _isStartStopping = false;
            _isSpinning = false;
            _counter = 0;
            _spinSymbolCount = 0;
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.stop1, SoundManager.SoundType.stop2, SoundManager.SoundType.stop3, SoundManager.SoundType.stop4, SoundManager.SoundType.stop5);
            SetCellsHierarchyPosition();
            if (_onSpinEnd != null) _onSpinEnd();
        }

        public bool IsSpinning
        {
            get { return _isSpinning; }
            set { _isSpinning = value; }
        }

        /// <summary>
        /// The strip for this reel is looked up by the reel index as a string key. The starting
        /// strip position is random.
        /// </summary>
        public void Init(MachineInfoJson machineInfo, int reelIndex)
        {
            _machineInfo = machineInfo;
            _reelIndex = reelIndex;
            _currentSymbolIndex = UnityEngine.Random.Range(0, _machineInfo.ReelSymbols[_reelIndex.ToString()].Length);
            ReelAnimator.Play(ReelDefaultAnimation);
            _isSpinning = false;
            // Cells are filled from last to first while SetCellSprite steps the index down. For
            // example, starting at index 5, the last cell gets strip entry 5 and the one before it
            // gets entry 4.
            for (int i = Cells.Length - 1; i >= 0; --i)
            {
                Cells[i].sprite = SetCellSprite();
            }

            SetCellsPosition();
        }

        /// <summary>
        /// The first call, or any call after the cell count changes, records the current Y of every
        /// cell; later calls move the cells back to those Y values and keep their X.
        /// </summary>
        public void SetCellsPosition()
        {
            if (FinalYPositions.Count != Cells.Length)
            {
                FinalYPositions = new List<float>();
                for (int i = 0; i < Cells.Length; i++)
                {
                    FinalYPositions.Add(Cells[i].rectTransform.anchoredPosition.y);
                }
            }
            else
            {
                for (int i = 0; i < Cells.Length; i++) {
                    var anchor = new Vector2();
                    anchor.x = Cells[i].rectTransform.anchoredPosition.x;
                    anchor.y = this.FinalYPositions[i];
                    Cells[i].rectTransform.anchoredPosition = anchor;
                }
            }
        }

        protected void Update()
        {
            // The draw order is refreshed every frame so that a wrapped cell does not stay drawn
            // in its old sibling slot.
            if (!_isSpinning) return;
            SetCellsHierarchyPosition();
            if (_spinSymbolCount >= SpinSymbolMax && _reelResult != null) // Force a stop if max symbols were generated
            {
                ImmediateStopSpinning();
                ReelAnimator.Play(ReelBounceAnimation);
                return;
            }

            if (_startSpinTimer < StartSpinDuration)
            {
                // Acceleration phase: speed follows the easing curve for StartSpinDuration
                // seconds.
                _reelSpeed = _easingFunc(_startSpinTimer, 0, (long) Speed, StartSpinDuration);
                _startSpinTimer += Time.deltaTime;
            }
            else if (!_isStopping && _spinSymbolCount > SpinSymbolMax - Cells.Length && _stopSpinTimer < StopSpinDuration)
            {
                // Slowdown phase near the end of the symbol budget; it runs for StopSpinDuration
                // seconds and ends once stopping has begun.
                _reelSpeed = _easingFunc(_stopSpinTimer, (long) Speed, (long) Speed/2, StopSpinDuration);
                _stopSpinTimer += Time.deltaTime;
            }

            // Settle branch: every result symbol is placed, so cells move down and are clamped at
            // their assigned slots instead of wrapping.
            if (_isStopping && _counter == Cells.Length)
            {
                bool isAllCellsInPlace = false;
                for (int i = 0; i < Cells.Length && !isAllCellsInPlace; i++)
                {
                    var anchor = Cells[i].rectTransform.anchoredPosition;
                    var anchorUpdated = new Vector2(anchor.x, anchor.y);
                    anchorUpdated.y -= _reelSpeed;
                    // The clamp sets the exact target value, which lets AllCellsInPlace compare
                    // with exact equality.
                    if (anchorUpdated.y <= FinalCellOrderPos[i])
                    {
                        anchorUpdated.y = FinalCellOrderPos[i];
                    }
                    Cells[i].rectTransform.anchoredPosition = anchorUpdated;
                    if (AllCellsInPlace())
                    {
                        ReelAnimator.Play(ReelBounceAnimation);
                        // Points the strip index one entry before the first result cell's physical
                        // position, with 0 wrapping to the last index, so the next spin continues
                        // the strip seamlessly.
                        if (_reelResult.Cells[0].ResultInPhysical == 0)
                            _currentSymbolIndex = _machineInfo.ReelSymbols[_reelIndex.ToString()].Length - 1;
                        else
                            _currentSymbolIndex = _reelResult.Cells[0].ResultInPhysical - 1;
                        isAllCellsInPlace = true;
                    }
                }

                if (isAllCellsInPlace)
                {
                    OnSpinEnded();
                }
            }
            else
            {
                var cellsHeights = new List<float>();
                foreach (var cell in Cells)
                {
                    cellsHeights.Add(cell.rectTransform.anchoredPosition.y);
                }

                // maxHeight is the highest cell before this frame's move, and wrapped cells are
                // stacked half a cell above it.
                cellsHeights.Sort();
                float maxHeight = cellsHeights[(cellsHeights.Count - 1)];

                for (int i = 0; i < Cells.Length; i++)
                {
                    var anchor = Cells[i].rectTransform.anchoredPosition;
                    var anchorUpdated = new Vector2(anchor.x, anchor.y);
                    var offset = Cells[i].rectTransform.rect.height / 2;
                    var imageHeight = Cells[i].rectTransform.rect.height;

                    anchorUpdated.y -= _reelSpeed;

                    // A cell wraps once it drops below minus one and a half heights. For a cell
                    // 100 units tall, that is -150, and it reappears at maxHeight + 50.
                    if (anchorUpdated.y <= -imageHeight - offset)
                    {
                        anchorUpdated.y = maxHeight + offset;
                        OnRotationComplete(i);
                    }

                    Cells[i].rectTransform.anchoredPosition = anchorUpdated;
                }
            }
        }

        /// <summary>
        /// For each cell, this finds the first resting slot it is at or above and sets that as its
        /// sibling index. A cell below every slot keeps its index.
        /// </summary>
        private void SetCellsHierarchyPosition()
        {
            for (int i = 0; i < Cells.Length; i++)
            {
                var cellPosition = Cells[i].rectTransform.anchoredPosition.y;
                for (int j = 0; j < FinalYPositions.Count; j++)
                {
                    if (cellPosition >= FinalYPositions[j])
                    {
                        Cells[i].transform.SetSiblingIndex(j);
                        break;
                    }
                }
            }
        }

        private bool AllCellsInPlace()
        {
            for (int i = 0; i < Cells.Length; i++)
            {
                var anchor = Cells[i].rectTransform.anchoredPosition;
                if (!anchor.y.Equals(FinalCellOrderPos[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Clears the previous result and resets every timer and counter, so a spin never inherits
        /// stopping state.
        /// </summary>
        public void StartSpinning()
        {
            _reelResult = null;
            ReelAnimator.Play(ReelDefaultAnimation);
            _reelSpeed = Speed;
            _spinSymbolCount = 0;
            _isStartStopping = false;
            _isStopping = false;
            _startSpinTimer = 0f;
            _stopSpinTimer = 0f;
            _checkOffset = true;
            _reelSymbolsOffset = 0;
            _counter = 0;

            _isSpinning = true;
        }

        /// <summary>
        /// Only raises a request; the reel actually starts stopping at the next wrap in
        /// OnRotationComplete.
        /// </summary>
        public void StopSpinning()
        {
            _isStartStopping = true;
        }
        /// <summary>
        /// Puts each result symbol directly into the cell with the same index at its resting Y,
        /// without any animation. A result cell whose sprite is not found keeps its current image.
        /// </summary>
        public void ImmediateStopSpinning()
        {
            _isSpinning = false;

            for (int i = 0; i < Cells.Length; i++)
            {
                var symbol = _reelResult.Cells[i].SymbolName;
                var sprite = SetCellSpriteToSymbolName(symbol);
                if (sprite != null)
                {
                    Cells[i].sprite = sprite;
                }
                var anchor = new Vector2(Cells[i].rectTransform.anchoredPosition.x, FinalYPositions[i]);
                Cells[i].rectTransform.anchoredPosition = anchor;
            }

            if (_reelResult.Cells[0].ResultInPhysical == 0)
                _currentSymbolIndex = _machineInfo.ReelSymbols[_reelIndex.ToString()].Length - 1;
            else
                _currentSymbolIndex = _reelResult.Cells[0].ResultInPhysical - 1;
            OnSpinEnded();
        }

        /// <summary>
        /// Runs on each wrap. It first draws the next strip symbol, then during stopping replaces
        /// it with the result symbol. Any exception is logged rather than thrown, so Update keeps
        /// running.
        /// </summary>
        private void OnRotationComplete(int cellIndex)
        {
            try
            {
                _spinSymbolCount++;

                var reelSymbols = _machineInfo.ReelSymbols[_reelIndex.ToString()];
                var orderInSymbols = reelSymbols[_currentSymbolIndex];

                Cells[cellIndex].sprite = SetCellSprite();

                // The first wrap after the stop request only checks for a blank result; result
                // symbols start at the next wrap.
                if (_isStartStopping && !_isStopping)
                {
                    SetStoppingOffset();
                    _isStopping = true;
                }
                else if (_isStopping)
                {
                    string symbolToSetName = String.Empty;
                    // Results are placed from the last result cell backwards, because each wrapped
                    // cell enters at the top and later wraps stack above earlier ones.
                    if (_reelSymbolsOffset == 0)
                    {
                        symbolToSetName = _reelResult.Cells[Cells.Length - _counter - 1].SymbolName;
                        _counter++;
                    }
                    // When the last result cell is blank it is skipped: the second-to-last result
                    // is placed instead and the counter advances by two.
                    if (_reelSymbolsOffset == -1)
                    {
                        symbolToSetName = _reelResult.Cells[Cells.Length - _counter - 2].SymbolName;
                        _counter = _counter + 2;
                        _reelSymbolsOffset = 0;
                    }
                    if (_reelSymbolsOffset > 0)
                    {
                        var lastPhysical = _reelResult.Cells[Cells.Length - _counter - 1];
                        var index = lastPhysical.ResultInPhysical + _reelSymbolsOffset;
                        if (index >= reelSymbols.Length)
                        {
                            //circular array
                            index -= reelSymbols.Length;
                        }
                        symbolToSetName = reelSymbols[index].ToString();
                        _reelSymbolsOffset--;
                    }

                    var sprite = SetCellSpriteToSymbolName(symbolToSetName);
                    if (sprite != null)
                    {
                        Cells[cellIndex].sprite = sprite;
                    }

                    // The cell placed last becomes the top slot and the following indices take the
                    // next slots. With 3 cells and cellIndex 2, the map is {2: F[0], 0: F[1], 1:
                    // F[2]}.
                    if (_counter == Cells.Length)
                    {
                        FinalCellOrderPos = new Dictionary<int, float>();
                        for (int i = 0, j = cellIndex; i < Cells.Length; i++)
                        {
                            FinalCellOrderPos.Add(j, FinalYPositions[i]);
                            j = (j + 1) % Cells.Length;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogMessage.LogCaughtException(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Runs at most once per spin because of _checkOffset.
        /// </summary>
        private void SetStoppingOffset()
        {
            if (!_checkOffset) return;
            var lastCell = _reelResult.Cells[Cells.Length - 1];
            if (MachinesManager.Instance.IsBlankSymbol(lastCell.SymbolName)) //blank symbol
            {
                _reelSymbolsOffset = -1;
            }
            _checkOffset = false;
        }

        /// <summary>
        /// Builds the sprite name as the machine name and symbol id joined by an underscore, then
        /// steps the strip index back. A missing sprite is logged and null is returned.
        /// </summary>
        private Sprite SetCellSprite()
        {
            string symbolName;
            var id = _machineInfo.ReelSymbols[_reelIndex.ToString()][_currentSymbolIndex];
            symbolName = String.Format("{0}_{1}", _machineInfo.MachineName, id);
            _currentSymbolIndex--;

            if (_currentSymbolIndex < 0)
            {
                _currentSymbolIndex = _machineInfo.ReelSymbols[_reelIndex.ToString()].Length - 1;
            }

            Sprite sprite = SetCellSpriteToSymbolName(symbolName);
            if (sprite == null)
            {
                LogMessage.Log("Couldn't find sprite for symbolName: " + symbolName, LogMessage.LogType.Error);
            }
            return sprite;
        }

        /// <summary>
        /// Looks up the sprite in the visuals registered under this machine's name.
        /// </summary>
        private Sprite SetCellSpriteToSymbolName(string symbolName)
        {
            return MachinesManager.Instance.MachineVisualsFromJson[_machineInfo.MachineName].GetSymbolSprite(symbolName);
        }

        /// <summary>
        /// Snaps the cells to their resting positions but keeps the current images, since no result
        /// is used.
        /// </summary>
        public void StopOnError()
        {
            _isSpinning = false;

            for (int i = 0; i < Cells.Length; i++)
            {
                var anchor = new Vector2(Cells[i].rectTransform.anchoredPosition.x, FinalYPositions[i]);
                Cells[i].rectTransform.anchoredPosition = anchor;
            }
            OnSpinEnded();
        }
    }
}
