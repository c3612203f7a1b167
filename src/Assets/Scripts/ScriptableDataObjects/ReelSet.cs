/*
 * Groups a reel set's physical and virtual reels with two double lists, WinAmount and Probability.
 * All four lists start empty. TotalProbability sums Probability on first read and caches the sum
 * in _totalProbability. It sums again only while the cached value is zero or below, so edits to
 * Probability after a positive sum are not reflected. For example, [0.2, 0.3, 0.5] reads as 1.0
 * from then on. ToString prints the physical reels and then the virtual reels, each section only
 * when non-empty.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Assets.Scripts.ScriptableDataObjects
{
    [Serializable]
    public class ReelSet
    {
        public List<PhysicalReel> PhysicalReels;
        public List<VirtualReel> VirtualReels;
        public List<double> WinAmount;
        public List<double> Probability;

        /// <summary>
        /// Cache for TotalProbability; zero or below means it has not been summed yet.
        /// </summary>
        private double _totalProbability;

        public ReelSet()
        {
            PhysicalReels = new List<PhysicalReel>();
            VirtualReels = new List<VirtualReel>();
            WinAmount = new List<double>();
            Probability = new List<double>();
        }

        public double TotalProbability
        {
            get 
            {
                if (this._totalProbability <= 0)
                {
                    this.GetTotalProbability();
                }

                return this._totalProbability;
            }
        }

        /// <summary>
        /// Adds each entry onto the current cached value instead of starting from zero. It is
        /// called only while that value is zero or below.
        /// </summary>
        private void GetTotalProbability()
        {
            foreach (var prob in Probability)
            {
                this._totalProbability += prob;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            // No header for the set itself, so the output starts directly with the reel sections.
            if (PhysicalReels != null && PhysicalReels.Count > 0)
            {
                sb.AppendLine("PhysicalReels: <<<<<<<<<<");
                for (int i = 0; i < PhysicalReels.Count; i++)
                {
                    sb.AppendLine(PhysicalReels[i].ToString());
                }
            }

            if (VirtualReels != null && VirtualReels.Count > 0)
            {
                sb.AppendLine("VirtualReels: <<<<<<<<<<");
                for (int i = 0; i < VirtualReels.Count; i++)
                {
                    sb.AppendLine(VirtualReels[i].ToString());
                }
            }

            return sb.ToString();
        }
    }
}
