/*
 * Opens "PurchaseDialog" at the caller's priority, with a flag for whether it was opened because
 * the player ran out of coins. The flag cannot change after construction.
 */
using Assets.Scripts.Common.Dialogs;

namespace Assets.Dialogs.PurchaseDialog.Scripts
{
    public class PurchaseOpenDialogPayload : BaseOpenDialogPayload
    {
        public PurchaseOpenDialogPayload(DialogPriority priority, bool isOutOfCoins = false)
            : base("PurchaseDialog", priority, false, true, true, false, string.Empty, string.Empty)
        {
            IsOutOfCoins = isOutOfCoins;
        }

        public bool IsOutOfCoins { get; private set; }
    }
}
