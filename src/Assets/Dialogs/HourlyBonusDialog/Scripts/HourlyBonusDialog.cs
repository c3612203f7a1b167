/*
 * Shows the hourly bonus amount and, on close, dismisses itself and queues a collect dialog at
 * normal priority.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.HourlyBonusDialog.Scripts
{
    public class HourlyBonusDialog : BaseDialog
    {
        public Text AmountText;
        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);

            HourlyBonusDialogPayload p = (HourlyBonusDialogPayload)payload;

            // The cast to long drops any fraction (1500.7 becomes 1500) before formatting against
            // a threshold of 1,000,000,000.
            AmountText.text = string.Format("{0} Coins!", StringFormatHelper.FormatMoneyOverThreshold((long)p.WinAmount, 1000000000));
        }

        public void OnClosePressed()
        {
            // Dismissal comes first, then the follow-up dialog is shown.
            DismissDialog();

            BestCasinoCollectOpenPayload payload = new BestCasinoCollectOpenPayload(DialogPriority.Normal);
            DialogManager.Instance.ShowNewDialog(payload,false);
        }
    }
}
