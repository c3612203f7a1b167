/*
 * Unity-serializable win combination: a win amount, name indices and paying symbol names, and a
 * SymbolAction. CompareTo orders combinations by how many paying symbol slots hold
 * UniqueSymbols.Any.
 */
using System;
using System.Text;

using BRIRENEX.Common.Extensions;

namespace Assets.Scripts.ScriptableDataObjects
{
    [Serializable]
    public class WinCombination : IComparable<WinCombination>
    {
        #region Properties

        public int WinAmount;

        public int[] NameIndex;

        public string[] PayingSymbols;

        public SymbolAction CombinationAction;

        #endregion

        #region Ctors

        /// <summary>
        /// Sizes both arrays to numberOfReels, leaving the names null and the indices 0 until they
        /// are filled.
        /// </summary>
        public WinCombination(int numberOfReels)
        {
            PayingSymbols = new string[numberOfReels];
            NameIndex = new int[numberOfReels];
        }

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Counts the PayingSymbols entries equal to UniqueSymbols.Any on each side and compares
        /// the counts, so an ascending sort puts combinations with fewer such entries first.
        /// Example: this holding A, Any, Any against other holding Any, B, C gives 2 against 1 and
        /// returns 1. Equal counts return 0 whatever the win amounts are. A null other returns 1,
        /// so null sorts first. Both PayingSymbols arrays must be non-null.
        /// </summary>
        public int CompareTo(WinCombination other)
        {
            if (other == null)
            {
                return 1;
            }

            int wildsInThisCount = 0;
            for (int i = 0; i < this.PayingSymbols.Length; i++)
            {
                string symbolName = this.PayingSymbols[i];
                if (symbolName == UniqueSymbols.Any)
                {
                    wildsInThisCount++;
                }
            }

            int wildsInOtherCount = 0;
            for (int i = 0; i < other.PayingSymbols.Length; i++)
            {
                string symbolName = other.PayingSymbols[i];
                if (symbolName == UniqueSymbols.Any)
                {
                    wildsInOtherCount++;
                }
            }

            if (wildsInThisCount > wildsInOtherCount)
            {
                return 1;
            }
            else if (wildsInThisCount < wildsInOtherCount)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        #endregion

        #region ToString Methods

        /// <summary>
        /// Lists NameIndex and PayingSymbols one value per line and skips either array when it is
        /// null or empty. CombinationAction is not printed, and a null paying symbol prints as a
        /// blank line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringToReturn = new StringBuilder();
            stringToReturn.AppendLine("[WinCombination]");
            stringToReturn.AppendLine("WinAmount: " + WinAmount);

            if (!NameIndex.IsNullOrEmpty())
            {
                stringToReturn.AppendLine("NameIndex:");
                for (int i = 0; i < NameIndex.Length; i++)
                {
                    stringToReturn.AppendLine(string.Empty + NameIndex[i]);
                }
            }

            if (!PayingSymbols.IsNullOrEmpty())
            {
                stringToReturn.AppendLine("PayingSymbols:");
                for (int i = 0; i < PayingSymbols.Length; i++)
                {
                    stringToReturn.AppendLine(PayingSymbols[i]);
                }
            }

            return stringToReturn.ToString();
        }
        #endregion
    }
}
