/*
 * String constants naming analytics events, so code refers to a shared field rather than retyping
 * each event name. Because these are const fields, their values are compiled into any code that
 * references them.
 */
namespace Assets.Scripts.Common.Analytics
{
    public static class AppEventNames
    {
        public const string Install = "Install";
        public const string AchievedLevel = "AchievedLevel";
        public const string ActivatedApp = "ActivatedApp";

        /// <summary>
        /// From here on, several values contain spaces and differ from their field names, for
        /// example "Purchase Requested". Anything that matches events by text must use the value,
        /// not the identifier.
        /// </summary>
        public const string PurchaseRequested = "Purchase Requested";
        public const string Purchased = "Purchased";
        public const string NotEnoughCoins = "NotEnoughCoins";
        public const string ChangedBet = "ChangedBet";
        public const string TournamentOver = "TournamentOver";
        public const string JackpotWon = "JackpotWon";
        public const string JackpotReset = "JackpotReset";
        public const string BonusCollected = "BonusCollected";
        public const string InitialSync = "InitialSync";
        public const string LoaderStarted = "Loader Started";
        public const string LoaderComplete = "Loader Complete";
        public const string ShowPickPrizeScreen = "Show Pick Prize Screen";
        public const string CompletePickPrizeScreen = "Complete Pick Prize Screen";
        public const string ShowPurchaseDialog = "Show Purchase Dialog";
        /// <summary>
        /// Spin-count milestones within a session. Only the 1st, 3rd, 5th and 20th spins have names
        /// here, so any other milestone needs a new constant.
        /// </summary>
        public const string Session1stSpin = "Session 1st Spin";
        public const string Session3rdSpin = "Session 3rd Spin";
        public const string Session5thSpin = "Session 5th Spin";
        public const string Session20thSpin = "Session 20th Spin";
        public const string SwitchedTheme = "Switched Theme";
    }
}
