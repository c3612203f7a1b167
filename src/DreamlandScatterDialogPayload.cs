/*
 * Holds the scatter wheel's inputs under a prefab name the caller supplies. SelectedIndex chooses
 * the slot at SelectedIndex*45 degrees where DreamlandScatterDialog stops the wheel.
 */
using Assets.Scripts.Common.Dialogs;

using System;

public class DreamlandScatterDialogPayload : BaseOpenDialogPayload
{
    public DreamlandScatterDialogPayload(string prefabName, double totalWin, double multiplier, float[] values, int selectedIndex, Action callback = null) : base(prefabName, DialogPriority.Normal)
    {
        TotalWin = totalWin;
        Multiplier = multiplier;
        Values = values;
        SelectedIndex = selectedIndex;
        Callback = callback;
    }

    public double Multiplier { get; set; }
    public double TotalWin { get; set; }
    public float[] Values { get; set; }
    public int SelectedIndex { get; set; }
    public Action Callback { get; set; }
}
