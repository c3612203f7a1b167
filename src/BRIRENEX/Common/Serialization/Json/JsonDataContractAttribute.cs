using System;

namespace BRIRENEX.Common.Serialization.Json
{
    /// <summary>
    /// Marks a class read from or written to JSON by JsonMapper.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class JsonDataContractAttribute : Attribute
    {
    }
}
