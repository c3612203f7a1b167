/*
 * Carries the machine name, scatter data and optional completion callback for "ScatterWinDialog"
 * at the caller's priority. The dialog reads the callback field and calls it after the win has
 * been shown.
 */
using System;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.JsonDataObjects;

public class ScatterWinOpenPayload : BaseOpenDialogPayload {

    public System.Action callback;

    public ScatterWinOpenPayload(DialogPriority priority,string machineName,ScatterWinJson data,Action callback = null)
        : base("ScatterWinDialog", priority,false,true,true,false,string.Empty,string.Empty)
    {
        if (callback != null)
        {
            this.callback = callback;
        }
        this.machineName = machineName;
        this.data = data;
    }
    /// <summary>
    /// Used lower-cased as the bundle key and as given as the sprite name prefix.
    /// </summary>
    public string machineName { get; set; }

    public ScatterWinJson data { get; set; }
}
