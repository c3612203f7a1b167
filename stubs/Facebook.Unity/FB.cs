// Stand-in for the Facebook SDK for Unity: a plain sign-in service. Logging in signs in a local test user whose id and
// token come from the environment variables FACEBOOK_TEST_USER_ID and FACEBOOK_TEST_USER_TOKEN; with none set, a login
// answers "cancelled". Callbacks run on the calling frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class FB
    {
        public const string TestUserIdVariable = "FACEBOOK_TEST_USER_ID";
        public const string TestUserTokenVariable = "FACEBOOK_TEST_USER_TOKEN";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Reports an app launch or resume: here it goes to the log.
        /// </summary>
        public static void ActivateApp()
        {
            Debug.Log("Facebook: app activated");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var userId = Environment.GetEnvironmentVariable(TestUserIdVariable);
            var token = Environment.GetEnvironmentVariable(TestUserTokenVariable);
            LoginResult result;
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(token))
            {
                result = new LoginResult(null, true, null);
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(token, userId);
                result = new LoginResult(null, false, AccessToken.CurrentAccessToken);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// A graph request. The local test user has no profile or picture to give, so it answers with an error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            var error = IsLoggedIn ? "the local test user has nothing for " + query : "not logged in";
            if (callback != null)
            {
                callback(new GraphResult(error));
            }
        }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        /// <summary>
        /// The token of the signed-in user; null when nobody is signed in.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    internal class LoginResult : ILoginResult
    {
        public LoginResult(string error, bool cancelled, AccessToken accessToken)
        {
            Error = error;
            Cancelled = cancelled;
            AccessToken = accessToken;
        }

        public string Error { get; private set; }

        public bool Cancelled { get; private set; }

        public AccessToken AccessToken { get; private set; }
    }

    internal class GraphResult : IGraphResult
    {
        public GraphResult(string error)
        {
            Error = error;
        }

        public string Error { get; private set; }

        public bool Cancelled
        {
            get { return false; }
        }

        public Texture2D Texture
        {
            get { return null; }
        }
    }
}
