using System.Collections.Generic;
using System.Text;
using BRIRENEX.Common.Extensions;

namespace Assets.Scripts
{
    /// <summary>
    /// One payline checked for a win: its index, the symbols along it and, once evaluated, the win
    /// amount.
    /// </summary>
    public class CandidateWinningLine
    {
        public CandidateWinningLine(int winningLineIndex, List<string> lineSymbols)
        {
            WinningLineIndex = winningLineIndex;
            // The list is kept by reference, so later changes by the caller show up here.
            LineSymbols = lineSymbols;
        }

        /// <summary>
        /// Gets the winning line index.
        /// </summary>
        /// <value>
        /// The winning line index.
        /// </value>
        public int WinningLineIndex { get; private set; }

        /// <summary>
        /// Gets the winning line symbols.
        /// </summary>
        /// <value>
        /// The winning line symbols.
        /// </value>
        public List<string> LineSymbols { get; private set; }

        /// <summary>
        /// Gets or sets the total line win amount if this is a winning line.
        /// </summary>
        /// <value>
        /// The line win amount.
        /// </value>
        public long LineWinAmount;

        /// <summary>
        /// Gets or sets a value indicating whether this line is a winning line.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is win line; otherwise, <c>false</c>.
        /// </value>
        public bool IsWinLine;
        /// <summary>
        /// Public fields, unlike the properties above, can be set by any code after construction.
        /// </summary>
        public string SpecialAnySymbol;
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine("[CandidateWinningLine]");
            sb.AppendLine("WinningLineIndex: " + WinningLineIndex);

            // The symbols block is left out when the list is null or empty.
            if (LineSymbols.IsNullOrEmpty() == false)
            {
                sb.AppendLine("LineSymbols:");
                for (int i = 0; i < LineSymbols.Count; i++)
                {
                    sb.AppendLine(LineSymbols[i]);
                }
            }

            sb.AppendLine("LineWinAmount: " + LineWinAmount);
            sb.AppendLine("IsWinLine: " + IsWinLine);

            return sb.ToString();
        }
    }
}
