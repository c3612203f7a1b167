using System;

namespace BRIRENEX.Common.Serialization.Json
{
    /// <summary>
    /// Maps a member to the JSON key Name. DefaultValue is set when the key is absent;
    /// FallbackValue when the key is null or its value does not convert to the member's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonDataMemberAttribute : Attribute
    {
        public string Name { get; set; }
        public object DefaultValue { get; set; }
        public object FallbackValue { get; set; }
    }
}
