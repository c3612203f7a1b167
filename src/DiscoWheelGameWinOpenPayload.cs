/*
 * Carries the disco wheel win figures for the dialog named "{machine}WheelGameWinDialog". TotalWin
 * is taken as given and is not computed from the other two values.
 */
using Assets.Scripts.Common.Dialogs;

public class DiscoWheelGameWinOpenPayload : BaseOpenDialogPayload
{
    public int Multiplier;
    public long WinAmount;
    public long TotalWin;

	public DiscoWheelGameWinOpenPayload(string machineName, int multiplier, long winAmount, long totalWin)
        : base(string.Format("{0}WheelGameWinDialog", machineName), DialogPriority.Normal)
    {
        Multiplier = multiplier;
        WinAmount = winAmount;
        TotalWin = totalWin;
    }

}
