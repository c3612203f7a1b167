/*
 * Names the dialog by appending the machine name, so "Alpha" gives "PaytableDialogAlpha" plus the
 * lower-cased "alpha"; machineName must not be null.
 */
using Assets.Scripts.Common.Dialogs;

namespace Assets.Dialogs.PaytableDialog.Scripts
{
    public class PaytableOpenDialogPayload : BaseOpenDialogPayload
    {
        public PaytableOpenDialogPayload(DialogPriority priority,string machineName)
            : base("PaytableDialog"+machineName,priority,false,true,true,true, machineName.ToLower(),string.Format("PaytableDialog{0}", machineName))
        { }
    }
}
