/*
 * Dialog that adds nothing to BaseDialog; Initialize only forwards to the base.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.Dialogs;

public class BestCasinoCollectDialog : BaseDialog
{
    public override void Initialize(BaseOpenDialogPayload payload)
    {
        base.Initialize(payload);
    }
}
