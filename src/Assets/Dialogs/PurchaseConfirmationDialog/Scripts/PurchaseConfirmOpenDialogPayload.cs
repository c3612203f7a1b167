/*
 * Carries the purchased credit amount for the dialog registered as "PurchaseConfirmationDialog",
 * opened at the caller's priority. The amount cannot change after construction.
 */
using Assets.Scripts.Common.Dialogs;

namespace Assets.Dialogs.PurchaseConfirmationDialog.Scripts
{
    public class PurchaseConfirmOpenDialogPayload : BaseOpenDialogPayload
    {
        public PurchaseConfirmOpenDialogPayload(DialogPriority priority,long purchasedAmount)
            : base("PurchaseConfirmationDialog", priority,false,true,true,false,string.Empty,string.Empty)
        {
            PurchasedAmount = purchasedAmount;
        }

		public long PurchasedAmount { get; private set; }
    }
}
