/*
 * Opens the Dreamland machine from the lobby and checks what the player sees against the server's
 * replies. The reels are checked against the machine info's strips and the spin's stops, the bars'
 * labels against balances and wins, and the dialogs for big wins, jackpots, the scatter wheel and
 * the paytable. OpenDreamland starts as a guest, spins the day's wheel out of the way, optionally
 * clicks a lobby cheat, then captures GetSlotMachineInfo while the machine opens. Spin captures
 * SpinSlot and waits for every reel to stop, so callers see the final state. NextSpinWins sets the
 * server's outcome before Spin is called.
 */
using System.Linq;
using System.Text.Json;
using Assets.Scripts;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Dreamland opened at the Beginner tier from the lobby: spins, bets, wins and the paytable.
    public class MachineTests : SceneTests
    {
        /// <summary>
        /// Reached through GenericSingleton, so every test reads the one shared user and current
        /// bet.
        /// </summary>
        private static UserDataManager Users
        {
            get { return GenericSingleton<UserDataManager>.Instance; }
        }

        // After the lobby's cheat of that name, if any.
        private JsonElement OpenDreamland(string cheat = null)
        {
            StartAsGuest();
            SpinTheDaysWheel();
            if (cheat != null)
            {
                Click(cheat);
            }
            // The reply getter is armed before the machine opens, so the info requested on opening
            // is the one captured.
            var machine = Reply("GetSlotMachineInfo");
            OpenMachine("Dreamland");
            RunUntil(() => machine() != null);
            return machine().Value;
        }

        private JsonElement Spin(string button = "SpinButton")
        {
            var reply = Reply("SpinSlot");
            Click(button);
            // Both conditions are needed: waiting on the reply alone would let assertions run
            // while the reels still move.
            RunUntil(() => reply() != null && GameManager.Instance.Slot.Reels.All(r => !r.IsSpinning));
            return reply().Value;
        }

        // The server's cheat for the next spin's outcome (2 a big win, 4 the scatter bonus), through the lobby's cheat code.
        private void NextSpinWins(int winType)
        {
            var cheat = Reply("SetNextSpinWin");
            // Calls the lobby's handler directly with the chosen win type instead of clicking a
            // button.
            GameManager.Instance.LobbyCanvas.GetComponent<LobbyManager>().OnNextSpinWin(winType);
            RunUntil(() => cheat() != null);
        }

        // The reels show the spin's stops: each reel's strip from its stop down.
        private static void AssertReelsShow(JsonElement machine, JsonElement spin)
        {
            // ReelsPositions gives one stop index per reel into that reel's strip in ReelSymbols,
            // which is keyed by the reel's number as a string.
            var stops = spin.GetProperty("ReelsPositions").EnumerateArray().Select(p => p.GetInt32()).ToArray();
            for (int reel = 0; reel < stops.Length; reel++)
            {
                var strip = machine.GetProperty("ReelSymbols").GetProperty(reel.ToString()).EnumerateArray().Select(s => s.GetInt32()).ToArray();
                for (int row = 0; row < 3; row++)
                {
                    // Rows wrap around the strip: with a strip of 20 and a stop of 19, the rows
                    // show symbols 19, 0 and 1; sprite names join the machine name and the symbol
                    // id.
                    Assert.Equal("Dreamland_" + strip[(stops[reel] + row) % strip.Length], GameManager.Instance.Slot.Reels[reel].GetImageAtIndex(row).sprite.name);
                }
            }
        }

        [Fact]
        public void AWinningSpinShowsTheServersReelsAndLineWinsAndTheBoundLabelsItsBalanceAndXP()
        {
            // The NextSpinWin cheat clicked in the lobby makes this spin a win, so won is above
            // zero.
            var machine = OpenDreamland("NextSpinWin");
            double before = Users.User.CurrentBalance;
            int bet = Users.CurrentBet;
            var reply = Reply("SpinSlot");
            Click("SpinButton");
            RunUntil(() => reply() != null);

            var spin = reply().Value;
            // The reply arrives before the reels stop, so the reels are checked only after all of
            // them have stopped.
            RunUntil(() => GameManager.Instance.Slot.Reels.All(r => !r.IsSpinning));
            AssertReelsShow(machine, spin);
            double won = spin.GetProperty("TotalWinAmount").GetDouble();
            Assert.True(won > 0);
            // The new balance is the old one less the bet plus the win; for example, 10,000 - 100
            // + 250 gives 10,150.
            Assert.Equal(before - bet + won, spin.GetProperty("CurrentBalance").GetDouble());
            // The lines' total below; above, each line in turn when there are more than one.
            var lines = spin.GetProperty("LineWins");
            string line = lines.GetArrayLength() == 1 ? "Total Won"
                : "Line " + lines[0].GetProperty("LineID").GetInt32() + " Wins " + lines[0].GetProperty("WinAmount").GetDouble().ToString("N0");
            RunUntil(() => GameManager.Instance.BottomBar.TotalWonText.text == line);
            Assert.Equal(won.ToString("N0"), GameManager.Instance.BottomBar.BottomTextBar.text);
            // The top bar's bound labels: the balance, and the level's progress (from level 1's 0 XP).
            RunUntil(() => Shown("CurrentBalance") == spin.GetProperty("CurrentBalance").GetDouble().ToString("N0"));
            // Progress is the XP over the next level's requirement, compared to three decimal
            // places; for example, 30 of 300 gives 0.1.
            Assert.Equal(spin.GetProperty("CurrentXP").GetDouble() / spin.GetProperty("NewLevelNextLevelRequiredXP").GetDouble(),
                GameObject.Find("LevelProgressPercentage").GetComponent<Slider>().value, 3);
            Assert.Equal("1", Shown("Level"));
        }

        // Stop pressed before the server answers (the space key's Stop while the button shows) stops the reels at once;
        // that answer then leaves them alone, so the next spin's reels land on its own stops.
        [Fact]
        public void AStopBeforeTheAnswerLeavesTheNextSpinsReelsToItsOwnStops()
        {
            var machine = OpenDreamland();
            Spin();
            var stopped = Reply("SpinSlot");
            Click("SpinButton");
            GameManager.Instance.BottomBar.OnStopButtonPress();
            // Waits for the late answer to the stopped spin, so the next Spin is checked against
            // its own ReelsPositions.
            RunUntil(() => stopped() != null);
            AssertReelsShow(machine, Spin());
        }

        // A reel of the ReelManager kind (here one cell on the first of five reels of 20 symbols) starts anywhere on
        // its strip, not only on its first five symbols.
        [Fact]
        public void AReelManagerStartsAnywhereOnItsStrip()
        {
            // Twenty symbols, so there are positions from 5 upward beyond the first five.
            var strip = Enumerable.Range(0, 20).ToArray();
            var machine = new MachineInfoJson { MachineName = "Strip", ReelSymbols = Enumerable.Range(0, 5).ToDictionary(i => i.ToString(), i => strip) };
            // Sprites are named Strip_ plus the symbol id, which the check below parses back after
            // the six-character prefix.
            MachinesManager.Instance.MachineVisualsFromJson["Strip"] = new MachineVisualDataFromJson { Symbols = strip.Select(i => new Sprite { name = "Strip_" + i }).ToList() };
            var reel = new GameObject("Reel").AddComponent<ReelManager>();
            reel.ReelAnimator = reel.gameObject.AddComponent<Animator>();
            reel.Cells = new[] { new GameObject("Cell", typeof(RectTransform)).AddComponent<Image>() };
            // Init is repeated up to 30 times, and the test passes once any start shows symbol 5
            // or higher; a reel that only ever started within its first five symbols would never
            // pass.
            Assert.Contains(Enumerable.Range(0, 30), i =>
            {
                reel.Init(machine, 0);
                return int.Parse(reel.Cells[0].sprite.name.Substring(6)) >= 5;
            });
        }

        [Fact]
        public void BetStepsGoThroughTheTiersStepsAndMaxBetSpinsAtTheTop()
        {
            OpenDreamland();
            // The Beginner tier's steps in Dreamland's RollerInfo, from 100.
            var steps = new[] { "200", "500", "1,000", "2,000" };
            // Each plus click moves up one step, and the label shows it formatted with N0; at the
            // top step plus is disabled.
            foreach (var step in steps)
            {
                Click("ButtonPlus");
                Assert.Equal(step, Shown("MainSelectionText"));
            }
            Assert.False(GameObject.Find("ButtonPlus").GetComponent<Button>().interactable);
            // Going down revisits the steps in reverse, skipping the 2,000 it starts on, and ends
            // at 100, where minus is disabled.
            foreach (var step in steps.Reverse().Skip(1).Concat(new[] { "100" }))
            {
                Click("ButtonMinus");
                Assert.Equal(step, Shown("MainSelectionText"));
            }
            Assert.False(GameObject.Find("ButtonMinus").GetComponent<Button>().interactable);

            double before = Users.User.CurrentBalance;
            // From the bottom step, max bet jumps straight to the tier's top of 2,000 and spins
            // with it, so the balance is before - 2000 + win.
            var spin = Spin("MaxBetButton");
            Assert.Equal("2,000", Shown("MainSelectionText"));
            Assert.Equal(before - 2000 + spin.GetProperty("TotalWinAmount").GetDouble(), spin.GetProperty("CurrentBalance").GetDouble());
        }

        [Fact]
        public void ABigWinShowsItsDialogCountingUpToTheWin()
        {
            OpenDreamland();
            NextSpinWins(2);
            var spin = Spin();
            Assert.True(spin.GetProperty("IsBigWin").GetBoolean());
            string won = spin.GetProperty("TotalWinAmount").GetDouble().ToString("N0");
            // The dialog counts up, so the test waits until it reads the full win, then until the
            // dialog closes by itself, then for the balance label.
            RunUntil(() => GameObject.Find("BigWinDialog(Clone)") != null && Shown("BigWinDialog(Clone)/AmounText") == won);
            RunUntil(() => GameObject.Find("BigWinDialog(Clone)") == null);
            RunUntil(() => Shown("CurrentBalance") == spin.GetProperty("CurrentBalance").GetDouble().ToString("N0"));
        }

        [Fact]
        public void TheCupsFillToTheJackpotAndTheScatterWheelLandsOnTheServersSlot()
        {
            // The jackpot symbol all along the first reel: three more for the cups each spin.
            UseServer(data =>
            {
                var reel = data["Machines"][0]["ReelSymbols"][0].AsArray();
                for (int i = 0; i < reel.Count; i++)
                {
                    reel[i] = 11;
                }
            });
            OpenDreamland();
            JsonElement jackpot;
            // Spins until the server reports the jackpot released, with each spin adding to the
            // count.
            do
            {
                var spin = Spin();
                jackpot = spin.GetProperty("JackpotsData")[0];
                if (!jackpot.GetProperty("IsJackpotReleased").GetBoolean())
                {
                    // A 1.5-second wait lets the cups appear before they are counted.
                    Wait(1.5f);
                    // The five cups show the count's share of the requirement, rounded down by
                    // integer division: 7 of 15 gives 7*5/15 = 2 cups.
                    Assert.Equal(jackpot.GetProperty("JackpotCurrentCount").GetInt32() * 5 / jackpot.GetProperty("JackpotRequiredcollectables").GetInt32(),
                        Enumerable.Range(1, 5).Count(i => GameObject.Find("Cup" + i) != null));
                }
            }
            while (!jackpot.GetProperty("IsJackpotReleased").GetBoolean());
            // On release, the scatter win dialog shows the jackpot's reward and then closes by
            // itself.
            RunUntil(() => GameObject.Find("DreamlandScatterWinDialog(Clone)") != null);
            Assert.Equal(jackpot.GetProperty("JackpotCurrentReward").GetDouble().ToString("N0"), Shown("WinAmountText"));
            RunUntil(() => GameObject.Find("DreamlandScatterWinDialog(Clone)") == null);

            // Type 4 sets off the scatter bonus; the spin's WheelOfFortuneResponse holds the
            // multiplier, the prize and the slot the wheel must land on.
            NextSpinWins(4);
            var wheel = Spin().GetProperty("WheelOfFortuneResponse");
            Click("JackpotPreGameDialog(Clone)/StartButton");
            RunUntil(() => GameObject.Find("DreamlandScatterDialog(Clone)") != null);
            Assert.Equal("x" + wheel.GetProperty("BetMultiplier").GetDouble().ToString("N0"), Shown("MultiplierText"));
            double prize = wheel.GetProperty("WheelPrize").GetDouble();
            // The total text stays empty while the wheel turns, so the test waits for it; a zero
            // prize shows free spins instead of an amount.
            RunUntil(() => Shown("TotalWinText") != string.Empty);
            Assert.Equal(prize > 0 ? prize.ToString("N0") : "Free Spins!!!", Shown("TotalWinText"));
            float angle = GameObject.Find("DreamlandScatterDialog(Clone)/Wheel").transform.eulerAngles.z;
            // Slots are 45 degrees apart; adding 540, taking mod 360 and subtracting 180 maps the
            // difference into -180..180. For example, slot 3 and an angle of 136 give (136 - 135 +
            // 540) % 360 - 180 = 1, which is within 2 degrees.
            Assert.InRange((angle - wheel.GetProperty("SelectedIndex").GetInt32() * 45 + 540) % 360 - 180, -2, 2);
            RunUntil(() => GameObject.Find("DreamlandScatterDialog(Clone)") == null);
        }

        [Fact]
        public void ThePaytablePagesForwardAndBackAndCloses()
        {
            OpenDreamland();
            Click("PaytableButton");
            // Each page is a Background_ object whose Image is enabled only while that page shows.
            System.Func<int, bool> page = i => GameObject.Find("Background_" + i).GetComponent<Image>().enabled;
            RunUntil(() => page(0) && !page(1));
            Assert.False(page(1));
            // Back is disabled on the first page and Forward on the last; there are two pages
            // here.
            Assert.False(GameObject.Find("ButtonBack").GetComponent<Button>().interactable);
            Click("ButtonFwd");
            Assert.True(page(1) && !page(0));
            Assert.False(GameObject.Find("ButtonFwd").GetComponent<Button>().interactable);
            Click("ButtonBack");
            Assert.True(page(0) && !page(1));
            Click("PaytableDialogDreamland(Clone)/CloseButton(Clone)");
            RunUntil(() => GameObject.Find("PaytableDialogDreamland(Clone)") == null);
        }

        // A machine whose sounds are set not to play their music at start (PlayBgOnStart off) opens without it.
        [Fact]
        public void AMachineSetToPlayNoMusicAtStartOpensWithoutIt()
        {
            StartAsGuest();
            SpinTheDaysWheel();
            // The flag is set on the loaded DreamlandSounds prefab before the machine opens.
            Prefabs.Load("DreamlandSounds").GetComponent<SoundInitiator>().PlayBgOnStart = false;
            bool music = false;
            // Music is detected through the engine's log line for the background AudioSource; |=
            // keeps the flag true once it has been seen.
            Application.LogCallback log = (text, stack, type) => music |= text == "AudioSource.Play: background";
            Application.logMessageReceived += log;
            OpenMachine("Dreamland");
            // One second covers the machine's start before the handler is removed.
            Wait(1);
            Application.logMessageReceived -= log;
            Assert.False(music);
        }
    }
}
