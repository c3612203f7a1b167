/*
 * A serializable set of sprites and colours for the tournament bar, grouped into the header texts,
 * the player's own row with a second, highlighted set, and the top three places.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.ScriptableDataObjects
{
    /// <summary>
    /// Colours and sprites of the tournament bar for one tournament look.
    /// </summary>
    [Serializable]
    public class TournamentVisualData
    {
        public Sprite MainBackground;
        public Color Wins;
        public Color Credits;
        public Color Time;
        public Color TimeRemaining;

        public Sprite User;
        public Sprite UserHighlight;
        public Color UserPosition;
        public Color UserPoints;
        public Color HighlightUsePosition;
        public Color HighlightUsePoints;

        public Sprite FirstPlace;
        public Sprite SecondPlace;
        public Sprite ThirdPlace;
    }
}
