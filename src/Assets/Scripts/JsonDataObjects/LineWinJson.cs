using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// One winning pay line of a spin: the line, its win and the cells that make it.
    /// </summary>
    [JsonDataContract]
    public class LineWinJson
    {
        [JsonDataMember(Name = "LineID")]
        public int LineID { get; set; }

        [JsonDataMember(Name = "WinAmount")]
        public float WinAmount { get; set; }

        /// <summary>
        /// Reel (0-based) and Row of each winning cell.
        /// </summary>
        [JsonDataMember(Name = "WinningSymbolsIndices")]
        public CoordinateJson[] WinningSymbolsIndices { get; set; }
    }
}
