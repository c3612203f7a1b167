/*
 * Plain data with public fields and no logic. Whoever builds it sets each value, and anything left
 * unset keeps its default: Reels starts as an empty list, while the arrays, strings and JSON
 * objects start null.
 */
using System.Collections.Generic;
using Assets.Scripts.JsonDataObjects;

namespace Assets.Scripts
{
    /// <summary>
    /// One spin's outcome as the machine shows it, built by SpinResultGenerator from the server's
    /// SpinResultInfoJson.
    /// </summary>
    public class SpinData
    {
        public List<ReelResult> Reels = new List<ReelResult>();
        public LineWinJson[] WinningLinesJson;
        public float LineWinsTotal;
        public long TotalWon;
        public double TrueBalance;

        public bool IsBigWin;
        public bool IsMegaWin;
        public bool IsScatterWin;
        public bool IsJackpotWin;
        public bool IsJackpotWheelGame;
        public bool IsDoubleWheel;

        /// <summary>
        /// Jackpot and wheel fields stay zero, false or null on any spin that assigns nothing to
        /// them.
        /// </summary>
        public double JackpotWinAmount;
        public string JackpotWinName;
        public WheelData[] Wheeldatas;
        public ScatterWinJson WheelOfFortuneResponse;
        public WheelData[] WheelOfFortuneResponeList;
        public ScatterWinJson ScatterWinData;

        public bool isLevelUp;
        public string NewLevelName;
        public float NewLevelBonus;
        public double NewLevelNextLevelRequiredXP;
        public double NextLevelMinExp;
        public float CurrentXP;
        public StrengthTestData LevelUpPrizeResponse;
        /// <summary>
        /// Starts null, unlike Reels, so a reader has to allow for no list at all.
        /// </summary>
        public List<long> GamesOpenedId;
    }
}
