/*
 * Carries the win amount and an optional callback for DreamlandScatterWinDialog, opened at Normal
 * priority under a prefab name the caller gives.
 */
using Assets.Scripts.Common.Dialogs;

using System;

public class DreamlandScatterWinDialogPayload : BaseOpenDialogPayload
{
    public DreamlandScatterWinDialogPayload(string prefabName, double winAmount, Action callback = null) : base(prefabName, DialogPriority.Normal)
    {
        WinAmount = winAmount;
        Callback = callback;
    }

    public double WinAmount { get; set; }
    public Action Callback { get; set; }
}
