/*
 * Fills one tournament row with the user's position, points and picture, using highlight colors
 * for the current user and normal colors for everyone else, both taken from TournamentVisualData.
 */
using Assets.Scripts.Helpers;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.ScriptableDataObjects;
using UnityEngine.UI;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    public class TournamentUserViewManager : MonoBehaviour
    {
        public Image Picture;
        public Text PositionValueText;
        public Text PointsText;
        public Text PointsValueText;

        public void UpdateUser(LiveTournamentUser user, TournamentVisualData visual, bool highlight)
        {
            // The position is prefixed with "#" and formatted by FormatComma; points are formatted
            // with a threshold of 10000.
            PositionValueText.text = "#" + StringFormatHelper.FormatComma(user.Position);
            PointsValueText.text = StringFormatHelper.FormatMoneyOverThreshold(user.Points, 10000);

            // The points label takes the same color as the points value in both branches, so the
            // two always match.
            if (highlight)
            {
                PositionValueText.color = visual.HighlightUsePosition;
                PointsValueText.color = visual.HighlightUsePoints;
                PointsText.color = visual.HighlightUsePoints;
            }
            else
            {
                PositionValueText.color = visual.UserPosition;
                PointsValueText.color = visual.UserPoints;
                PointsText.color = visual.UserPoints;
            }
       
            // The row shows the user's own picture sprite.
            Picture.sprite = user.Picture;
        }
    }
}
