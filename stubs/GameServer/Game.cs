// Stand-in for the game's server (not the real one): the players kept in memory and the endpoints
// other than the spin (Spin.cs). Every reply is computed from the request and the player's state.
using System.Globalization;

namespace GameServer
{
    public class User
    {
        public string DeviceId, FacebookId, Token, Session;
        public double Balance, Xp;
        public int Level = 1;
        public DateTime NextTimerBonus;
        public int TimerBonusCollected;
        public int DailyDay;
        public DateTime? DailyCollected, WheelGiven;
        public Dictionary<int, FreeSpinState> FreeSpins = new Dictionary<int, FreeSpinState>();
        public Dictionary<int, MachineJackpot[]> MachineJackpots = new Dictionary<int, MachineJackpot[]>();
        public int NextSpinWin = -1, JackpotTier;
        // A level-up made by the LevelUp cheat, reported by the next spin (the only reply that tells of one).
        public int CheatLevelFrom;
        public double CheatLevelBonus;
        // The strikes of a level-up's strength game, reported with that level-up.
        public float[] LevelStrikes;
        // What the missions count.
        public int Spins, Wins;
        public double Won;
        public HashSet<string> Purchases = new HashSet<string>();
    }

    public class FreeSpinState
    {
        public int Remaining, Played, Lines;
        public double Amount, TotalWin;
    }

    public class MachineJackpot
    {
        public MachineJackpotDef Def;
        public int Count;
        public double Reward;
    }

    public class GlobalJackpot
    {
        public GlobalJackpotDef Def;
        public double Amount;
        public DateTime Updated;

        // Grows by the second and by a share of every bet.
        public double Current(DateTime now)
        {
            Amount += Def.PerSecond * (now - Updated).TotalSeconds;
            Updated = now;
            return Math.Floor(Amount);
        }
    }

    public partial class Game
    {
        // Result codes: 0 success; any other value the client treats as a failure.
        public const int NoSession = 2, UnknownMachine = 3, BadBet = 4, NotYet = 5, UnknownPackage = 6, AlreadyReported = 7, MissingParam = 8;

        // A 1x1 PNG for the notification banners' BackgroundURL.
        public static readonly byte[] BannerImage = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4f4bhPwAHZALLB0SopwAAAABJRU5ErkJggg==");

        private readonly ServerData _data;
        private readonly Random _random;
        private readonly List<User> _users = new List<User>();
        private readonly Dictionary<string, User> _sessions = new Dictionary<string, User>();
        private readonly List<GlobalJackpot> _jackpots;
        private int _transactions;

        public Game(ServerData data, Random random)
        {
            _data = data;
            _random = random;
            _jackpots = data.GlobalJackpots.Select(d => new GlobalJackpot { Def = d, Amount = d.Seed, Updated = Now() }).ToList();
        }

        private static DateTime Now()
        {
            return DateTime.UtcNow;
        }

        public object Handle(string path, Dictionary<string, string> p)
        {
            switch (path.ToLowerInvariant())
            {
                case "bestjackpot/login/doguestaccountlogin": return GuestLogin(p);
                case "bestjackpot/login/dosocialnetworklogin": return SocialLogin(p);
                case "bestjackpot/account/getbranduserinfo": return WithUser(p, BrandUserInfo);
                case "bestjackpot/jackpot/getglobaljackpotdata": return WithUser(p, u => new { ResultCode = 0, Jackpots = GlobalJackpots(null, 0) });
                case "usernotifications/getusernotificationinfo": return WithUser(p, u => Notifications(u, p));
                case "bestjackpot/slotserver/getslotmachineinfo": return WithUser(p, u => MachineInfo(u, p));
                case "bestjackpot/slotserver/spinslot": return WithUser(p, u => SpinSlot(u, p));
                case "bestjackpot/incentives/processdailybonus": return WithUser(p, ProcessDailyBonus);
                case "bestjackpot/incentives/collecttimerbonus": return WithUser(p, CollectTimerBonus);
                case "bestjackpot/shop/getpackages": return WithUser(p, u => new { ResultCode = 0, ResultSubCode = 0, Packages = _data.Packages.Select(Package).ToArray() });
                case "bestjackpot/mobilepayments/reportpurchase": return WithUser(p, u => ReportPurchase(u, p));
                case "bestjackpot/cheats/levelup": return WithUser(p, CheatLevelUp);
                case "bestjackpot/cheats/winjackpot": return WithUser(p, u => { u.JackpotTier = Math.Max(1, Int(p, "machineTier", 1)); return new { ResultCode = 0 }; });
                case "bestjackpot/cheats/setnextspinwin": return WithUser(p, u => { u.NextSpinWin = Int(p, "winType", 1); return new { ResultCode = 0 }; });
                case "bestjackpot/cheats/dailywheel": return WithUser(p, u => new { ResultCode = 0, DailyWheel = DailyWheel(u, out _) });
                default: return null;
            }
        }

        private static object Fail(int code, int subCode = 0)
        {
            return new { ResultCode = code, ResultSubCode = subCode };
        }

        private object WithUser(Dictionary<string, string> p, Func<User, object> endpoint)
        {
            User user;
            return _sessions.TryGetValue(Str(p, "sessionid"), out user) ? endpoint(user) : Fail(NoSession);
        }

        #region Login

        private object GuestLogin(Dictionary<string, string> p)
        {
            string deviceId = Str(p, "deviceid"), token = Str(p, "deviceToken");
            if (deviceId == string.Empty)
                return Fail(MissingParam);
            var user = _users.FirstOrDefault(u => token != string.Empty && u.Token == token)
                ?? _users.FirstOrDefault(u => u.DeviceId == deviceId);
            return Login(user, u => u.DeviceId = deviceId);
        }

        private object SocialLogin(Dictionary<string, string> p)
        {
            string facebookId = Str(p, "socialNetworkUserId"), deviceId = Str(p, "deviceid"), token = Str(p, "deviceToken");
            if (facebookId == string.Empty || Str(p, "accessToken") == string.Empty)
                return Fail(MissingParam);
            // A guest signing in with Facebook for the first time keeps the guest's account.
            var user = _users.FirstOrDefault(u => u.FacebookId == facebookId)
                ?? _users.FirstOrDefault(u => u.FacebookId == null && token != string.Empty && u.Token == token)
                ?? _users.FirstOrDefault(u => u.FacebookId == null && deviceId != string.Empty && u.DeviceId == deviceId);
            return Login(user, u => u.FacebookId = facebookId);
        }

        private object Login(User user, Action<User> link)
        {
            bool isNew = user == null;
            if (isNew)
            {
                user = new User { Balance = _data.StartBalance, NextTimerBonus = Now(), Token = NewId("t") };
                _users.Add(user);
            }
            link(user);
            if (user.Session != null)
                _sessions.Remove(user.Session);
            user.Session = NewId("s");
            _sessions[user.Session] = user;
            return new { ResultCode = 0, ResultSubCode = 0, SessionId = user.Session, IsNewUser = isNew, MinVersion = _data.MinVersion, ExternalNetworkToken = user.Token };
        }

        private string NewId(string prefix)
        {
            var bytes = new byte[8];
            _random.NextBytes(bytes);
            return prefix + Convert.ToHexString(bytes).ToLowerInvariant();
        }

        #endregion

        #region Account, levels, bonuses

        private double LevelMinXp(int level)
        {
            return _data.LevelXpStep * (level - 1) * level / 2;
        }

        // Levels up while the XP passes the next threshold; pays and returns the level-up bonus (on the levels of
        // PrizeLevels the strength game's strikes).
        private double LevelUp(User user)
        {
            double bonus = 0;
            while (user.Xp >= LevelMinXp(user.Level + 1))
            {
                user.Level++;
                if (_data.PrizeLevels.Contains(user.Level))
                {
                    user.LevelStrikes = Strikes();
                    bonus += user.LevelStrikes.Sum();
                }
                else
                {
                    bonus += _data.LevelUpBonus * user.Level;
                }
            }
            user.Balance += bonus;
            return bonus;
        }

        private object BrandUserInfo(User user)
        {
            var now = Now();
            user.CheatLevelFrom = 0;
            user.CheatLevelBonus = 0;
            user.LevelStrikes = null;
            // The day's wheel is paid here, once a day; the client adds its win to the balance itself.
            double wheelWin = 0;
            var wheel = user.WheelGiven == now.Date ? null : DailyWheel(user, out wheelWin);
            return new
            {
                ResultCode = 0,
                CurrentBalance = user.Balance - wheelWin,
                CurrentXP = user.Xp,
                CurrentLevelXpRequirement = LevelMinXp(user.Level),
                NextXP = LevelMinXp(user.Level + 1),
                CurrentLevelName = user.Level.ToString(CultureInfo.InvariantCulture),
                SecondsRemainingToCollectTimerBonus = SecondsToTimerBonus(user, now),
                TimerBonusCollected = user.TimerBonusCollected,
                DailyBonusData = new { AllowDailyBonus = DailyBonusAllowed(user, now), DayOrdinal = DailyDay(user, now), WinAmount = _data.DailyBonusAmounts[DailyDay(user, now) - 1], WinAmounts = _data.DailyBonusAmounts },
                DailyWheel = wheel,
            };
        }

        private static long SecondsToTimerBonus(User user, DateTime now)
        {
            return Math.Max(0, (long)Math.Ceiling((user.NextTimerBonus - now).TotalSeconds));
        }

        private object CollectTimerBonus(User user)
        {
            var now = Now();
            double amount = 0;
            float[] strikes = null;
            if (now >= user.NextTimerBonus)
            {
                user.TimerBonusCollected = user.TimerBonusCollected % _data.MaxTimerBonusCollect + 1;
                // The collect that fills the last slider wins the strength game instead of the coins.
                strikes = user.TimerBonusCollected == _data.MaxTimerBonusCollect ? Strikes() : null;
                amount = strikes != null ? strikes.Sum() : _data.TimerBonusAmount + _data.TimerBonusPerLevel * user.Level;
                user.Balance += amount;
                user.NextTimerBonus = now.AddSeconds(_data.TimerBonusSeconds);
            }
            return new
            {
                ResultCode = amount > 0 ? 0 : NotYet,
                ResultSubCode = 0,
                SecondsRemainingToCollectTimerBonus = SecondsToTimerBonus(user, now),
                BonusAmount = amount,
                UpdatedBalance = user.Balance,
                TimerBonusCollected = user.TimerBonusCollected,
                MaxTimerBonusCollect = _data.MaxTimerBonusCollect,
                TimerBonusPrizeResponse = strikes == null ? null : new { AvailableValues = _data.PrizeValues, StrikeValues = strikes },
            };
        }

        // The strength game's strikes, picked from its values.
        private float[] Strikes()
        {
            return Enumerable.Range(0, _data.PrizeStrikes).Select(i => _data.PrizeValues[_random.Next(_data.PrizeValues.Length)]).ToArray();
        }

        // The missions of every user, their progress counted from the user's spins and wins.
        private object[] Missions(User user)
        {
            return _data.Missions.Select(d => new
            {
                d.TextTitle,
                d.GoalValue,
                Value = Math.Min(d.GoalValue, d.Counts == "Spins" ? user.Spins : d.Counts == "Wins" ? user.Wins : user.Won),
            }).ToArray();
        }

        private static bool DailyBonusAllowed(User user, DateTime now)
        {
            return user.DailyCollected != now.Date;
        }

        // The day of the nine-day calendar: the next day after a collect yesterday, else day 1.
        private int DailyDay(User user, DateTime now)
        {
            if (user.DailyCollected == now.Date)
                return user.DailyDay;
            if (user.DailyCollected == now.Date.AddDays(-1))
                return user.DailyDay % _data.DailyBonusAmounts.Length + 1;
            return 1;
        }

        private object ProcessDailyBonus(User user)
        {
            var now = Now();
            if (!DailyBonusAllowed(user, now))
                return new { ResultCode = NotYet, ResultSubCode = 0, AmountWon = 0.0, Balance = user.Balance };
            user.DailyDay = DailyDay(user, now);
            user.DailyCollected = now.Date;
            double amount = _data.DailyBonusAmounts[user.DailyDay - 1];
            user.Balance += amount;
            return new { ResultCode = 0, ResultSubCode = 0, AmountWon = amount, Balance = user.Balance };
        }

        // The daily wheels: one spin, two more for each ticket landed; the coins landed are paid here.
        private object[] DailyWheel(User user, out double win)
        {
            var wheels = new List<object>();
            int spins = 1;
            win = 0;
            for (int w = 0; w < spins; w++)
            {
                var values = new double[_data.DailyWheelSlices];
                var types = new string[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    bool ticket = i % _data.DailyWheelTicketEvery == 0;
                    values[i] = ticket ? 0 : _data.DailyWheelCoins[i % _data.DailyWheelCoins.Length];
                    types[i] = ticket ? "Ticket" : "Coins";
                }
                int selected = _random.Next(values.Length);
                while (types[selected] == "Ticket" && spins + 2 > _data.DailyWheelMaxSpins)
                    selected = _random.Next(values.Length);
                if (types[selected] == "Ticket")
                    spins += 2;
                win += values[selected];
                wheels.Add(Wheel(w + 1, values, types, selected));
            }
            user.Balance += win;
            user.WheelGiven = Now().Date;
            return wheels.ToArray();
        }

        private static object Wheel(int id, double[] values, string[] types, int selected)
        {
            return new { Id = id, AvailableElements = values.Select((v, i) => new { Value = v, Type = types[i] }).ToArray(), SelectedIndex = selected };
        }

        private object CheatLevelUp(User user)
        {
            if (user.CheatLevelFrom == 0)
                user.CheatLevelFrom = user.Level;
            user.Xp = Math.Max(user.Xp, LevelMinXp(user.Level + 1));
            user.CheatLevelBonus += LevelUp(user);
            return "OK";
        }

        #endregion

        #region Jackpots, notifications, shop

        private object[] GlobalJackpots(GlobalJackpot winner, double won)
        {
            var now = Now();
            return _jackpots.Select(j => (object)new
            {
                DisplayName = j.Def.DisplayName,
                CurrentAmount = j == winner ? won : j.Current(now),
                WinData = new { IsWinnerCurrentUser = j == winner },
            }).ToArray();
        }

        private object Notifications(User user, Dictionary<string, string> p)
        {
            var triggers = Str(p, "notificationsTriggerIds").Split(',').Select(s => s.Trim()).ToList();
            var shown = _data.Notifications
                .Where(n => triggers.Contains(n.TriggerId.ToString(CultureInfo.InvariantCulture)) && (n.BelowBalance <= 0 || user.Balance < n.BelowBalance))
                .Select(n => new { n.Type, n.Ordinal, n.BackgroundURL, n.CloseButtonURL, n.CloseOverButtonUrl, n.ActionUrl })
                .ToArray();
            return new { ResultCode = 0, UserNotifications = shown };
        }

        private static object Package(PackageDef d)
        {
            double free = Math.Round(d.CoinsValue * d.BonusPercent / 100);
            return new { d.PaymentCode, d.CoinsValue, FreeCoins = free, d.FinalPrice, d.ISOCurrencyCode, TotalCoins = d.CoinsValue + free, d.PackageTitle };
        }

        // The store's stand-in answers unpaid, so only a purchase that a test makes succeed arrives here.
        private object ReportPurchase(User user, Dictionary<string, string> p)
        {
            var package = _data.Packages.FirstOrDefault(d => d.PaymentCode == Str(p, "paymentCode"));
            string paymentId = Str(p, "mobilePaymentId");
            int code = package == null ? UnknownPackage : paymentId == string.Empty ? MissingParam : _users.Any(u => u.Purchases.Contains(paymentId)) ? AlreadyReported : 0;
            bool first = user.Purchases.Count == 0;
            if (code == 0)
            {
                user.Purchases.Add(paymentId);
                user.Balance += package.CoinsValue + Math.Round(package.CoinsValue * package.BonusPercent / 100);
            }
            return new
            {
                ResultCode = code,
                ResultSubCode = 0,
                ISOCurrency = package?.ISOCurrencyCode ?? string.Empty,
                Price = package?.FinalPrice ?? 0,
                CurrentBalance = user.Balance,
                TransactionId = code == 0 ? "T" + (++_transactions).ToString(CultureInfo.InvariantCulture) : string.Empty,
                PurchaseStatus = code == 0 ? 1 : 0,
                IsFTD = code == 0 && first,
                Message = code == 0 ? "Purchase credited" : code == UnknownPackage ? "Unknown package" : code == MissingParam ? "No payment id" : "Purchase already reported",
            };
        }

        #endregion

        #region Parameters

        private static string Str(Dictionary<string, string> p, string name)
        {
            string value;
            return p.TryGetValue(name, out value) && value != null ? value : string.Empty;
        }

        private static int Int(Dictionary<string, string> p, string name, int fallback)
        {
            int value;
            return int.TryParse(Str(p, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        // Floats come culture-formatted from the client ("12.5" or "12,5").
        private static double Num(Dictionary<string, string> p, string name)
        {
            double value;
            return double.TryParse(Str(p, name).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        #endregion
    }
}
