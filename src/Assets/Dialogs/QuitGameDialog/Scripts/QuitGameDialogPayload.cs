/*
 * Opens the dialog registered as "ExitDialog", not under its class name, at the caller's priority.
 */
using Assets.Scripts.Common.Dialogs;

namespace Assets.Dialogs.QuitGameDialog.Scripts
{
    public class QuitGameDialogPayload : BaseOpenDialogPayload
    {
        public QuitGameDialogPayload(DialogPriority priority)
            : base("ExitDialog", priority,false,true,true,false,string.Empty,string.Empty)
        {
        }
    }
}
