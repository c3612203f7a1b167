using Assets.Scripts.Common.Dialogs;

namespace Assets.Dialogs.Base.Scripts
{
    // No need to create more OpenDialogPayload, use a generic 1	
    public class GenericOpenDialogPayload : BaseOpenDialogPayload
    {
        /// <summary>
        /// Not force-queued, destroyed on close, blocks raycasts, loaded from the default bundle.
        /// </summary>
        public GenericOpenDialogPayload(DialogPriority priority, string dialogName)
            : base(dialogName, priority, false, true, true, false, string.Empty, string.Empty)
        {
        }
    }
}
