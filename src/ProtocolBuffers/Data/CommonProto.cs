/*
 * Message types for requests to the server, built on GeneratedMessageLite. Each read-only property
 * takes its value from Get and carries a Field number. Each nested Builder fills a field by
 * passing the property's name as a string, and returns itself so calls can be chained. Enum values
 * are given explicitly, so their numbers stay the same if members are reordered.
 */
using Google.ProtocolBuffers;

namespace ProtocolBuffers.Data
{
    /// <summary>
    /// The enums shared by the messages.
    /// </summary>
    public sealed class Enums
    {
        public static class Types
        {
            /// <summary>
            /// CommandType says which operation a Command asks for; NONE is 0, which is also the
            /// enum's C# default.
            /// </summary>
            public enum CommandType
            {
                NONE = 0,
                LOGIN = 1,
                INSTALL = 2,
                UPDATE = 3,
                GETUSERDATA = 4,
                DELETEUSER = 5,
                SPECIALOFFERSOPENED = 6,
                SPECIALOFFERREDEEMED = 7
            }

            /// <summary>
            /// Platform names the client's platform; ANDROID is 0 and therefore also the default.
            /// </summary>
            public enum Platform
            {
                ANDROID = 0,
                IOS = 1,
                WP8Player = 2
            }
        }
    }

    /// <summary>
    /// What a request asks of the server, with the client that sends it.
    /// </summary>
    public sealed class Command : GeneratedMessageLite<Command, Command.Builder>
    {
        [Field(1)] public Enums.Types.CommandType Type { get { return Get<Enums.Types.CommandType>(); } }
        [Field(2)] public Enums.Types.Platform Platform { get { return Get<Enums.Types.Platform>(); } }
        [Field(3)] public string ClientVersion { get { return Get<string>(); } }
        [Field(4)] public string Uid { get { return Get<string>(); } }
        [Field(5)] public string Sid { get { return Get<string>(); } }

        public sealed class Builder : GeneratedBuilderLite<Command, Builder>
        {
            /// <summary>
            /// Each setter returns the builder, so a Command can be built in one chain such as
            /// SetType(LOGIN).SetPlatform(ANDROID).
            /// </summary>
            public Builder SetType(Enums.Types.CommandType value) { return SetField("Type", value); }
            public Builder SetPlatform(Enums.Types.Platform value) { return SetField("Platform", value); }
            public Builder SetClientVersion(string value) { return SetField("ClientVersion", value); }
            public Builder SetUid(string value) { return SetField("Uid", value); }
            public Builder SetSid(string value) { return SetField("Sid", value); }
        }
    }

    /// <summary>
    /// A request of the server's key-value cache, and its reply (the value of the key).
    /// </summary>
    public sealed class Cache : GeneratedMessageLite<Cache, Cache.Builder>
    {
        [Field(1)] public string Uid { get { return Get<string>(); } }
        [Field(2)] public string Sid { get { return Get<string>(); } }
        /// <summary>
        /// Action picks how the request treats Key: SET, MOD, APPEND or PREPEND, with SET as 0 and
        /// the default.
        /// </summary>
        [Field(3)] public Types.Action Action { get { return Get<Types.Action>(); } }
        /// <summary>
        /// Expire and Mod are plain ints; no unit or range is enforced here.
        /// </summary>
        [Field(4)] public int Expire { get { return Get<int>(); } }
        [Field(5)] public string Key { get { return Get<string>(); } }
        [Field(6)] public string Value { get { return Get<string>(); } }
        [Field(7)] public int Mod { get { return Get<int>(); } }

        /// <summary>
        /// Asks Has whether Value was set, instead of reading Value itself.
        /// </summary>
        public bool HasValue { get { return Has("Value"); } }

        public static class Types
        {
            public enum Action
            {
                SET = 0,
                MOD = 1,
                APPEND = 2,
                PREPEND = 3
            }
        }

        public sealed class Builder : GeneratedBuilderLite<Cache, Builder>
        {
            public Builder SetUid(string value) { return SetField("Uid", value); }
            public Builder SetSid(string value) { return SetField("Sid", value); }
            public Builder SetAction(Types.Action value) { return SetField("Action", value); }
            public Builder SetExpire(int value) { return SetField("Expire", value); }
            public Builder SetKey(string value) { return SetField("Key", value); }
            public Builder SetValue(string value) { return SetField("Value", value); }
            public Builder SetMod(int value) { return SetField("Mod", value); }
        }
    }
}
