/*
 * Carries free-spin counts, a returning flag and an optional start callback for FreeSpinsDialog,
 * which reads only Remaining and Callback.
 */
using Assets.Scripts.Common.Dialogs;
using System;
namespace Assets.Dialogs.FreeSpinsDialog.Scripts
{
    public class FreeSpinsDialogPayload : BaseOpenDialogPayload
    {
        public FreeSpinsDialogPayload(DialogPriority priority, int remaining, int total, bool returning, Action callback) : base("FreeSpinsDialog", priority, false, true, true, false, string.Empty, string.Empty)
        {
            Remaining = remaining;
            Total = total;
            Returning = returning;
            Callback = callback;
        }
        public int Remaining { get; set; }
        public int Total { get; set; }
        public bool Returning { get; set; }
        public Action Callback { get; set; }
    }
}
