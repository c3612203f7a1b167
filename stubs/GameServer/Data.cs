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

    public class MachineJackpotDef
    {
        public string Name;
        public int Required;
        public double Seed, Share;
    }

    public class MachineDef
    {
        // MachineName and MachineId as in the client's RollerInfos; UnlockLevel is their LevelForTier1.
        public int MachineId, UnlockLevel, Rows, WildOrdinal, ScatterOrdinal, JackpotOrdinal, FreeSpins;
        public string MachineName;
        // ScatterCount scatters or more win the Bonus: "wheel" (8 slots, a 0 slot gives the free spins) or
        // "doubleWheel" (coins times a multiplier); FreeSpinsScatters or more (when above 0) win the free spins.
        public int ScatterCount, FreeSpinsScatters;
        public string Bonus;
        public double[] CreditMultipliersList, BonusValues, BonusMultipliers;
        public MachineJackpotDef[] Jackpots;
        // symbol ordinal -> count in a row -> pay, times the bet per line
        public Dictionary<string, Dictionary<string, double>> PayTable;
        // one row (1-based) per reel for each line; line ordinal = index + 1
        public int[][] PayLines;
        public int[][] ReelSymbols;
    }
}
