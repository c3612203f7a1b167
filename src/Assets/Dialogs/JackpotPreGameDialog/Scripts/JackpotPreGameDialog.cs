/*
 * A dialog shown before the jackpot game, and its payload, which carries the wheel data and an
 * optional callback. When the start button handler runs, the callback runs first, if one was
 * given, and then the dialog dismisses itself.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.JsonDataObjects;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.JackpotPreGameDialog.Scripts
{
    public class JackpotPreGameDialog : BaseDialog
    {
        public Text AmountText;

        private JackpotPreGameDialogPayload payload;
        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);

            // The as cast leaves this field null for any other payload type, and OnStartPressed
            // would then throw when it reads Callback.
            this.payload = payload as JackpotPreGameDialogPayload;
        }

        public void OnStartPressed()
        {
            if (this.payload.Callback != null) this.payload.Callback();
            DismissDialog();
        }
    }

    public class JackpotPreGameDialogPayload : BaseOpenDialogPayload
    {
        public WheelData[] Wheeldatas;
        public JackpotPreGameDialogPayload(DialogPriority priority, WheelData[] wheeldatas, Action call = null) : base("JackpotPreGameDialog", priority, false, true, true, false, string.Empty, string.Empty)
        {
            Wheeldatas = wheeldatas;
            Callback = call;
        }

        public Action Callback { get; set; }
    }
}
