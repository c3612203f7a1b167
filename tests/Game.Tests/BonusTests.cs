using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using Assets.Scripts.MessengerPayloads;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The bonus flows the server starts: the strength game's prizes (J18, J19), missions (J33), Disco's scatter pick
    // (J15) and its free spins (J12).
    public class BonusTests : SceneTests
    {
        private static void StartWithTheDaysWheel()
        {
            StartAsGuest();
            SpinTheDaysWheel();
        }

        private static void Disco(int winType)
        {
            StartWithTheDaysWheel();
            OpenDisco(winType);
        }

        // Three strikes of the red button, each once the last one's weight has settled, the game's total following the
        // strikes until the win dialog covers it; the win dialog's total.
        private static string Strike(double[] strikes)
        {
            for (int i = 0; i < 3; i++)
            {
                Click("RedButton");
                Wait(3.6f);
                string total = strikes.Take(i + 1).Sum().ToString("N0");
                if (i < 2) RunUntil(() => Shown("StrengthGameDialog(Clone)/totalWin") == total);
            }
            RunUntil(() => GameObject.Find("StrengthGameWinDialog(Clone)") != null);
            Wait(3.5f);
            return Shown("StrengthGameWinDialog(Clone)/WinText");
        }

        // Runs until done, picking the first lamp of every scatter pick on the way, as fast as it takes a tap.
        private static void RunPicking(Func<bool> done)
        {
            RunUntil(() =>
            {
                GameObject.Find("ScatterWinDialog(Clone)/Lamp1")?.GetComponent<Button>().onClick.Invoke();
                return done();
            }, 20000);
        }

        // The second spin at the max bet reaches level 3, one of the data's prize levels.
        [Fact]
        public void ALevelUpOfThePrizeLevelsPlaysTheStrengthGameAndCreditsItsStrikes()
        {
            StartWithTheDaysWheel();
            OpenMachine("Dreamland");
            Click("MaxBetButton");
            Click("StrengthGameWinDialog(Clone)/CloseButton");
            var users = GenericSingleton<UserDataManager>.Instance;
            var reply = Reply("SpinSlot");
            Click("SpinButton");
            Click("LevelupDialog(Clone)/PlayButton");

            var spin = reply().Value;
            var prize = spin.GetProperty("LevelUpPrizeResponse");
            var values = prize.GetProperty("AvailableValues").EnumerateArray().Select(v => v.GetDouble().ToString("N0"));
            Assert.Equal(values, Enumerable.Range(1, 5).Select(i => Shown("StrengthGameDialog(Clone)/Value" + i)));
            var struck = prize.GetProperty("StrikeValues").EnumerateArray().Select(v => v.GetDouble()).ToArray();
            double strikes = struck.Sum();
            Assert.Equal(strikes.ToString("N0"), Strike(struck));
            Assert.Equal("3", Shown("StrengthGameWinDialog(Clone)/LevelText"));

            Click("StrengthGameWinDialog(Clone)/CloseButton");
            Assert.Equal(strikes, spin.GetProperty("NewLevelReachedBonusAmount").GetDouble());
            Assert.Equal(spin.GetProperty("CurrentBalance").GetDouble() + strikes, users.User.CurrentBalance);
            Assert.Equal(3, users.User.Level);
        }

        // The collect that fills the last timer-bonus slider (the data's MaxTimerBonusCollect, here the first) plays the
        // strength game of the reply's strikes, without a level-up (as the StrengthGame cheat): it ends in the lobby.
        [Fact]
        public void TheHourlyPrizePlaysTheStrengthGameWithoutALevelUpBackToTheLobby()
        {
            UseServer(data => data["MaxTimerBonusCollect"] = 1);
            StartWithTheDaysWheel();
            SignInToFacebookFromTheHourlyBonus();
            var collect = Reply("CollectTimerBonus");
            Click("CollectHourlyBonusButton");
            RunUntil(() => collect() != null);
            var strikes = collect().Value.GetProperty("TimerBonusPrizeResponse").GetProperty("StrikeValues").EnumerateArray().Select(v => v.GetDouble()).ToArray();
            Assert.Equal(strikes.Sum().ToString("N0"), Strike(strikes));
            Assert.Null(GameObject.Find("StrengthGameWinDialog(Clone)/MachineImage"));
            Click("StrengthGameWinDialog(Clone)/CloseButton");
            RunUntil(() => GameObject.Find("StrengthGameDialog(Clone)") == null && GameObject.Find("StrengthGameWinDialog(Clone)") == null);
            Assert.NotNull(GameObject.Find("LobbyCanvas/Cheats/StrengthGame"));
        }

        [Fact]
        public void TheMachineShowsTheMissionsAndEachSpinMovesThem()
        {
            StartWithTheDaysWheel();
            var info = Reply("GetSlotMachineInfo");
            OpenMachine("Dreamland");
            AssertMissionsShown(info().Value);

            var spin = Reply("SpinSlot");
            Click("SpinButton");
            RunUntil(() => spin() != null && Shown("Missions/Mission(Clone)/textStatus") == "1/50");
            AssertMissionsShown(spin().Value);
        }

        private static void AssertMissionsShown(JsonElement reply)
        {
            var shown = GameObject.Find("MainSceneObjectsHolder/Missions").transform;
            var sent = reply.GetProperty("MissionData").EnumerateArray().ToArray();
            Assert.Equal(3, sent.Length);
            Assert.Equal(sent.Length, shown.childCount);
            for (int i = 0; i < sent.Length; i++)
            {
                string goal = sent[i].GetProperty("GoalValue").GetDouble().ToString("N0"), title = sent[i].GetProperty("TextTitle").GetString();
                Assert.Equal(title.Substring(0, title.IndexOf('{')) + goal + title.Substring(title.IndexOf('}') + 1), shown.GetChild(i).Find("textTitle").GetComponent<Text>().text);
                Assert.Equal(sent[i].GetProperty("Value").GetDouble().ToString("N0") + "/" + goal, shown.GetChild(i).Find("textStatus").GetComponent<Text>().text);
            }
        }

        [Fact]
        public void DiscosScatterPickOpensToItsPrizeCreditedWithTheSpin()
        {
            Disco(5);
            var reply = Reply("SpinSlot");
            Click("SpinButton");
            RunUntil(() => reply() != null);
            var spin = reply().Value;
            string prize = spin.GetProperty("WheelOfFortuneResponse").GetProperty("WheelPrize").GetDouble().ToString("N0");
            RunPicking(() => GameObject.Find("ScatterWinDialog(Clone)/AmounText")?.GetComponent<Text>().text == prize);
            RunUntil(() => GameObject.Find("ScatterWinDialog(Clone)") == null);
            Assert.Equal(spin.GetProperty("CurrentBalance").GetDouble(), GenericSingleton<UserDataManager>.Instance.User.CurrentBalance);
        }

        // A trigger spin without a line win opens the free-spins dialog; after the run the spins are paid again.
        [Fact]
        public void FreeSpinsStartAtTheirDialogAndEndInPaidSpins()
        {
            // Disco paying nothing but its free spins (no line wins, no pick, no double wheel): a run that wins nothing.
            UseServer(data =>
            {
                var disco = data["Machines"][1];
                disco["PayTable"] = new JsonObject();
                disco["PickScatters"] = 0;
                disco["ScatterCount"] = 4;
            });
            Disco(6);
            bool ended = false;
            Messenger.Default.Subscribe<FreeSpinsEndPatload>(p => ended = true);
            var trigger = Reply("SpinSlot");
            Click("SpinButton");
            Click("FreeSpinsDialog(Clone)/StartButton");
            Assert.Empty(trigger().Value.GetProperty("LineWins").EnumerateArray());
            Assert.Equal(10, trigger().Value.GetProperty("FreeSpinsWon").GetInt32());
            RunUntil(() => ended, 20000);

            var paid = Reply("SpinSlot");
            Click("SpinButton");
            RunUntil(() => paid() != null);
            Assert.Equal(0, paid().Value.GetProperty("ResultCode").GetInt32());
            RunUntil(() => GenericSingleton<UserDataManager>.Instance.User.CurrentBalance == paid().Value.GetProperty("CurrentBalance").GetDouble());
        }
    }
}
