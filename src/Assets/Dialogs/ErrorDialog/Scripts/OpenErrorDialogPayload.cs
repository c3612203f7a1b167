/*
 * Carries the error to show and the MonoBehaviour that ErrorDialog uses to run its reconnect
 * coroutine.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Managers;
using System;
using UnityEngine;

namespace Assets.Dialogs.ErrorDialog.Scripts
{
    public class OpenErrorDialogPayload : BaseOpenDialogPayload
    {
        /// <summary>
        /// The prefab name is chosen by the caller; priority is always High.
        /// </summary>
        public OpenErrorDialogPayload(MonoBehaviour context , string dialogPrefabName, ErrorManager.ErrorPayload error)
            : base(dialogPrefabName, DialogPriority.High, false, true, true, false, String.Empty, String.Empty)
        {
            Error = error;
            Context = context;
        }

        public ErrorManager.ErrorPayload Error { get; set; }
        public MonoBehaviour Context { get; set; }
    }
}
