/*
 * Builds a weighted virtual reel from a PhysicalReel by repeating each symbol as many times as its
 * weight, and records each copy's position in the physical reel.
 */
using System;
using System.Text;
using System.Collections.Generic;

using BRIRENEX.Common.Extensions;

namespace Assets.Scripts.ScriptableDataObjects
{
    [Serializable]
    public class VirtualReel
    {
        #region Properties

        public VirtualSymbol[] Symbols;

        #endregion

        #region Ctors

        /// <summary>
        /// Appends SymbolWeight copies of each physical symbol in order. Example: weights 2, 1 and
        /// 3 give six entries with SymbolIndexInPhysical values 0, 0, 1, 2, 2, 2. A weight of 0 or
        /// less adds no entries. NameIndex and IsGroup are not carried over. reel must be non-null.
        /// </summary>
        public VirtualReel(PhysicalReel reel)
        {
            List<VirtualSymbol> symbolsForCreation = new List<VirtualSymbol>();
            for (int i = 0; i < reel.Symbols.Count; i++)
            {
                Symbol symbol = reel.Symbols[i];
                for (int j = 0; j < symbol.SymbolWeight; j++)
                {
                    VirtualSymbol symbolForCreation = new VirtualSymbol
                    {
                        SymbolName = symbol.SymbolName,
                        SymbolIndexInPhysical = i,
                        IsWild = symbol.IsWild,
                        IsScatter = symbol.IsScatter,
                    };
                    symbolsForCreation.Add(symbolForCreation);
                }
            }
            Symbols = symbolsForCreation.ToArray();
        }

        #endregion

        #region ToString Methods

        /// <summary>
        /// Leaves out the symbol list when Symbols is null or empty, so only the header is printed.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringToReturn = new StringBuilder();
            stringToReturn.AppendLine("[VirtualReel]");
            if (!Symbols.IsNullOrEmpty())
            {
                stringToReturn.AppendLine("Symbols:");
                for (int i = 0; i < Symbols.Length; i++)
                {
                    stringToReturn.AppendLine(Symbols[i].ToString());
                }
            }
            
            return stringToReturn.ToString(); 
        }

        #endregion
    }
}
