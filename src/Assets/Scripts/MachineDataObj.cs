/*
 * Stores one machine's configuration as a Unity ScriptableObject. That covers sprites, tint,
 * symbols, reel sets, win combinations, winning lines and credit settings. Lookups by symbol name
 * scan Symbols from the start with exact string equality and stop at the first match. A miss logs
 * an error through CheckSymbolName and returns null or false. GenerateVirtualReels must run after
 * ReelSets and their physical reels are filled, since it derives the virtual reels from them.
 * CompareTo orders machines by MachineId alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BRIRENEX.Common.Extensions;
using UnityEngine;

namespace Assets.Scripts
{
    public class MachineDataObj : ScriptableObject, IComparable<MachineDataObj>
    {
        public bool IsActive;
        public int MachineId;
        public string MachineName = string.Empty;
        public Sprite MachineMain;
        public Sprite MachineBackground;
        public Color BackgroundColorTint = Color.white;
        public List<ScriptableDataObjects.Symbol> Symbols;
        public List<ScriptableDataObjects.ReelSet> ReelSets;
        public List<ScriptableDataObjects.WinCombination> WinCombination;
        public List<ScriptableDataObjects.WinningLine> WinningLines;
        public List<int> CreditMultipliers;
        public int CreditValue;

        /// <summary>
        /// Replaces the four collection lists with new empty ones, dropping anything already
        /// assigned. CreditMultipliers is left untouched, so GetBetSteps still needs it set by
        /// other code.
        /// </summary>
        public void Init()
        {
            Symbols = new List<ScriptableDataObjects.Symbol>();
            ReelSets = new List<ScriptableDataObjects.ReelSet>();
            WinCombination = new List<ScriptableDataObjects.WinCombination>();
            WinningLines = new List<ScriptableDataObjects.WinningLine>();
        }

        /// <summary>
        /// Each call discards every reel set's existing VirtualReels and builds one VirtualReel per
        /// physical reel, in the same order. ReelSets and every PhysicalReels list must be
        /// non-null.
        /// </summary>
        public void GenerateVirtualReels()
        {
            foreach (var reelSet in ReelSets)
            {
                reelSet.VirtualReels = new List<ScriptableDataObjects.VirtualReel>();

                foreach (var reel in reelSet.PhysicalReels)
                {
                    reelSet.VirtualReels.Add(new ScriptableDataObjects.VirtualReel(reel));
                }
            }
        }

        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        /// Count-1. With no symbols, Range(0, 0) returns 0 and the indexer throws.
        /// </summary>
        public Sprite GetRandomSymbol()
        {
            var randomIndex = UnityEngine.Random.Range(0, Symbols.Count);
            return Symbols[randomIndex].SymbolSprite;
        }

        /// <summary>
        /// A match whose sprite is null is logged but still returned as null. A name not found is
        /// logged and also gives null, so callers see the same value in both cases.
        /// </summary>
        public Sprite GetSymbolByName(string symbolName)
        {
            foreach (var symbol in Symbols)
            {
                if (symbol.SymbolName == symbolName)
                {
                    if (symbol.SymbolSprite == null)
                    {
                        Debug.LogErrorFormat("Sprite for symbol {0} is null", symbolName);
                    }

                    return symbol.SymbolSprite;
                }
            }

            CheckSymbolName(symbolName, nameof(GetSymbolByName));

            return null;
        }

        /// <summary>
        /// A missing name gives false, the same result as a symbol that is not wild; only the log
        /// tells them apart.
        /// </summary>
        public bool IsSymbolWild(string symbolName)
        {
            foreach (var symbol in Symbols)
            {
                if (symbol.SymbolName == symbolName)
                {
                    return symbol.IsWild;
                }
            }

            CheckSymbolName(symbolName, nameof(IsSymbolWild));

            return false;
        }

        /// <summary>
        /// Same lookup pattern as IsSymbolWild, returning IsScatter.
        /// </summary>
        public bool IsSymbolScatter(string symbolName)
        {
            foreach (var symbol in Symbols)
            {
                if (symbol.SymbolName == symbolName)
                {
                    return symbol.IsScatter;
                }
            }

            CheckSymbolName(symbolName, nameof(IsSymbolScatter));

            return false;
        }

        /// <summary>
        /// Same lookup pattern, returning IsGroup.
        /// </summary>
        public bool IsSymbolGroup(string symbolName)
        {
            foreach (var symbol in Symbols)
            {
                if (symbol.SymbolName == symbolName)
                {
                    return symbol.IsGroup;
                }
            }

            CheckSymbolName(symbolName, nameof(IsSymbolGroup));

            return false;
        }

        /// <summary>
        /// Returns the matched symbol's action as stored, which may itself be null. A missing name
        /// also gives null after logging.
        /// </summary>
        public ScriptableDataObjects.SymbolAction GetSymbolAction(string symbolName)
        {
            foreach (var symbol in Symbols)
            {
                if (symbol.SymbolName == symbolName)
                {
                    return symbol.SymbolSpecialAction;
                }
            }

            CheckSymbolName(symbolName, nameof(GetSymbolAction));

            return null;
        }

        /// <summary>
        /// Returns a new array copied from the matching wild or group symbol's replacement list. If
        /// that symbol is neither, or its list is null or empty, an error is logged and the scan
        /// goes on. The call then reaches the not-found log after the loop and returns null, so one
        /// bad symbol produces two log lines.
        /// </summary>
        public string[] GetReplacements(string symbolName)
        {
            foreach (ScriptableDataObjects.Symbol symbol in Symbols)
            {
                if (symbol.SymbolName == symbolName)
                {
                    if (symbol.IsWild || symbol.IsGroup)
                    {
                        if (symbol.Replacements != null && symbol.Replacements.Count > 0)
                        {
                            return symbol.Replacements.ToArray();
                        }
                        else
                        {
                            Debug.LogErrorFormat("{0}: {1}", nameof(GetReplacements), string.Format("Symbol ({0}) GetReplacements is Null or Empty", symbolName));
                        }
                    }
                    else
                    {
                        Debug.LogErrorFormat("{0}: {1}", nameof(GetReplacements), string.Format("Symbol ({0}) in not a wild or group", symbolName));
                    }
                }
            }

            CheckSymbolName(symbolName, "GetWildReplacements");

            return null;
        }

        /// <summary>
        /// Writes an error log every time it is called. A null or empty name is shown as "NULL" so
        /// the message never shows a blank.
        /// </summary>
        private void CheckSymbolName(string symbolName, string methodName)
        {
            if (string.IsNullOrEmpty(symbolName))
            {
                symbolName = "NULL";
            }

            Debug.LogErrorFormat("{0}: {1}", methodName, string.Format("Could not find symbol of the given name ({0}) in symbols list", symbolName));
        }

        /// <summary>
        /// Multiplies CreditValue by each multiplier in list order. For example, CreditValue 100
        /// with multipliers [1, 2, 5] gives [100, 200, 500]. The int product is unchecked and wraps
        /// on overflow. A null CreditMultipliers throws.
        /// </summary>
        public int[] GetBetSteps()
        {
            var result = new List<int>();

            foreach (var creditMultiplier in CreditMultipliers)
            {
                result.Add(CreditValue * creditMultiplier);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Compares only MachineId, so two machines with equal ids compare as 0 whatever their
        /// other fields. List.Sort with this comparer puts ids in ascending order.
        /// </summary>
        public int CompareTo(MachineDataObj other)
        {
            // If other is not a valid object reference, this instance is greater.
            if (other == null)
            {
                return 1;
            }

            if (this.MachineId > other.MachineId)
            {
                return 1;
            }
            else if (this.MachineId < other.MachineId)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Lists name and tint, then each non-empty collection under its own header, using every
        /// element's ToString. MachineId, IsActive and the credit fields are not included.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("[MachineDataObj]");
            sb.AppendLine("MachineName: " + this.MachineName);
            sb.AppendLine("BackgroundColorTint: " + this.BackgroundColorTint);

            // Null and empty lists both skip their section, so Init is not needed before calling
            // ToString.
            if (!Symbols.IsNullOrEmpty())
            {
                sb.AppendLine("Symbols: <<<<<<<<<<");
                for (int i = 0; i < Symbols.Count; i++)
                {
                    sb.AppendLine(Symbols[i].ToString());
                }
            }

            if (!ReelSets.IsNullOrEmpty())
            {
                sb.AppendLine("ReelSets: <<<<<<<<<<");
                for (int i = 0; i < ReelSets.Count; i++)
                {
                   sb.AppendLine(ReelSets[i].ToString());
                }
            }

            if (!WinCombination.IsNullOrEmpty())
            {
                sb.AppendLine("WinCombination: <<<<<<<<<<");
                for (int i = 0; i < WinCombination.Count; i++)
                {
                    sb.AppendLine(WinCombination[i].ToString());
                }
            }

            if (!WinningLines.IsNullOrEmpty())
            {
                sb.AppendLine("WinningLines: <<<<<<<<<<");
                for (int i = 0; i < WinningLines.Count; i++)
                {
                    sb.AppendLine(WinningLines[i].ToString());
                }
            }

            return sb.ToString();
        }
    }
}
