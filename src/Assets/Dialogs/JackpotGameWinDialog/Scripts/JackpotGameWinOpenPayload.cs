/*
 * Holds the data for opening the jackpot game win dialog: the kind of win, a coin amount that
 * defaults to 0, and an action to run on collect, all passed to the base payload under the dialog
 * name "JackpotGameWinDialog".
 */
using Assets.Scripts.Common.Dialogs;
using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace Assets.Dialogs.JackpotGameWinDialog.Scripts
{
    public class JackpotGameWinOpenPayload : BaseOpenDialogPayload
    {
        public JackpotGameWinOpenPayload(DialogPriority priority, JackpotWinType type, Action collectAction, long coins = 0) : base("JackpotGameWinDialog", priority, false, true, true, false, string.Empty, string.Empty)
        {
            WinType = type;
            Coins = coins;
            CollectAction = collectAction;
        }

        public JackpotWinType WinType { get; set; }

        public long Coins { get; set; }

        public Action CollectAction { get; set;}

        /// <summary>
        /// Member names must match the element Type strings in the wheel data exactly, because
        /// WheelBehavior turns those strings into this enum with a case-sensitive Enum.Parse.
        /// </summary>
        public enum JackpotWinType
        {
            Coins,
            Ticket,
            Mini,
            Minor,
            Major,
            Best,
            DoubleWheels
        }
    }
}
