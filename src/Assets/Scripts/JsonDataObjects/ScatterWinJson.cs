/*
 * Describes one wheel result. AvailableValues and AvailableTypes are parallel arrays, and
 * SelectedIndex points into them. The wheel prize and bet multiplier are floats.
 */
namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class ScatterWinJson
    {
        public ScatterWinJson() { }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Id")]
        public int Id { get; set; }

        /// <summary>
        /// WheelData.InitWithScatterWinData reads this array and AvailableTypes with the same
        /// index.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "AvailableValues")]
        public float[] AvailableValues { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "SelectedIndex")]
        public int SelectedIndex { get; set; }

        /// <summary>
        /// Must be at least as long as AvailableValues for WheelData.InitWithScatterWinData to run.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "AvailableTypes")]
        public int[] AvailableTypes { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "BetMultiplier")]
        public float BetMultiplier { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "WheelPrize")]
        public float WheelPrize { get; set; }
    }

}
