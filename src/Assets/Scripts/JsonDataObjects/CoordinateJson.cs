using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// A grid cell. Pay lines give a 1-based Column and Row; a line win gives a 0-based Reel and
    /// a Row.
    /// </summary>
    [JsonDataContract]
    public class CoordinateJson
    {
        [JsonDataMember(Name = "Column")]
        public int Column { get; set; }

        [JsonDataMember(Name = "Reel")]
        public int Reel { get; set; }

        [JsonDataMember(Name = "Row")]
        public int Row { get; set; }
    }
}
