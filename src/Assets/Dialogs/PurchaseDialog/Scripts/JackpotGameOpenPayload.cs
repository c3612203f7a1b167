/*
 * Opens the jackpot wheel game with one WheelData per wheel and an optional callback that runs
 * once the win dialog completes.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.JsonDataObjects;
using System;
namespace Assets.Dialogs.PurchaseDialog.Scripts
{
    public class JackpotGameOpenPayload : BaseOpenDialogPayload
    {
        public WheelData[] Wheeldatas;
        public System.Action Callback;
        public JackpotGameOpenPayload(DialogPriority priority, WheelData[] wheeldatas,System.Action call = null) : base("JackpotGameDialog", priority,false, true, true, false, string.Empty, string.Empty)
        {            
            Wheeldatas = wheeldatas;
            Callback = call;
        }
    }
}
