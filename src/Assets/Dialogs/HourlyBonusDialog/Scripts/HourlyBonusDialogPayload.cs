/*
 * Carries the bonus amount for HourlyBonusDialog, always at normal priority.
 */
using Assets.Scripts.Common.Dialogs;
namespace Assets.Dialogs.HourlyBonusDialog.Scripts
{
    public class HourlyBonusDialogPayload : BaseOpenDialogPayload
    {
        public HourlyBonusDialogPayload( double winAmount) : base("HourlyBonusDialog", DialogPriority.Normal, false, true, true, false, string.Empty, string.Empty)
        {
            WinAmount = winAmount;
        }
        public double WinAmount { get; set; }
    }
}
