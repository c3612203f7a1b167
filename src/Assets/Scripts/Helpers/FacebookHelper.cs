using System;
using Assets.Scripts.Infra;
using Facebook.Unity;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Facebook sign-in for the login flow, the settings and the connect dialog.
    /// </summary>
    public class FacebookHelper : GenericSingleton<FacebookHelper>
    {
        private static readonly string[] ReadPermissions = { "public_profile", "email" };

        /// <summary>
        /// The user's Facebook picture; null until one is loaded, and callers then show the
        /// default picture.
        /// </summary>
        public Sprite ProfilePicture { get; private set; }

        public bool IsLoggedIn()
        {
            return AccessToken.CurrentAccessToken != null;
        }

        /// <summary>
        /// Signs in with read permissions and hands the result to onLogin. With useCurrentToken a
        /// user who is still signed in skips the sign-in, and the current token goes to onToken.
        /// </summary>
        public void Login(Action<ILoginResult> onLogin, Action<AccessToken> onToken, bool useCurrentToken)
        {
            if (!FB.IsInitialized)
            {
                FB.Init(() => Login(onLogin, onToken, useCurrentToken));
                return;
            }
            if (useCurrentToken && IsLoggedIn())
            {
                onToken(AccessToken.CurrentAccessToken);
                return;
            }
            FB.LogInWithReadPermissions(ReadPermissions, result => onLogin(result));
        }
    }
}
