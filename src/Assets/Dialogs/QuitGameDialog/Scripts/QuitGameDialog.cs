/*
 * Yes calls Application.Quit, which is ignored in the editor; no only dismisses the dialog.
 */
using Assets.Scripts.Common.Dialogs;
using UnityEngine;

namespace Assets.Dialogs.QuitGameDialog.Scripts
{
    public class QuitGameDialog : BaseDialog
    {
        public void OnYesButton()
        {
            Application.Quit();
        }

        public void OnNoButton()
        {
            DismissDialog();
        }
    }
}
