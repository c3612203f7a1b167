/*
 * Open payload for the dialog registered as "GenericWaitForDialog", carrying the text shown after
 * "WAITING FOR " and a timeout that defaults to 15 seconds.
 */
using Assets.Scripts;
using Assets.Scripts.Common.Dialogs;

namespace Assets.Dialogs.Base.Scripts
{
    public class GenericWaitingForDialogPayload : BaseOpenDialogPayload
    {
        public GenericWaitingForDialogPayload(DialogPriority priority, string text, int timeoutInSeconds = 15) : base("GenericWaitForDialog", priority)
        {
            Text = text;
            TimeoutInSeconds = timeoutInSeconds;
        }

        public string Text { get; private set; }
        public int TimeoutInSeconds { get; private set; }
    }
}
