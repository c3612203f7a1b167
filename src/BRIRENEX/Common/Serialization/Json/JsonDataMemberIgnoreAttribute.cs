using System;

namespace BRIRENEX.Common.Serialization.Json
{
    /// <summary>
    /// JsonMapper neither reads nor writes this member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonDataMemberIgnoreAttribute : Attribute
    {
    }
}
