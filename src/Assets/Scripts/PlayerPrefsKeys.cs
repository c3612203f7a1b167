/*
 * String keys under which user, Facebook, sync, tournament, jackpot and app data are stored.
 * Because these are const fields, changing a value makes code look under a different key.
 */
namespace Assets.Scripts
{
    public static class PlayerPrefsKeys
    {
        public const string TournamentsKey = "Tournaments";
        public const string UserDataKey = "UserData";
        public const string FacebookUserDataKey = "FacebookUserData";
        /// <summary>
        /// The field says LastSyncedUser, but its value is "LastSyncedGuestUser".
        /// </summary>
        public const string LastSyncedUserKey = "LastSyncedGuestUser";
        public const string LastSyncedFacebookUserKey = "LastSyncedFacebookUser";
        public const string GamePropertiesKey = "GameProperties";
        public const string CurrentUserTypeKey = "CurrentUserType";
        public const string UserLikedUsKey = "UserLikedUs";
        public const string JackpotsKey = "Jackpots";
        public const string AppLocalData = "AppLocalData";
        /// <summary>
        /// These last two values start in lowercase, unlike the other keys.
        /// </summary>
        public const string SocialNetworkUserId = "socialNetworkUserId";
        public const string DeviceToken = "deviceToken";
    }
}
