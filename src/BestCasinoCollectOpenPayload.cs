/*
 * Open payload for the dialog registered as "BestCasinoCollectDialog", carrying only its priority.
 */
using Assets.Scripts.Common.Dialogs;

public class BestCasinoCollectOpenPayload : BaseOpenDialogPayload
{

    public BestCasinoCollectOpenPayload(DialogPriority priority)
        : base("BestCasinoCollectDialog", priority)
    {
    }

}
