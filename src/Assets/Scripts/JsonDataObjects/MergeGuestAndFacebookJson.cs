/*
 * Holds the reply to a merge request as plain properties filled by the BRIRENEX JSON serializer
 * from keys of the same names. It carries a MergeDenied flag, the session id, server version, app
 * name, the user's platform, asset path and selected language, an external network token, new-user
 * and test-user flags, and the result code pair. The class has no logic of its own, so callers
 * read whichever fields the reply filled.
 */
namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class MergeGuestAndFacebookJson
    {
        public MergeGuestAndFacebookJson()
        {
        }

        /// <summary>
        /// Read separately from ResultCode; the class does not tie the two together.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "MergeDenied")]
        public bool MergeDenied { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "SessionId")]
        public string SessionId { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ServerVersion")]
        public string ServerVersion { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "AppName")]
        public string AppName { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "UserPlatform")]
        public string UserPlatform { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "AssetsPath")]
        public string AssetsPath { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "SelectedLanguage")]
        public string SelectedLanguage { get; set; }

        /// <summary>
        /// Kept as a string exactly as the reply sends it.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ExternalNetworkToken")]
        public string ExternalNetworkToken { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "IsNewUser")]
        public bool IsNewUser { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "IsTestUser")]
        public bool IsTestUser { get; set; }

        /// <summary>
        /// Main result code; ResultSubCode follows as a second, finer code.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ResultCode")]
        public int ResultCode { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ResultSubCode")]
        public int ResultSubCode { get; set; }
    }
}
