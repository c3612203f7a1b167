/*
 * Turns a server spin response into a SpinData. CreateSpinResultFromJson builds six cells for each
 * reel from that reel's stop position, then copies the jackpot, wheel, level-up and balance fields
 * and derives a few flags from them. Each cell comes from GetCellResultFromJson. It reads a symbol
 * strip, either the machine's ReelSymbols or ReelSetOveride, using the reel index as a string key.
 * It wraps the position around the strip once. The random and by-name helpers build the same
 * CellResult shape from symbol arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.JsonDataObjects;
using UnityEngine;
using ProtocolBuffers;
using ProtocolBuffers.Data;
using BRIRENEX.Common.Extensions;

namespace Assets.Scripts
{
    public class SpinResultGenerator
    {
        /// <summary>
        /// Supplies the default reel strips, the machine name used as the symbol prefix, and the
        /// wild and scatter ordinals.
        /// </summary>
        readonly MachineInfoJson _machineDataJson;

        public SpinResultGenerator(MachineInfoJson machineDataJson)
        {
            _machineDataJson = machineDataJson;
        }

        // Stores which reel symbols are being used on each reel. (0, [0, 1, 2, 4 ...])
        public Dictionary<string, int[]> ReelSetOveride{ get; set; }

        /// <summary>
        /// Gets the spin result from json data.
        /// </summary>
        /// <param name="data">The result json from the spin request.</param>
        /// <param name="reelSetOverride">Overrides current spin result with given results if set to <c>true</c>.</param>
        public SpinData CreateSpinResultFromJson(SpinResultInfoJson data, int betStep, bool reelSetOverride = false)
        {
            var spinData = new Assets.Scripts.SpinData();

            // Only the first jackpot whose win data names the current user as winner is used; with
            // none, the jackpot fields keep their defaults. GlobalJackpots must not be null.
            var wonJackpot = data.GlobalJackpots.FirstOrDefault(gj => gj.WinData != null && gj.WinData.IsWinnerCurrentUser);
            if (wonJackpot != null)
            {
                spinData.JackpotWinAmount = wonJackpot.CurrentAmount;
                spinData.JackpotWinName = wonJackpot.DisplayName;
            }
            
            for (int i = 0; i < data.ReelsPositions.Length; i++)
            {
                var reel = new ReelResult();

                // Each reel gets one cell above its stop position and four below it. Example: stop
                // 0 on a 20-symbol strip reads strip indices 19, 0, 1, 2, 3, 4.
                var cellResults = new CellResult[6];
                cellResults[0] = GetCellResultFromJson(i, data.ReelsPositions[i] - 1, reelSetOverride);
                cellResults[1] = GetCellResultFromJson(i, data.ReelsPositions[i], reelSetOverride);
                cellResults[2] = GetCellResultFromJson(i, data.ReelsPositions[i] + 1, reelSetOverride);
                cellResults[3] = GetCellResultFromJson(i, data.ReelsPositions[i] + 2, reelSetOverride);
                cellResults[4] = GetCellResultFromJson(i, data.ReelsPositions[i] + 3, reelSetOverride);
                cellResults[5] = GetCellResultFromJson(i, data.ReelsPositions[i] + 4, reelSetOverride);
                
                reel.Cells = cellResults;
                


                spinData.Reels.Add(reel);
            }

            spinData.TotalWon = (long)data.TotalWinAmount;
            spinData.IsJackpotWin = false;
            spinData.Wheeldatas = data.WheelData;
            //Set reelSpin result is wheel if wheeldata has entry. This way we dont need to trigger wheel results ourselves
            if (!(spinData.Wheeldatas.IsNullOrEmpty()))
            {
                spinData.IsJackpotWheelGame = true;
            }
            spinData.WinningLinesJson = data.LineWins;
            spinData.IsBigWin = data.IsBigWin;
            spinData.IsMegaWin = data.IsMegaWin;
            spinData.isLevelUp = !data.NewLevelName.IsNullOrEmpty();
            spinData.NewLevelName = data.NewLevelName;
            spinData.NewLevelBonus = data.NewLevelReachedBonusAmount;

          
            spinData.WheelOfFortuneResponse = data.WheelOfFortuneResponse;
            spinData.LineWinsTotal = 0;
            // LineWinsTotal sums every line's WinAmount, so lines of 50 and 30 give 80. LineWins
            // must not be null.
            foreach (var line in spinData.WinningLinesJson)
            {
                spinData.LineWinsTotal += line.WinAmount;
            }
            if(data.WheelOfFortuneResponse != null)
            {
                // SelectedIndex must be a valid index into AvailableTypes. A non-jackpot selection
                // with a positive prize sets IsScatterWin, unless IsDoubleWheel is already true.
                if (data.WheelOfFortuneResponse.AvailableTypes[data.WheelOfFortuneResponse.SelectedIndex] == 2 )//2-jackpot
                {
                    spinData.IsScatterWin = false;
                }
                else if (!spinData.IsDoubleWheel && data.WheelOfFortuneResponse.WheelPrize > 0)
                {
                    spinData.IsScatterWin = true;
                }
            }
            // This runs after the single-wheel check, so a non-empty list always leaves
            // IsDoubleWheel true and IsScatterWin false.
            if(data.WheelOfFortuneResponseList != null && data.WheelOfFortuneResponseList.Length > 0)
            {

                spinData.IsDoubleWheel = true;
                spinData.IsScatterWin = false;

                spinData.WheelOfFortuneResponeList = new WheelData[data.WheelOfFortuneResponseList.Length];
                for (int i = 0; i < spinData.WheelOfFortuneResponeList.Length; i++)
                {
                    spinData.WheelOfFortuneResponeList[i] = WheelData.InitWithScatterWinData(data.WheelOfFortuneResponseList[i]);
                }
            }

            spinData.ScatterWinData = data.WheelOfFortuneResponse;
            // The level-up bonus is added to the reported balance: 1000 plus a 250 bonus gives
            // 1250.
            spinData.TrueBalance = data.CurrentBalance;
            spinData.TrueBalance += data.NewLevelReachedBonusAmount;
            spinData.LevelUpPrizeResponse = data.LevelUpPrizeResponse;
            spinData.GamesOpenedId = data.GamesOpenedId;
            return spinData;

        }

        /// <summary>
        /// When reelSetOverride is true, ReelSetOveride must already be set and must hold a key for
        /// every reel.
        /// </summary>
        private CellResult GetCellResultFromJson(int reel, int position, bool reelSetOverride = false)
        {
            Dictionary<string, int[]> dictionary = !reelSetOverride ? _machineDataJson.ReelSymbols : ReelSetOveride;

            // The position wraps only once. On a 20-symbol strip, -1 becomes 19 and 22 becomes 2,
            // so a position must lie within one strip length of the strip's range.
            if (position < 0)
            {
                position = dictionary[reel.ToString()].Length + position;
            }
            else if (position >= dictionary[reel.ToString()].Length)
            {
                position = position - dictionary[reel.ToString()].Length;
            }

            int symbolIndex = dictionary[reel.ToString()][position];
            // The name is the machine name, an underscore and the symbol index, e.g. index 4 gives
            // "<MachineName>_4".
            var symbol = String.Format("{0}_{1}", _machineDataJson.MachineName, symbolIndex);

            return new CellResult()
            {
                SymbolName = symbol,
                ResultInPhysical = position,
                IsWild = _machineDataJson.WildOrdinal == symbolIndex,
                IsScatter = _machineDataJson.ScatterOrdinal == symbolIndex
            };
        }

        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so every entry is equally likely; the
        /// array must not be empty. The out index is the symbol's NameIndexInPhysical, not the
        /// random position.
        /// </summary>
        private CellResult GetRandomCellResult(VirtualSymbolData[] reelSymbols, out  int index)
        {
            var randomSymbolPosition = UnityEngine.Random.Range(0, reelSymbols.Length);

            index = reelSymbols[randomSymbolPosition].NameIndexInPhysical;

            return new CellResult()
            {
                SymbolName = reelSymbols[randomSymbolPosition].Name,
                ResultInPhysical = index,
                IsWild = reelSymbols[randomSymbolPosition].IsWild,
                IsScatter = reelSymbols[randomSymbolPosition].IsScatter
            };
        }

        /// <summary>
        /// Takes the first symbol with a matching name. The name must be present, because with no
        /// match symbolData stays null and reading it throws.
        /// </summary>
        private CellResult GetCellResultByName(VirtualSymbolData[] reelSymbols, string symbolName, out int index)
        {
            VirtualSymbolData symbolData = null;
            foreach (VirtualSymbolData reelSymbol in reelSymbols)
            {
                if (reelSymbol.Name == symbolName)
                {
                    symbolData = reelSymbol;
                    break;
                }
            }
            index = symbolData.NameIndexInPhysical;
            return new CellResult()
            {
                SymbolName = symbolData.Name,
                ResultInPhysical = index,
                IsWild = symbolData.IsWild,
                IsScatter = symbolData.IsScatter
            };
        }

        /// <summary>
        /// Here the out index is the array position of the match, and a missing name returns null
        /// with index 0.
        /// </summary>
        private CellResult GetCellResultByName(SymbolData[] reelSymbols, string symbolName, out int index)
        {
            SymbolData symbolData = null;
            index = 0;
            for (int i = 0;i < reelSymbols.Length;i++)
            {
                if (reelSymbols[i].Name == symbolName)
                {
                    symbolData = reelSymbols[i];
                    index = i;
                    break;
                }
            }
            if(symbolData == null)
            {
                return null;
            }
            return new CellResult()
            {
                SymbolName = symbolData.Name,
                ResultInPhysical = index,
                IsWild = symbolData.IsWild,
                IsScatter = symbolData.IsScatter
            };
        }
    }
}
