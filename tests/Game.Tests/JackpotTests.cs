using System.Linq;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class JackpotTests : SceneTests
    {
        // J14: the WinJackpot cheat, then a spin: the jackpot win dialog counts up the jackpot won in its own text.
        [Fact]
        public void AWonJackpotCountsUpInItsDialogAndTheBalanceIsTheServers()
        {
            // A server of the test's own: the jackpot and the spin's other wins are the same whatever ran before.
            UseServer(data => { });
            StartAsGuest();
            SpinTheDaysWheel();
            var cheat = Reply("WinJackpot");
            Click("Cheats/WinJackpot");
            RunUntil(() => cheat() != null);
            OpenMachine("Dreamland");
            var spin = Reply("SpinSlot");
            Click("SpinButton");
            RunUntil(() => spin() != null);

            var jackpot = spin().Value.GetProperty("GlobalJackpots").EnumerateArray().Single(j => j.GetProperty("WinData").GetProperty("IsWinnerCurrentUser").GetBoolean());
            RunUntil(() => Shown("JackpotWinDialog(Clone)/WinText") == jackpot.GetProperty("CurrentAmount").GetDouble().ToString("N0"), 300);
            RunUntil(() => GameObject.Find("JackpotWinDialog(Clone)") == null && Shown("TopBarObject/CurrentBalance") == spin().Value.GetProperty("CurrentBalance").GetDouble().ToString("N0"));
        }

        // J17: on Disco (opened by the LevelUp cheat and a spin), a scatter bonus opens the double wheel: both wheels
        // spin to the win dialog (multiplier, amount, total), whose collect gives the balance the server replied.
        [Fact]
        public void DiscosDoubleWheelSpinsBothWheelsToItsWinAndCollect()
        {
            // A server of the test's own: the cheat's stops are the same whatever ran before.
            UseServer(data => { });
            StartAsGuest();
            SpinTheDaysWheel();
            OpenDisco(4);
            var spin = Reply("SpinSlot");
            Click("SpinButton");
            Click("StartButton");
            RunUntil(() => GameObject.Find("DiscoWheelGameDialog(Clone)/InnerWheel/Slice 0") != null);
            Click("OuterSpinButton");
            Click("InnerSpinButton");
            RunUntil(() => GameObject.Find("DiscoWheelGameWinDialog(Clone)") != null, 600);

            var wheels = spin().Value.GetProperty("WheelOfFortuneResponseList");
            double amount = wheels[0].GetProperty("WheelPrize").GetDouble(), total = wheels[1].GetProperty("WheelPrize").GetDouble();
            Assert.Equal("x" + total / amount, Shown("DiscoWheelGameWinDialog(Clone)/textMultiplier"));
            Assert.Equal(amount.ToString("N0"), Shown("DiscoWheelGameWinDialog(Clone)/textWinAmount"));
            RunUntil(() => Shown("DiscoWheelGameWinDialog(Clone)/textTotalWin") == total.ToString("N0"));
            Click("DiscoWheelGameWinDialog(Clone)/CollectButton");
            RunUntil(() => GameObject.Find("DiscoWheelGameDialog(Clone)") == null
                && Shown("TopBarObject/CurrentBalance") == spin().Value.GetProperty("CurrentBalance").GetDouble().ToString("N0"));
        }

        // Disco's jackpot bar: a spin that releases both of Disco's jackpots (three jackpot symbols a spin, three needed)
        // shows the pink one's win, then once it is collected the yellow one's; each collect gives back its own amount.
        [Fact]
        public void DiscosTwoJackpotsReleasedInOneSpinAreShownAndCollectedInTurn()
        {
            UseServer(data =>
            {
                var disco = data["Machines"][1];
                var reel = disco["ReelSymbols"][0].AsArray();
                for (int i = 0; i < reel.Count; i++)
                {
                    reel[i] = 11;
                }
                foreach (var jackpot in disco["Jackpots"].AsArray())
                {
                    jackpot["Required"] = 3;
                }
            });
            StartAsGuest();
            SpinTheDaysWheel();
            Click("Cheats/LevelUp");
            OpenMachine("Dreamland");
            Click("SpinButton");
            Click("StrengthGameWinDialog(Clone)/CloseButton");
            Click("BackButton");
            OpenMachine("Disco");
            var spin = Reply("SpinSlot");
            Click("SpinButton");
            RunUntil(() => GameObject.Find("JackpotBar") != null);

            var won = spin().Value.GetProperty("JackpotsData").EnumerateArray().ToDictionary(j => j.GetProperty("JackpotName").GetString(), j => j.GetProperty("JackpotCurrentReward").GetDouble());
            Assert.Equal(won["Mega"].ToString("N0"), Shown("JackpotBar/AmountText"));
            Click("JackpotBar/CollectButton");
            Assert.Equal(won["Mini"].ToString("N0"), Shown("JackpotBar/AmountText"));
            Click("JackpotBar/CollectButton");
            RunUntil(() => GameObject.Find("JackpotBar") == null
                && Shown("TopBarObject/CurrentBalance") == (spin().Value.GetProperty("CurrentBalance").GetDouble() + won["Mega"] + won["Mini"]).ToString("N0"));
        }

        // J26: the JackpotGame cheat plays the three wheels of its data file (two tickets, then 10,000 coins) to the win
        // dialog; its collect closes it, and the balance is credited by the client alone.
        [Fact]
        public void TheJackpotGameSpinsItsThreeWheelsToTheWinAndCreditsIt()
        {
            StartAsGuest();
            SpinTheDaysWheel();
            var user = GenericSingleton<UserDataManager>.Instance.User;
            RunUntil(() => Shown("TopBarObject/CurrentBalance") == user.CurrentBalance.ToString("N0"));
            double before = user.CurrentBalance;
            Click("Cheats/JackpotGame");
            RunUntil(() => GameObject.Find("JackpotGameDialog(Clone)/Round3/Wheel/Slice 0") != null);
            Click("JackpotGameDialog(Clone)/SpinButton");
            RunUntil(() => Shown("JackpotGameWinDialog(Clone)/coinsAmountText") == "10,000", 2000);
            Assert.Equal("Round 3", Shown("JackpotGameDialog(Clone)/HostesText"));
            Click("JackpotGameWinDialog(Clone)/CollectButton");
            RunUntil(() => GameObject.Find("JackpotGameDialog(Clone)") == null && Shown("TopBarObject/CurrentBalance") == (before + 10000).ToString("N0"));
        }
    }
}
