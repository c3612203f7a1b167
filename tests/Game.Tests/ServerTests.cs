using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class ServerTests : SceneTests
    {
        // The player's path: the guest login, the lobby, a machine, a spin.
        [Fact]
        public void GuestLoginThenAWinningSpinAgreeWithTheServersReplies()
        {
            var reply = Reply("GetBrandUserInfo");
            StartAsGuest();

            var users = GenericSingleton<UserDataManager>.Instance;
            var info = reply().Value;
            Assert.Equal(info.GetProperty("CurrentBalance").GetDouble(), users.User.CurrentBalance);
            Assert.Equal(int.Parse(info.GetProperty("CurrentLevelName").GetString()), users.User.Level);

            // A new user's lobby opens with the daily wheel: its spin and collect leave the machines.
            Click("DailySpinDialog(Clone)/SpinButton");
            Click("CollectButton");
            Object.FindObjectOfType<LobbyManager>().OnNextSpinWin(1);
            Click("Dreamland");
            Click("ImageBeginners");
            RunUntil(() => GameManager.Instance.Slot != null);

            double before = users.User.CurrentBalance;
            int bet = users.CurrentBet;
            var spinReply = Reply("SpinSlot");
            Click("SpinButton");
            RunUntil(() => spinReply() != null && GameManager.Instance.BottomBar.TotalWonText.text.StartsWith("Line "));

            var spin = spinReply().Value;
            double won = spin.GetProperty("TotalWinAmount").GetDouble();
            var line = spin.GetProperty("LineWins")[0];
            Assert.True(won > 0);
            Assert.Equal(before - bet + won, spin.GetProperty("CurrentBalance").GetDouble());
            Assert.Equal("Line " + line.GetProperty("LineID").GetInt32() + " Wins " + line.GetProperty("WinAmount").GetDouble().ToString("N0"),
                GameManager.Instance.BottomBar.TotalWonText.text);
            RunUntil(() => users.User.CurrentBalance == spin.GetProperty("CurrentBalance").GetDouble());
        }
    }
}
