/*
 * Holds one pay line: its ordinal and the array of grid coordinates read from the Ordinal and
 * Coordinates keys.
 */
namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class PayLineJson
    {
        public PayLineJson() { }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Ordinal")]
        public int Ordinal { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Coordinates")]
        public CoordinateJson[] Coordinates { get; set; }

    }
}
