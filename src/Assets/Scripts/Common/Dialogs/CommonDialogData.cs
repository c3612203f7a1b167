/*
 * Maps each common dialog title to its message in a static dictionary keyed by the title
 * constants. Titles and messages are const strings in two nested classes, so callers can use a
 * title both as a display string and as a lookup key. The two update titles share one message.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Common.Dialogs
{
    /// <summary>
    /// All static data used for common dialog labels is held here
    /// </summary>
    public static class CommonDialogData
    {
        // static string because of performance issue with get from dictionary.
        public static Dictionary<string, string> Data = new Dictionary<string, string>()
        {
            {DialogTitles.NoInternetConnectionTitle, DialogMessages.NoInternetConnectionMessage},
            {DialogTitles.PurchaseErrorTitle, DialogMessages.PurchaseErrorMessage},
            {DialogTitles.CouldNotConnectToFacebook, DialogMessages.CouldNotConnectToFacebook},
            {DialogTitles.ForceUpdateVersionTitle, DialogMessages.UpdateVersionMessage},
            {DialogTitles.RecommendedUpdateVersionTitle, DialogMessages.UpdateVersionMessage},
            {DialogTitles.SpinRequestError, DialogMessages.SpinRequestError},
            {DialogTitles.MachineRequestError, DialogMessages.MachineRequestError},
            {DialogTitles.FeatureNotImplemented, DialogMessages.FeatureNotImplemented},
        };

        /// <summary>
        /// These values are the dictionary keys, so each must be distinct. A repeated one would
        /// make the collection initializer's Add throw when the class is first initialised.
        /// </summary>
        public static class DialogTitles
        {
            public const string NoInternetConnectionTitle = "Connection Error";
            public const string PurchaseErrorTitle = "Purchase Failed";
            public const string CouldNotConnectToFacebook = "Could not connect to Facebook";
            public const string ForceUpdateVersionTitle = "Update Needed";
            public const string RecommendedUpdateVersionTitle = "Update Available";
            public const string SpinRequestError = "Spin Failed";
            public const string MachineRequestError = "Machine Failed";
            public const string FeatureNotImplemented = "Feature not implemented";

            
        }

        /// <summary>
        /// Messages may repeat: UpdateVersionMessage serves both update titles, and the Facebook
        /// and spin errors use the same wording under separate constants.
        /// </summary>
        public static class DialogMessages
        {
            public const string NoInternetConnectionMessage = "Please make sure you are connected to the internet or try later";
            public const string PurchaseErrorMessage = "There was a problem with your purchase. Your credit card has not been charged";
            public const string CouldNotConnectToFacebook = "Sorry, something went wrong. Please try again later";
            public const string UpdateVersionMessage = "There's a new version available in the store. Please update to continue having fun!";
            public const string SpinRequestError = "Sorry, something went wrong. Please try again later";
            public const string MachineRequestError = "Sorry, we could not load the requested machine. Please try again later";
            public const string FeatureNotImplemented = "Sorry, this feature is coming soon. thank you for your patience and understanding";
        }
    }
}
