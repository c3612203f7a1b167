using System;

namespace Assets.Scripts.Events
{
    public static class Events
    {
        /// <summary>
        /// Dispatched when GameHightscore value has been changed
        /// </summary>
        public delegate void UpdateHighscore(Double newValue);

        /// <summary>
        /// Static events hold their subscribers until they unsubscribe, even past scene changes.
        /// </summary>
        public static event UpdateHighscore onHighscoreUpdate;


        public static void DispatchUpdateHighscore(Double newScore)
        {
            // The null check lets dispatch run safely when nobody listens.
            if(onHighscoreUpdate != null)
                onHighscoreUpdate(newScore);
        }

        /// <summary>
        /// Dispatched when the bet has been changed
        /// </summary>
        public delegate void BetChanged(int currentBet);

        public static event BetChanged onBetChanged;

        public static void DispatchBetChanged(int currentBet)
        {
            if (onBetChanged != null)
                onBetChanged(currentBet);
        }
    }
}
