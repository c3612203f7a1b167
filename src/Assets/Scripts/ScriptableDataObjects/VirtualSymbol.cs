/*
 * Unity-serializable entry of a VirtualReel: one weighted copy of a physical symbol's name and its
 * wild and scatter flags.
 */
using System;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.ScriptableDataObjects
{
    [Serializable]
    public class VirtualSymbol
    {
        #region Properties

        public string SymbolName = string.Empty;

        /// <summary>
        /// Position of the source symbol in the physical reel's Symbols list, set by the
        /// VirtualReel constructor. Consecutive entries share this value when the weight is above
        /// 1.
        /// </summary>
        public int SymbolIndexInPhysical;

        public bool IsWild;

        public bool IsScatter;

        #endregion

        #region ToString Methods

        public override string ToString()
        {
            StringBuilder stringToReturn = new StringBuilder();
            stringToReturn.AppendLine("[VirtualSymbol]");
            stringToReturn.AppendLine("SymbolName: " + SymbolName);
            stringToReturn.AppendLine("SymbolIndexInPhysical: " + SymbolIndexInPhysical);
            stringToReturn.AppendLine("IsWild: " + IsWild);
            stringToReturn.AppendLine("IsScatter: " + IsScatter);

            return stringToReturn.ToString();
        }
        #endregion
    }
}
