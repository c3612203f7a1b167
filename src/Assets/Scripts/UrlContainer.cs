/*
 * Holds server base addresses, request path names, legal page addresses and, for each platform,
 * the store and package-list addresses. The static constructor fills two dictionaries keyed by
 * Platform before any member is first used. The two getters index those dictionaries with the
 * platform returned by Helpers.Helpers.GetPlatformForProto.
 */
using System.Collections.Generic;
using Assets.Scripts.Helpers;
using static ProtocolBuffers.Data.Enums.Types;

namespace Assets.Scripts
{
    public static class UrlContainer
    {
        public const string SandboxUrl = "http://10.0.0.231:8080/VegasSlots/";
        public const string ProductionUrl = "http://production.example:8080/VegasSlots/";
        public const string LocalServerUrl = "http://localserver.example:8080/VegasSlots/";

        /// <summary>
        /// These names have no leading slash, and each base address ends with one.
        /// </summary>
        public const string CacheRequestUrl = "CacheApi";
        public const string GameRequestUrl = "GameMsg";
        public const string UserRequestUrl = "UserMsg";
        public const string UserBundleRequestUrl = "UserMsgBundle";
        public const string SaleThemeRequestUrl = "Themes";

        public const string TermsOfServiceUrl = "http://company.example/termsofservice.php";
        public const string PrivacyPolicyUrl = "http://company.example/privacy.php";

        private const string AndroidStoreUrl = "https://play.google.com/store/apps/details?id=com.example.vegasslots&hl=en";
        private const string AppleStoreUrl = "http://itunes.apple.com/app/idYOUR_APP_ID";
        private const string WindowsPhoneStoreUrl = "";

        private const string AndroidPackagesJsonUrl = "http://packages.example/mobile/vegas/packages_android.json";
        private const string IosPackagesJsonUrl = "http://packages.example/mobile/vegas/packages_ios.json";

        private static Dictionary<Platform, string> _storeUrlsDictionary;
        private static Dictionary<Platform, string> _packageJsonUrlsDictionary;

        /// <summary>
        /// A platform other than ANDROID, IOS or WP8Player throws KeyNotFoundException; WP8Player
        /// returns an empty string.
        /// </summary>
        public static string GetAppStoreUrl()
        {
            var platform = Helpers.Helpers.GetPlatformForProto();
            return _storeUrlsDictionary[platform];
        }

        public static string GetPackagesJsonUrl()
        {
            var platform = Helpers.Helpers.GetPlatformForProto();
            return _packageJsonUrlsDictionary[platform];
        }

        /// <summary>
        /// Runs once, before the first access to any static member of this class.
        /// </summary>
        static UrlContainer()
        {
            InitializeStores();
            InitializePackagesJsonUrls();
        }

        private static void InitializeStores()
        {
            var d = new Dictionary<Platform, string>();
            d.Add(Platform.ANDROID, AndroidStoreUrl);
            d.Add(Platform.IOS, AppleStoreUrl);
            d.Add(Platform.WP8Player, string.Empty);
            _storeUrlsDictionary = d;
        }

        private static void InitializePackagesJsonUrls()
        {
            // A collection initializer calls Add, so a repeated key would throw here just as in
            // InitializeStores.
            _packageJsonUrlsDictionary = new Dictionary<Platform, string>
            {
                { Platform.ANDROID, AndroidPackagesJsonUrl },
                { Platform.IOS, IosPackagesJsonUrl },
                { Platform.WP8Player, string.Empty }
            };
        }
    }
}
