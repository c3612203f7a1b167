/*
 * Open payload for the dialog registered as "BigWinDialog", carrying the won amount and an
 * optional callback that BigWinDialog runs before it dismisses itself.
 */
using UnityEngine;
using Assets.Scripts.Common.Dialogs;
using System;
using UnityEngine.UI;

public class BigWinOpenPayload : BaseOpenDialogPayload
{
    public Action callback;

    public BigWinOpenPayload(DialogPriority priority, long amount, Action callback = null) : base("BigWinDialog", priority)
    {
        if(callback != null)
            this.callback = callback;

        this.amount = amount;
    }

    public long amount { get; set; }

}
