/*
 * Maps reel symbols from JSON object keys "0" through "4" onto five fixed arrays, so a key beyond
 * "4" has no property to land in.
 */
using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class ReelSymbolsJson
    {
        public ReelSymbolsJson() { }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "0")]
        public int[] Reel0 { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "1")]
        public int[] Reel1 { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "2")]
        public int[] Reel2 { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "3")]
        public int[] Reel3 { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "4")]
        public int[] Reel4 { get; set; }

        /// <summary>
        /// Excluded from serialization, so it stays null after reading unless other code sets it.
        /// </summary>
        [JsonDataMemberIgnore]
        public string[] ReelSymbol { get; set; }
    }

}
