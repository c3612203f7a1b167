// Stand-in for the game's server (not the real one): the shape of its data file, GameServerData.json.
namespace GameServer
{
    public class ServerData
    {
        public string MinVersion;
        public double StartBalance, XpPerCoin, LevelXpStep, LevelUpBonus, BigWinTimes, MegaWinTimes;
        public int TimerBonusSeconds, MaxTimerBonusCollect;
        public double TimerBonusAmount, TimerBonusPerLevel;
        public double[] DailyBonusAmounts;
        public double[] DailyWheelCoins;
        public int DailyWheelSlices, DailyWheelTicketEvery, DailyWheelMaxSpins;
        // The strength game's prize: on the level-ups of PrizeLevels (instead of the level-up bonus) and on the
        // collect that fills the last timer-bonus slider, PrizeStrikes strikes picked from PrizeValues.
        public int[] PrizeLevels;
        public float[] PrizeValues;
        public int PrizeStrikes;
        public MissionDef[] Missions;
        public GlobalJackpotDef[] GlobalJackpots;
        public PackageDef[] Packages;
        public NotificationDef[] Notifications;
        public MachineDef[] Machines;
    }

    public class GlobalJackpotDef
    {
        public string DisplayName;
        public double Seed, Share, PerSecond;
    }

    public class PackageDef
    {
        public string PaymentCode, PackageTitle, ISOCurrencyCode;
        public double CoinsValue, BonusPercent;
        public float FinalPrice;
    }

    public class NotificationDef
    {
        public int TriggerId, Type, Ordinal;
        public double BelowBalance;
        public string BackgroundURL, CloseButtonURL, CloseOverButtonUrl, ActionUrl;
    }

    // A mission of every user: its title has a {...} place for the goal; Counts is "Spins", "Wins" or "Won".
    public class MissionDef
    {
        public string TextTitle, Counts;
        public double GoalValue;
    }

    public class MachineJackpotDef
    {
        public string Name;
        public int Required;
        public double Seed, Share;
        // The client holds a released reward back until its Collect adds it (Disco's jackpot bar).
        public bool HeldUntilCollect;
    }

    public class MachineDef
    {
        // MachineName and MachineId as in the client's RollerInfos; UnlockLevel is their LevelForTier1.
        public int MachineId, UnlockLevel, Rows, WildOrdinal, ScatterOrdinal, JackpotOrdinal, FreeSpins;
        public string MachineName;
        // ScatterCount scatters or more win the Bonus: "wheel" (8 slots, a 0 slot gives the free spins) or
        // "doubleWheel" (coins times a multiplier); FreeSpinsScatters or more (when above 0) win the free spins;
        // PickScatters or more (when above 0), below ScatterCount, win the scatter pick (one of PickValues times the bet).
        public int ScatterCount, FreeSpinsScatters, PickScatters;
        public string Bonus;
        public double[] CreditMultipliersList, BonusValues, BonusMultipliers, PickValues;
        public MachineJackpotDef[] Jackpots;
        // symbol ordinal -> count in a row -> pay, times the bet per line
        public Dictionary<string, Dictionary<string, double>> PayTable;
        // one row (1-based) per reel for each line; line ordinal = index + 1
        public int[][] PayLines;
        public int[][] ReelSymbols;
    }
}
