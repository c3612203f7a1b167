/*
 * Keeps tournament statistics per rank in a shared singleton: a fixed array of three
 * TournamentProperties, each holding an out-of-coins count and a list of bets. The TournamentData
 * getter builds the array on first use, Init resets one rank's entry, and GetAverageBet averages
 * that rank's bets.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Infra;

namespace Assets.Scripts.Common.Analytics
{
    /// <summary>
    /// Tournament session statistic container
    /// </summary>
    public class TournamentSessionStatistics : GenericSingleton<TournamentSessionStatistics>
    {
        public class TournamentProperties
        {
            public int OutOfCoins;
            public List<int> Bets;

            public TournamentProperties()
            {
                Bets = new List<int>();
            }
        }

        private TournamentProperties[] _tournamentData;

        /// <summary>
        /// Fixes the array length, so the valid rank indices are 0 to 2.
        /// </summary>
        private const int Ranks = 3;

        public TournamentProperties[] TournamentData
        {
            get
            {
                // The array is built on first access, or rebuilt if empty, with one fresh entry
                // per rank; any index outside 0 to 2 throws IndexOutOfRangeException.
                if (_tournamentData == null || _tournamentData.Length == 0)
                {
                    _tournamentData = new TournamentProperties[Ranks];
                    for (int i = 0; i < Ranks; i++)
                    {
                        _tournamentData[i] = new TournamentProperties();
                    }
                }
                return _tournamentData;
            }
        }

        /// <summary>
        /// Inits the specified rank.
        /// </summary>
        /// <param name="rank">The rank.</param>
        public void Init(int rank)
        {
            // Replaces the rank's entry, so its bet list and OutOfCoins both start over from empty
            // and zero.
            TournamentData[rank] = new TournamentProperties();
        }

        public int GetAverageBet(int rank)
        {
            var avgValue = 0;
            var bets = TournamentData[rank].Bets;
            if (bets != null && bets.Count > 0)
            {
                // Integer division truncates: bets 10, 15 and 20 sum to 45, giving 15, but 10 and
                // 15 give 12. An empty list returns 0. Enumerable.Sum on ints throws
                // OverflowException if the total leaves int range.
                avgValue = bets.Sum()/bets.Count;
            }
          return avgValue;
        }
    }
}
