/*
 * Holds the ordered symbol list of one physical reel. It is marked Serializable so Unity can store
 * it inside its owning assets. The list starts empty rather than null. ToString prints a header
 * and then each symbol only when the list has entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BRIRENEX.Common.Extensions;

namespace Assets.Scripts.ScriptableDataObjects
{
    [Serializable]
    public class PhysicalReel
    {
        public List<Symbol> Symbols = new List<Symbol>();

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("[PhysicalReel]");

            // Skips the symbol section when the list has been set to null or is empty.
            if (!Symbols.IsNullOrEmpty())
            {
                sb.AppendLine("Symbols:");
                for (int i = 0; i < Symbols.Count; i++)
                {
                    sb.AppendLine(Symbols[i].ToString());
                }
            }

            return sb.ToString();
        }
    }
}
