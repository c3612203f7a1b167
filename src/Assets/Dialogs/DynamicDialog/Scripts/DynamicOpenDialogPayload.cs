/*
 * Carries what DynamicDialog needs: its type, the background image location and the URL opened by
 * the action button.
 */
using Assets.Scripts.Common.Dialogs;
using System;
namespace Assets.Dialogs.DynamicDialog.Scripts
{
    public class DynamicOpenDialogPayload : BaseOpenDialogPayload
    {
        /// <summary>
        /// Values are numbered explicitly, so incoming numbers must match 3 or 9 to select a
        /// handled type.
        /// </summary>
        public enum DialogTypes
        {
            Url = 3,
            Shop = 9
        }

        public DynamicOpenDialogPayload(DialogPriority priority) 
            : base("DynamicDialog" ,priority, false, true, true, false, String.Empty, String.Empty)
        {
            
        }

        public DialogTypes Type { get; set; }

        public string BackgroundURL { get; set; }

        public string CloseButtonURL { get; set; }

        public string CloseOverButtonUrl { get; set; }

        public string ActionUrl { get; set; }
    }
}
