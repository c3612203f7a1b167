/*
 * Wraps one reel's symbol array, read from the lowercase "symbols" key.
 */
namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class PhysicalReelsJson
    {
        public PhysicalReelsJson() { }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "symbols")]
        public SymbolJson[] Symbols { get; set; }

        }

}
