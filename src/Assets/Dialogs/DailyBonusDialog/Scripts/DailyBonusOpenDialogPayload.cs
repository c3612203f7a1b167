/*
 * Opens the dialog registered as "DailyBonusDialog" at a priority the caller chooses, carrying a
 * DailyBonusDataModel for it to show.
 */
using Assets.Scripts.Common.Dialogs;
using static Assets.Scripts.Models.UserModel;

namespace Assets.Dialogs.DailyBonusDialog.Scripts
{
    public class DailyBonusOpenDialogPayload : BaseOpenDialogPayload
    {
        public DailyBonusOpenDialogPayload(DialogPriority priority) : base("DailyBonusDialog", priority)
        {
        }

        public DailyBonusDataModel Data { get; set; }
    }
}
