/*
 * String constants naming the game's dialogs, so code opens and refers to dialogs through one
 * shared set of identifiers. Several values differ from their field names, for example
 * QuitGameDialog holds "ExitDialog" and CouponDialog holds "BonusCouponDialog". Anything that
 * matches dialogs by text must use the value. Because these are const fields, the strings are
 * compiled into referencing code, so changing a value needs callers rebuilt.
 */
using UnityEngine;
using Assets.Scripts.Common.Tools;
using System.Security.Cryptography;

namespace Assets.Scripts.Common.Dialogs
{
    public static class DialogNames
    {
        public const string PurchaseDialog = "PurchaseDialog";
        public const string BonusRewardsDialog = "BonusRewardsDialog";
        public const string MiniGameDialog = "MiniGameDialog";
        public const string LevelupDialog = "LevelupDialog";
        public const string SettingsDialog = "SettingsDialog";
        public const string DailyBonusDialog = "DailyBonusDialog";
        /// <summary>
        /// A name separate from DailyBonusDialog; the two strings differ, so they name two
        /// different dialogs.
        /// </summary>
        public const string DailyBonusDialogOld = "DailyBonusDialogOld";
        public const string DynamicDialog = "DynamicDialog";
        public const string TomorrowBonusDialog = "TomorrowBonusDialog";
        public const string PaytableDialog = "PaytableDialog";
        /// <summary>
        /// The field name is shorter than its value, "PurchaseConfirmationDialog".
        /// </summary>
        public const string PurchaseConfirmDialog = "PurchaseConfirmationDialog";
        public const string QuitGameDialog = "ExitDialog";
        public const string TournamentWinDialog = "TournamentWinDialog";
        public const string GenericWaitForDialog = "GenericWaitForDialog";
        public const string JackpotWinDialog = "JackpotWinDialog";
        public const string CommonMessageDialog = "CommonMessageDialog";
        /// <summary>
        /// A distinct name for the variant of the common message dialog that cannot be dismissed.
        /// </summary>
        public const string CommonMessageUndismissableDialog = "CommonMessageUndismissableDialog";
        /// <summary>
        /// Two Facebook login dialog variants, A and B. Their values use an underscore style unlike
        /// every other entry.
        /// </summary>
        public const string FBLogInDialogA = "FB_Log_In_1";
        public const string FBLogInDialogB = "FB_Log_In_2";
        public const string CouponDialog = "BonusCouponDialog";
        public const string SpecialOfferDialog = "SpecialOfferDialog";
        public const string SpecialOfferTripleDialog = "SpecialOfferTripleDialog";
        public const string SyncDialog = "SyncDialog";
        public const string FBLoginBonusDialog = "FBLoginBonusDialog";
        public const string TripleOfferSaleDialog = "TripleOfferSaleDialog";
        public const string JackpotPreGameDialog = "JackpotPreGameDialog";
        public const string JackpotGameDialog = "JackpotGameDialog";
        public const string JackpotGameWinDialog = "JackpotGameWinDialog";
        public const string ForceUpdateDialog = "ForceUpdateDialog";
        public const string BigWinDialog = "BigWinDialog";
        public const string ScatterWinDialog = "ScatterWinDialog";
        public const string ChooseRollerDialog = "ChooseRollerDialog";
        public const string BestCasinoCollectDialog = "BestCasinoCollectDialog";
        /// <summary>
        /// StrengthGame and DiscoWheelGame each have a game dialog name and a matching win dialog
        /// name.
        /// </summary>
        public const string StrengthGameDialog = "StrengthGameDialog";
        public const string StrengthGameWinDialog = "StrengthGameWinDialog";
        public const string FreeSpinsDialog = "FreeSpinsDialog";
        public const string DiscoWheelGameDialog = "DiscoWheelGameDialog";
        public const string DiscoWheelGameWinDialog = "DiscoWheelGameWinDialog";
        public const string DailySpinDialog = "DailySpinDialog";
    }
}
