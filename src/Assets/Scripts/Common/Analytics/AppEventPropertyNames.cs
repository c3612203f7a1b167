/*
 * String constants naming the properties attached to analytics events. They fall into two blocks:
 * a user-wide block, and a block for the session or a single event. Every value here matches its
 * field name exactly, unlike some of the event names. Because these are const fields, the strings
 * are compiled into referencing code, so changing a value needs those callers rebuilt.
 */
using UnityEngine;

namespace Assets.Scripts.Common.Analytics
{
    public static class AppEventPropertyNames
    {
        /// <summary>
        /// First block: user-level state such as balance, XP, level, the LT-prefixed totals, days
        /// since purchase or install, data versions and jackpot rank amounts.
        /// </summary>
        public const string CreditsBalance = "CreditsBalance";
        public const string XPPoints = "XPPoints";
        public const string Level = "Level";
        public const string UserType = "UserType";
        public const string LTSessionCount = "LTSessionCount";
        public const string LTCreditsSpent = "LTCreditsSpent";
        public const string LTCreditsWon = "LTCreditsWon";
        public const string LTCreditsBought = "LTCreditsBought";
        public const string LTPurchaseCount = "LTPurchaseCount";
        public const string LTSpent = "LTSpent";
        public const string DaysSinceLastPurchase = "DaysSinceLastPurchase";
        public const string ABTestGroup = "ABTestGroup";
        public const string LastPurchasePackageName = "LastPurchasePackageName";
        public const string LastPurchasePackageAmount = "LastPurchasePackageAmount";
        public const string LastPurchasePackagePrice = "LastPurchasePackagePrice";
        /// <summary>
        /// Five keys share the DataVersion suffix, for tournament, jackpot, game, bonus and
        /// progression data. Give any new data version a name in the same pattern.
        /// </summary>
        public const string TournamentDataVersion = "TournamentDataVersion";
        public const string NextDailyBonusAmount = "NextDailyBonusAmount";
        public const string PlayedYesterday = "PlayedYesterday";
        public const string JackpotDataVersion = "JackpotDataVersion";
        public const string GameDataVersion = "GameDataVersion";
        public const string BonusDataVersion = "BonusDataVersion";
        public const string ProgressionDataVersion = "ProgressionDataVersion";
        /// <summary>
        /// There are separate keys for ranks 1, 2 and 3 only, so any further rank needs its own
        /// constant.
        /// </summary>
        public const string JackpotRank1Amount = "JackpotRank1Amount";
        public const string JackpotRank2Amount = "JackpotRank2Amount";
        public const string JackpotRank3Amount = "JackpotRank3Amount";
        public const string DaysSinceInstall = "DaysSinceInstall";

        /// <summary>
        /// Second block: session counters prefixed Session, then per-event details for machine,
        /// bet, user IDs, purchases, tournaments, jackpots, bonuses, dialogs and load time.
        /// </summary>
        public const string SessionSpinCount = "SessionSpinCount";
        public const string SessionCreditsSpent = "SessionCreditsSpent";
        public const string SessionCreditsWon = "SessionCreditsWon";
        public const string SessionCreditsBought = "SessionCreditsBought";
        public const string SessionPurchaseCount = "SessionPurchaseCount";
        public const string SessionBonusCollectedSum = "SessionBonusCollectedSum";
        public const string MachineName = "MachineName";
        public const string Bet = "Bet";
        /// <summary>
        /// Bet and PreviousBet are separate keys, so one event can carry both values.
        /// </summary>
        public const string PreviousBet = "PreviousBet";
        public const string CurrentTournamentLevel = "CurrentTournamentLevel";
        public const string CurrentJackpotAmount = "CurrentJackpotAmount";
        /// <summary>
        /// Three distinct user identifier keys: a general ID, a Facebook ID and a guest ID.
        /// </summary>
        public const string UserID = "UserID";
        public const string UserFBID = "UserFBID";
        public const string UserGuestID = "UserGuestID";
        public const string Platform = "Platform";
        public const string LevelBonusAmount = "LevelBonusAmount";
        public const string Currency = "Currency";
        public const string PackageName = "PackageName"; 
        public const string PackageAmount = "PackageAmount";
        public const string PackagePrice = "PackagePrice";
        public const string FTD = "FTD";
        public const string PurchaseTrigger = "PurchaseTrigger";
        /// <summary>
        /// Eight tournament result keys, each prefixed Tournament. CurrentTournamentLevel above is
        /// grouped separately and does not share the prefix.
        /// </summary>
        public const string TournamentPrizeWon = "TournamentPrizeWon";
        public const string TournamentPlace = "TournamentPlace";
        public const string TournamentPot = "TournamentPot";
        public const string TournamentBots = "TournamentBots";
        public const string TournamentOutOfCoins = "TournamentOutOfCoins";
        public const string TournamentTotalBets = "TournamentTotalBets";
        public const string TournamentPoints = "TournamentPoints";
        public const string TournamentAverageBet = "TournamentAverageBet";
        /// <summary>
        /// Four jackpot keys. JackpotResetAmount and JackpotResetNewAmount are separate, so both
        /// amounts can be recorded on the same event.
        /// </summary>
        public const string JackpotTimeSinceReset = "JackpotTimeSinceReset";
        public const string JackpotResetAmount = "JackpotResetAmount";
        public const string JackpotResetLevel = "JackpotResetLevel";
        public const string JackpotResetNewAmount = "JackpotResetNewAmount";
        public const string BonusType = "BonusType";
        public const string BonusAmount = "BonusAmount";
        public const string DialogName = "DialogName";
        public const string SecondsToLoad = "SecondsToLoad";
    }
}
