/*
 * Open payload for the dialog registered as "ChooseRollerDialog". ChooseRollerDialog uses
 * MachineName for resource paths and MachineID for analytics and for the server request.
 */
using Assets.Scripts.Common.Dialogs;

namespace Assets.Dialogs.PurchaseDialog.Scripts
{
    public class ChooseRollerOpenPayload : BaseOpenDialogPayload
    {
        #region Public properties

        public string MachineID { get; private set; }
        public string MachineName { get; private set; }

        #endregion

        #region Construction

        public ChooseRollerOpenPayload(DialogPriority priority, string machineID, string machineName) : base("ChooseRollerDialog", priority)
        {
            MachineID = machineID;
            MachineName = machineName;
        }

        #endregion
    }
}
