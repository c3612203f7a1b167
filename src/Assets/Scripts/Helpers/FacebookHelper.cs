using System;
using Assets.Scripts.Infra;
using Assets.Scripts.MessengerPayloads;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using Facebook.Unity;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Facebook sign-in for the login flow, the settings and the connect dialog, and the signed-in
    /// user's picture.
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
            return FB.IsLoggedIn;
        }

        /// <summary>
        /// Signs in with read permissions and hands the result to onLogin. With useCurrentToken a
        /// user who is still signed in skips the sign-in, and the current token goes to onToken.
        /// Once signed in, the user's picture is asked for.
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
                loadProfilePicture();
                onToken(AccessToken.CurrentAccessToken);
                return;
            }
            FB.LogInWithReadPermissions(ReadPermissions, result =>
            {
                if (IsLoggedIn())
                {
                    loadProfilePicture();
                }
                onLogin(result);
            });
        }

        private void loadProfilePicture()
        {
            FB.API("/me/picture?type=square", HttpMethod.GET, result =>
            {
                if (!string.IsNullOrEmpty(result.Error) || result.Texture == null)
                {
                    return;
                }
                ProfilePicture = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
                Singleton<IMessenger, Messenger>.Default.Publish(new UserPictureUpdatedPayload());
            });
        }
    }
}
