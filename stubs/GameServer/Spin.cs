// Stand-in for the game's server (not the real one): the machines and the spin. Reels, paylines and pay
// tables come from GameServerData.json; stops come from the seeded random source.
namespace GameServer
{
    public partial class Game
    {
        private class Outcome
        {
            public List<object> LineWins = new List<object>();
            public double LineTotal;
            public int LongestRun;
            public List<object> Scatters = new List<object>();
            public int JackpotCells;
            public bool JackpotOnEveryReel = true;
        }

        private MachineDef Machine(Dictionary<string, string> p)
        {
            return _data.Machines.FirstOrDefault(m => m.MachineId == Int(p, "id", -1));
        }

        private MachineJackpot[] MachineJackpots(User user, MachineDef m)
        {
            MachineJackpot[] jackpots;
            if (!user.MachineJackpots.TryGetValue(m.MachineId, out jackpots))
                user.MachineJackpots[m.MachineId] = jackpots = m.Jackpots.Select(d => new MachineJackpot { Def = d, Reward = d.Seed }).ToArray();
            return jackpots;
        }

        private static object MachineJackpotData(MachineJackpot j, int won, bool released, double reward)
        {
            return new
            {
                JackpotName = j.Def.Name,
                JackpotCurrentCount = j.Count,
                JackpotRequiredcollectables = j.Def.Required,
                JackpotCurrentReward = reward,
                CollectablesWon = won,
                IsJackpotReleased = released,
                ResetAmount = j.Def.Seed,
                MinBet = 0,
            };
        }

        private object MachineInfo(User user, Dictionary<string, string> p)
        {
            var m = Machine(p);
            if (m == null)
                return Fail(UnknownMachine);
            FreeSpinState fs;
            user.FreeSpins.TryGetValue(m.MachineId, out fs);
            return new
            {
                ResultCode = 0,
                ResultSubCode = 0,
                m.MachineId,
                m.MachineName,
                CreditValue = 1,
                m.CreditMultipliersList,
                MaxPaylines = m.PayLines.Length,
                ReelSymbols = m.ReelSymbols.Select((s, i) => (i, s)).ToDictionary(x => x.i.ToString(), x => x.s),
                m.WildOrdinal,
                m.ScatterOrdinal,
                m.JackpotOrdinal,
                PayLines = m.PayLines.Select((rows, i) => new { Ordinal = i + 1, Coordinates = rows.Select((r, c) => new { Column = c + 1, Row = r }).ToArray() }).ToArray(),
                m.PayTable,
                FreeSpinsRemaining = fs?.Remaining ?? 0,
                FreeSpinsPlayed = fs?.Played ?? 0,
                FreeSpinsRemainingBetLines = fs?.Lines ?? 0,
                FreeSpinsRemainingBetAmount = fs?.Amount ?? 0,
                FreeSpinsRemainingTotalWinAmount = fs?.TotalWin ?? 0,
                JackpotsData = MachineJackpots(user, m).Select(j => MachineJackpotData(j, 0, false, j.Reward)).ToArray(),
                MissionData = Missions(user),
                EventItemState = 0,
            };
        }

        // The symbols shown: Rows cells per reel, from the stop down the strip (wrapping).
        private static int Cell(MachineDef m, int[] stops, int reel, int row)
        {
            var strip = m.ReelSymbols[reel];
            return strip[(stops[reel] + row) % strip.Length];
        }

        // Line wins: the same symbol from the leftmost reel along each played line, the wild standing
        // for any symbol but the scatter and the jackpot symbol, paid from the table times the bet per line.
        private static Outcome Evaluate(MachineDef m, int[] stops, int lines, double betPerLine)
        {
            var o = new Outcome();
            for (int line = 0; line < lines; line++)
            {
                var rows = m.PayLines[line];
                int symbol = rows.Select((r, c) => Cell(m, stops, c, r - 1)).FirstOrDefault(s => s != m.WildOrdinal, m.WildOrdinal);
                if (symbol == m.ScatterOrdinal || symbol == m.JackpotOrdinal)
                    continue;
                int run = 0;
                while (run < rows.Length && (Cell(m, stops, run, rows[run] - 1) == symbol || Cell(m, stops, run, rows[run] - 1) == m.WildOrdinal))
                    run++;
                Dictionary<string, double> pays;
                double pay;
                if (!m.PayTable.TryGetValue(symbol.ToString(), out pays) || !pays.TryGetValue(run.ToString(), out pay))
                    continue;
                o.LineTotal += pay * betPerLine;
                o.LongestRun = Math.Max(o.LongestRun, run);
                o.LineWins.Add(new
                {
                    LineID = line + 1,
                    WinAmount = pay * betPerLine,
                    WinningSymbolsIndices = Enumerable.Range(0, run).Select(c => new { Reel = c, Row = rows[c] - 1 }).ToArray(),
                });
            }
            for (int reel = 0; reel < m.ReelSymbols.Length; reel++)
            {
                bool jackpotHere = false;
                for (int row = 0; row < m.Rows; row++)
                {
                    int s = Cell(m, stops, reel, row);
                    if (s == m.ScatterOrdinal)
                        o.Scatters.Add(new { Column = reel + 1, Row = row + 1 });
                    if (s == m.JackpotOrdinal)
                    {
                        o.JackpotCells++;
                        jackpotHere = true;
                    }
                }
                o.JackpotOnEveryReel &= jackpotHere;
            }
            return o;
        }

        private int[] RandomStops(MachineDef m)
        {
            return m.ReelSymbols.Select(s => _random.Next(s.Length)).ToArray();
        }

        // SetNextSpinWin: 2 a big win, 3 a mega win, 4 the scatter bonus, 5 the scatter pick, 6 the free spins won
        // by the scatters alone (no line win), any other value a line win.
        private bool Meets(MachineDef m, int winType, Outcome o, double bet)
        {
            switch (winType)
            {
                case 2: return o.LineTotal >= _data.BigWinTimes * bet;
                case 3: return o.LineTotal >= _data.MegaWinTimes * bet;
                case 4: return o.Scatters.Count >= m.ScatterCount;
                case 5: return m.PickScatters > 0 && o.Scatters.Count >= m.PickScatters && o.Scatters.Count < m.ScatterCount;
                case 6: return m.FreeSpinsScatters > 0 && o.Scatters.Count >= m.FreeSpinsScatters && o.LineTotal == 0;
                default: return o.LineTotal > 0;
            }
        }

        private object SpinSlot(User user, Dictionary<string, string> p)
        {
            var m = Machine(p);
            if (m == null)
                return Fail(UnknownMachine);
            int lines = Int(p, "lines", 0), tier = Int(p, "machineTier", 1);
            double amount = Num(p, "amount");
            bool free = Int(p, "spinType", 1) == 2;
            FreeSpinState fs;
            user.FreeSpins.TryGetValue(m.MachineId, out fs);
            if (free)
            {
                if (fs == null || fs.Remaining <= 0)
                    return Fail(BadBet, 1);
                lines = fs.Lines;
                amount = fs.Amount;
                fs.Remaining--;
                fs.Played++;
            }
            else if (lines < 1 || lines > m.PayLines.Length || amount <= 0 || lines * amount > user.Balance)
            {
                return Fail(BadBet);
            }
            double bet = lines * amount;
            var now = Now();
            if (!free)
            {
                user.Balance -= bet;
                user.Xp += bet * _data.XpPerCoin;
                foreach (var j in _jackpots)
                    j.Amount += j.Def.Share * bet;
            }

            int[] stops = RandomStops(m);
            var o = Evaluate(m, stops, lines, amount);
            if (user.NextSpinWin >= 0)
            {
                for (int tries = 0; tries < 200000 && !Meets(m, user.NextSpinWin, o, bet); tries++)
                {
                    stops = RandomStops(m);
                    o = Evaluate(m, stops, lines, amount);
                }
                user.NextSpinWin = -1;
            }
            double total = o.LineTotal;

            // The scatter bonus, when the stops show enough scatters.
            int freeSpinsWon = 0;
            object wheelOfFortune = null;
            object[] wheelsOfFortune = null;
            if (o.Scatters.Count >= m.ScatterCount)
            {
                int index = _random.Next(m.BonusValues.Length);
                if (m.FreeSpinsScatters > 0 && o.Scatters.Count >= m.FreeSpinsScatters)
                {
                    freeSpinsWon = m.FreeSpins;
                }
                else if (m.Bonus == "wheel")
                {
                    // Slots of value 0 give the free spins, the others that many times the bet.
                    if (m.BonusValues[index] == 0)
                        freeSpinsWon = m.FreeSpins;
                    total += m.BonusValues[index] * bet;
                    wheelOfFortune = ScatterWin(1, m.BonusValues, index, m.BonusValues.Select(v => v > 0 ? 1 : 3).ToArray(), bet, m.BonusValues[index] * bet);
                }
                else
                {
                    // The double wheel: the outer wheel's coins times the inner wheel's multiplier.
                    var coins = m.BonusValues.Select(v => Math.Round(v * bet)).ToArray();
                    int inner = _random.Next(m.BonusMultipliers.Length);
                    total += coins[index] * m.BonusMultipliers[inner];
                    wheelsOfFortune = new[]
                    {
                        ScatterWin(1, coins, index, coins.Select(v => 1).ToArray(), 1, coins[index]),
                        ScatterWin(2, m.BonusMultipliers, inner, m.BonusMultipliers.Select(v => 6).ToArray(), coins[index], coins[index] * m.BonusMultipliers[inner]),
                    };
                }
            }
            else if (m.PickScatters > 0 && o.Scatters.Count >= m.PickScatters)
            {
                // The scatter pick: one of PickValues times the bet, the one the stops point at.
                int pick = stops.Sum() % m.PickValues.Length;
                total += m.PickValues[pick] * bet;
                wheelOfFortune = ScatterWin(1, m.PickValues, pick, m.PickValues.Select(v => 1).ToArray(), bet, m.PickValues[pick] * bet);
            }
            if (freeSpinsWon > 0)
            {
                if (fs == null || fs.Remaining == 0 && !free)
                    user.FreeSpins[m.MachineId] = fs = new FreeSpinState { Lines = lines, Amount = amount };
                fs.Remaining += freeSpinsWon;
            }
            if (free)
            {
                fs.TotalWin += total;
                if (fs.Remaining == 0)
                    user.FreeSpins.Remove(m.MachineId);
            }

            // The machine's own jackpots collect the jackpot symbols shown.
            double held = 0;
            var machineJackpots = MachineJackpots(user, m).Select(j =>
            {
                if (!free)
                    j.Reward += j.Def.Share * bet;
                j.Count += o.JackpotCells;
                if (j.Count < j.Def.Required)
                    return MachineJackpotData(j, o.JackpotCells, false, Math.Floor(j.Reward));
                double reward = Math.Floor(j.Reward);
                user.Balance += reward;
                if (j.Def.HeldUntilCollect)
                    held += reward;
                j.Count = 0;
                j.Reward = j.Def.Seed;
                return MachineJackpotData(j, o.JackpotCells, true, reward);
            }).ToArray();

            // A global jackpot: the jackpot symbol on every reel wins the one of the machine's tier; WinJackpot forces it.
            int jackpotTier = user.JackpotTier > 0 ? user.JackpotTier : o.JackpotOnEveryReel ? tier : 0;
            user.JackpotTier = 0;
            GlobalJackpot winner = null;
            double jackpotWon = 0;
            object[] jackpotWheel = null;
            if (jackpotTier > 0)
            {
                winner = _jackpots[Math.Min(jackpotTier, _jackpots.Count) - 1];
                jackpotWon = winner.Current(now);
                user.Balance += jackpotWon;
                winner.Amount = winner.Def.Seed;
                jackpotWheel = new[] { JackpotWheel(winner.Def.DisplayName, jackpotWon) };
            }

            user.Balance += total;
            user.Spins++;
            user.Wins += total > 0 ? 1 : 0;
            user.Won += total;
            int levelFrom = user.CheatLevelFrom > 0 ? user.CheatLevelFrom : user.Level;
            double levelBonus = LevelUp(user) + user.CheatLevelBonus;
            user.CheatLevelFrom = 0;
            user.CheatLevelBonus = 0;
            bool levelUp = user.Level > levelFrom;
            var strikes = user.LevelStrikes;
            user.LevelStrikes = null;

            return new
            {
                ResultCode = 0,
                ResultSubCode = 0,
                ReelsPositions = stops,
                LineWins = o.LineWins,
                TotalWinAmount = total,
                // Without the level-up bonus and a held jackpot's reward, which the client adds itself.
                CurrentBalance = user.Balance - levelBonus - held,
                CurrentXP = user.Xp,
                IsBigWin = total >= _data.BigWinTimes * bet && total < _data.MegaWinTimes * bet,
                IsMegaWin = total >= _data.MegaWinTimes * bet,
                Is4InRow = o.LongestRun == 4,
                Is5InRow = o.LongestRun >= 5,
                IsBonusRoundWon = wheelOfFortune != null || wheelsOfFortune != null,
                FreeSpinsWon = freeSpinsWon,
                ScatterSymbolLocations = o.Scatters,
                WheelOfFortuneResponse = wheelOfFortune,
                WheelOfFortuneResponseList = wheelsOfFortune,
                GlobalJackpots = GlobalJackpots(winner, jackpotWon),
                WheelData = jackpotWheel,
                JackpotsData = machineJackpots,
                IsNewLevelReached = levelUp,
                NewLevelName = levelUp ? user.Level.ToString() : string.Empty,
                NewLevelNextLevelRequiredXP = LevelMinXp(user.Level + 1),
                NewLevelReachedBonusAmount = levelBonus,
                LevelUpPrizeResponse = strikes != null ? new { AvailableValues = _data.PrizeValues, StrikeValues = strikes } : null,
                GamesOpenedId = _data.Machines.Where(x => x.UnlockLevel > levelFrom && x.UnlockLevel <= user.Level).Select(x => (long)x.MachineId).ToArray(),
                MissionData = Missions(user),
                EventItemState = 0,
            };
        }

        // A wheel result; type 1 is coins (3 free spins, 6 a multiplier).
        private static object ScatterWin(int id, double[] values, int selected, int[] types, double betMultiplier, double prize)
        {
            return new { Id = id, AvailableValues = values, SelectedIndex = selected, AvailableTypes = types, BetMultiplier = betMultiplier, WheelPrize = prize };
        }

        // The jackpot wheel shown for a global jackpot win: coin slices and jackpot slices, landing on the one won.
        private object JackpotWheel(string name, double won)
        {
            var names = _jackpots.Select(j => j.Def.DisplayName).ToArray();
            var types = Enumerable.Range(0, _data.DailyWheelSlices).Select(i => i % 5 == 0 ? names[i / 5 % names.Length] : "Coins").ToArray();
            var values = types.Select((t, i) => t == "Coins" ? _data.DailyWheelCoins[i % _data.DailyWheelCoins.Length] : 0).ToArray();
            var slots = Enumerable.Range(0, types.Length).Where(i => types[i] == name).ToArray();
            int selected = slots[_random.Next(slots.Length)];
            values[selected] = won;
            return Wheel(1, values, types, selected);
        }
    }
}
