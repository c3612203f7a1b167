/*
 * Describes one reel's build-up in a spin result. It records the reel's index, counts of wild,
 * scatter and bonus symbols, and the symbol type codes as ints. A flag says whether the win-chance
 * animation should play. The spin reply carries one entry per reel in ReelsBuildupData.
 */
namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class ReelBuildUpJson
    {
        public ReelBuildUpJson() { }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ReelIndex")]
        public int ReelIndex { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "WildSymbolCount")]
        public int WildSymbolCount { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ScatterSymbolCount")]
        public int ScatterSymbolCount { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "BonusSymbolCount")]
        public int BonusSymbolCount { get; set; }

        /// <summary>
        /// Kept as raw int codes; the class does not map them to names.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ReelSymbolTypes")]
        public int[]ReelSymbolTypes { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "DoWinChanceAnimation")]
        public bool DoWinChanceAnimation { get; set; }
    }

}
