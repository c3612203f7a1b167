/*
 * Unity-serializable reel symbol: its sprite, name, weight, wild, scatter and group flags,
 * replacement names and indices, and a SymbolAction. VirtualReel reads the name, weight and flags
 * to expand a physical reel.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.ScriptableDataObjects
{
    [Serializable]
    public class Symbol
    {
        #region Properties

        public Sprite SymbolSprite;
        public string SymbolName = string.Empty;

        public int NameIndex;

        /// <summary>
        /// Defaults to 1, so a symbol with no weight set still gets one virtual entry. A weight of
        /// 0 or less gives none.
        /// </summary>
        public int SymbolWeight = 1;

        public bool IsWild;

        public bool IsScatter;

        public bool IsGroup;

        public List<string> Replacements;

        public List<int> ReplacementsNameIndex;

        public SymbolAction SymbolSpecialAction;

        #endregion

        #region ToString Methods

        /// <summary>
        /// Every replacement is followed by ", ", including the last, so A and B print as {A, B, },
        /// and a null list prints null. SymbolSpecialAction prints through SymbolAction.ToString,
        /// which SymbolAction does not override, so it shows the type name, or nothing when it is
        /// null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringToReturn = new StringBuilder();
            stringToReturn.AppendLine("[Symbol]");
            stringToReturn.AppendLine("SymbolName: " + SymbolName);
            stringToReturn.AppendLine("SymbolWeight: " + SymbolWeight);
            stringToReturn.AppendLine("IsWild: " + IsWild);
            stringToReturn.AppendLine("IsScatter: " + IsScatter);
            stringToReturn.Append("Replacements: ");
            if (Replacements != null)
            {
                stringToReturn.Append("{");
                foreach (string replacement in Replacements)
                {
                    stringToReturn.Append(replacement + ", ");
                }
                stringToReturn.AppendLine("}");
            }
            else
            {
                stringToReturn.AppendLine("null");
            }


            stringToReturn.AppendLine("SymbolSpecialAction: " + SymbolSpecialAction);

            return stringToReturn.ToString();
        }
        #endregion
    }
}
