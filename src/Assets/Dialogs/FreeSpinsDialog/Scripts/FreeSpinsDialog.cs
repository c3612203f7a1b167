/*
 * Announces how many free spins remain; the start button runs the payload's callback, plays the
 * free-spins sound and dismisses.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.FreeSpinsDialog.Scripts
{
    public class FreeSpinsDialog : BaseDialog
    {
        public Text AmountText;
        private FreeSpinsDialogPayload p;

        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);

            p = (FreeSpinsDialogPayload)payload;


            // Remaining of 10 shows "10 Free Spins!".
            AmountText.text = string.Format("{0} Free Spins!", p.Remaining);
        }

        public void OnStartPressed()
        {
            // The callback is optional and runs before the sound and dismissal.
            if (p.Callback != null)
                p.Callback();
            GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.free_spins);
            DismissDialog();
        }
    }
}
