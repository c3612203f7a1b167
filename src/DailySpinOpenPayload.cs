/*
 * Opens "DailySpinDialog" with the wheel data for every spin and an optional action to run when
 * the dialog finishes.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.JsonDataObjects;

using System;

public class DailySpinOpenPayload : BaseOpenDialogPayload
{
	public WheelData[] Wheeldatas;
    public Action Callback;

    public DailySpinOpenPayload(DialogPriority priority, WheelData[] wheeldatas, Action call = null) : base("DailySpinDialog", priority)
    {
        Wheeldatas = wheeldatas;
        Callback = call;
	}
}
