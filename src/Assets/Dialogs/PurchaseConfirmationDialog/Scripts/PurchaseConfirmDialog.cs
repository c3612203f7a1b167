/*
 * Shows the number of credits bought, comma-formatted from the payload's PurchasedAmount after the
 * base setup. The payload must be a PurchaseConfirmOpenDialogPayload, or the cast throws
 * InvalidCastException.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using UnityEngine.UI;

namespace Assets.Dialogs.PurchaseConfirmationDialog.Scripts
{
    public class PurchaseConfirmDialog : BaseDialog
    {
        public Text CreditsPurchasedText;
     
        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);

            var openPayload = (PurchaseConfirmOpenDialogPayload)payload;
            CreditsPurchasedText.text = StringFormatHelper.FormatComma(openPayload.PurchasedAmount);
        }
    }
}
