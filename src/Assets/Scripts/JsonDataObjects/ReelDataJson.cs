/*
 * Holds two parallel int arrays read from the Ordinals and Positions keys of a reel.
 */
namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class ReelDataJson
    {
        public ReelDataJson() { }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Ordinals")]
        public int[] Ordinals { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Positions")]
        public int[] Positions { get; set; }
    }

}
