/*
 * Opens "SettingsDialog" at the caller's priority and carries no other data.
 */
using Assets.Scripts.Common.Dialogs;

namespace Assets.Dialogs.SettingsDialog.Scripts
{
    public class SettingsOpenDialogPayload : BaseOpenDialogPayload
    {
        public SettingsOpenDialogPayload(DialogPriority priority)
			: base("SettingsDialog", priority,false,true,true,false,string.Empty,string.Empty)
        {
        }
    }
}
