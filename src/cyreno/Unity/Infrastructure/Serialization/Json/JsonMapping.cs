namespace cyreno.Unity.Infrastructure.Serialization.Json
{
    // The same JSON mapping as BRIRENEX.Common.Serialization.Json under its second name:
    // JsonMapper.Default here is BRIRENEX's mapper, and these attributes are read as BRIRENEX's.

    public class JsonMapper : BRIRENEX.Common.Serialization.Json.JsonMapper
    {
        private JsonMapper()
        {
        }
    }

    public class JsonDataContractAttribute : BRIRENEX.Common.Serialization.Json.JsonDataContractAttribute
    {
    }

    public class JsonDataMemberAttribute : BRIRENEX.Common.Serialization.Json.JsonDataMemberAttribute
    {
    }

    public class JsonDataMemberIgnoreAttribute : BRIRENEX.Common.Serialization.Json.JsonDataMemberIgnoreAttribute
    {
    }
}
