using cyreno.Unity.Infrastructure.Serialization.Json;

namespace Assets.Infrastructure.cyreno.Unity.Infrastructure.Purchasing.DataObjects
{
    /// <summary>
    /// The store's package file: the regular placement and the special offers.
    /// </summary>
    [JsonDataContract]
    public class PurchasePackagesObj
    {
        [JsonDataMember(Name = "regular")]
        public Regular Regular { get; set; }

        [JsonDataMember(Name = "special")]
        public Special Special { get; set; }
    }
}
