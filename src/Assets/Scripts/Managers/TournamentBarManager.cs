/*
 * Renders a tournament status bar: text colors and background from TournamentVisualData, the
 * current user's win label and prize, and three slots showing the current user beside neighbouring
 * ranks. UpdateVisualStatisitics first writes the wins and credits text, then places the current
 * user and two others into Users[0..2] and highlights the current user's slot. ShowNoTournament
 * switches to a finished layout that shows the top three with CompleteVisuals sprites. Users must
 * hold at least three entries.
 */
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.ScriptableDataObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers
{
    public class TournamentBarManager : MonoBehaviour
    {

        public Text TimeRemainingText;
        public Text TimeRemainingValueText;
        public Text WinsValueText;
        public Text PointsValueText;
        public Image MainBackground;

        public Image UserSlot1;
        public Image UserSlot2;
        public Image UserSlot3;

        /// <summary>
        /// Three row views, indexed 0 to 2, matching UserSlot1 to UserSlot3.
        /// </summary>
        public TournamentUserViewManager[] Users;

        /// <summary>
        /// Sprites and colors used only by the finished layout in ShowNoTournament.
        /// </summary>
        public TournamentVisualData CompleteVisuals;

        public void ApplyTournamentVisualData(TournamentVisualData visualData)
        {
            UpdateBarVisual(visualData);
        }

        private void UpdateBarVisual(TournamentVisualData visualData)
        {
            WinsValueText.color = visualData.Wins;
            PointsValueText.color = visualData.Credits;
            TimeRemainingValueText.color = visualData.Time;
            TimeRemainingText.color = visualData.TimeRemaining;
            MainBackground.sprite = visualData.MainBackground;
        }

        public void UpdateVisualStatisitics(LiveTournamentData tournamentData, TournamentVisualData visualData)
        {
            UpdateTournamentVisualStats(tournamentData);
            SortUserVisualPositions(tournamentData, visualData);
        }

        private void UpdateTournamentVisualStats(LiveTournamentData tournamentData)
        {
            var staticData = GenericSingleton<GameProperties>.Instance.GameData.Tournament;
            // The index into TournamentWinList counts down from the end as rank improves. With
            // TournamentWinCount 3, position 1 gives 2 and position 2 gives 1.
            var prizeMultiplyerIndex = (staticData.TournamentWinCount - 1) - (tournamentData.CurrentUser.Position - 1);
            // Positions at or beyond the win count use index 0. With a count of 3, positions 3 and
            // 5 both land here.
            if (tournamentData.CurrentUser.Position - 1 >= staticData.TournamentWinCount - 1)
            {
                prizeMultiplyerIndex = 0;
            }
            var positionIndex = tournamentData.CurrentUser.Position;
            // The displayed position is capped at the win count. With a count of 3, position 5
            // shows as 3, and positions 1 to 3 are unchanged.
            if (positionIndex - 1 > staticData.TournamentWinCount - 1)
            {
                positionIndex = staticData.TournamentWinCount;
            }
            WinsValueText.text = Assets.Scripts.Helpers.Helpers.GetNumberdText(positionIndex, true) + " WINS";

            // Prize times the multiplier for that index, truncated to a whole number of credits.
            var pointsWon = (long)(tournamentData.Prize * staticData.TournamentWinList[prizeMultiplyerIndex]);
            PointsValueText.text = StringFormatHelper.FormatMoneyOverThreshold(pointsWon, 10000) + " CREDITS";
        }

        private void SortUserVisualPositions(LiveTournamentData tournamentData, TournamentVisualData visualData)
        {
            var current = tournamentData.CurrentUser;
            var first = tournamentData.GetUserByPosition(1);
            var second = tournamentData.GetUserByPosition(2);
            // Position 1 shows ranks 1, 2 and 3 with the current user first. Position 2 shows
            // ranks 1, 2 and 3 with the current user in the middle. Any other position uses the
            // default branch, which shows the two ranks above the current user. Position 7, for
            // example, fills the slots with 5, 6 and 7 and highlights the last one.
            switch (current.Position)
            {
                case 1:
                    Users[0].UpdateUser(current, visualData, true);
                    first = tournamentData.GetUserByPosition(current.Position + 1);
                    second = tournamentData.GetUserByPosition(current.Position + 2);
                    Users[1].UpdateUser(first, visualData, false);
                    Users[2].UpdateUser(second, visualData, false);
                    UserSlot1.sprite = visualData.UserHighlight;
                    UserSlot2.sprite = visualData.User;
                    UserSlot3.sprite = visualData.User;
                    break;

                // Rank 1 goes above the current user, and rank 3 below.
                case 2: 
                    Users[1].UpdateUser(current, visualData, true);
                    first = tournamentData.GetUserByPosition(current.Position - 1);
                    second = tournamentData.GetUserByPosition(current.Position + 1);
                    Users[0].UpdateUser(first, visualData, false);
                    Users[2].UpdateUser(second, visualData, false);
                    UserSlot1.sprite = visualData.User;
                    UserSlot2.sprite = visualData.UserHighlight;
                    UserSlot3.sprite = visualData.User;
                    break;

                // The user two places ahead goes in the first slot and the user one place ahead in
                // the middle.
                default: 
                    Users[2].UpdateUser(current, visualData, true);
                    first = tournamentData.GetUserByPosition(current.Position - 1);
                    second = tournamentData.GetUserByPosition(current.Position - 2);
                    Users[0].UpdateUser(second, visualData, false);
                    Users[1].UpdateUser(first, visualData, false);
                    UserSlot1.sprite = visualData.User;
                    UserSlot2.sprite = visualData.User;
                    UserSlot3.sprite = visualData.UserHighlight;
                    break;
            }
        }

        public void ShowTournament()
        {
            // Only the label is set here; the value texts keep whatever they last held.
            TimeRemainingText.text = "TIME REMAINING";
        }

        public void ShowNoTournament(LiveTournamentData tournamentData, TournamentVisualData visualData)
        {
            WinsValueText.text = "YOU IN";
            // Position 4 produces "# 4 PLACE".
            PointsValueText.text = "# " + tournamentData.CurrentUser.Position + " PLACE";
            TimeRemainingValueText.text = "COMPLETE";
            TimeRemainingText.text = "WAITING";

            var first = tournamentData.GetUserByPosition(1);
            var second = tournamentData.GetUserByPosition(2);
            var third = tournamentData.GetUserByPosition(3);
  
            Users[0].UpdateUser(first, CompleteVisuals, false);
            Users[1].UpdateUser(second, CompleteVisuals, false);
            Users[2].UpdateUser(third, CompleteVisuals, false);

            // In the finished layout the slots always show fixed first, second and third place
            // sprites, and no user is highlighted.
            UserSlot1.sprite = CompleteVisuals.FirstPlace;
            UserSlot2.sprite = CompleteVisuals.SecondPlace;
            UserSlot3.sprite = CompleteVisuals.ThirdPlace;

            // The background still comes from the tournament's own visuals, not from
            // CompleteVisuals.
            MainBackground.sprite = visualData.MainBackground;
        }

    }
}
