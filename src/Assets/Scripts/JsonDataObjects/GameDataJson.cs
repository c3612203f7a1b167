using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// One lobby game and its unlock state.
    /// </summary>
    [JsonDataContract]
    public class GameDataJson
    {
        [JsonDataMember(Name = "ID")]
        public long ID { get; set; }

        [JsonDataMember(Name = "IsOpen")]
        public bool IsOpen { get; set; }

        [JsonDataMember(Name = "OpenOnLevel")]
        public int OpenOnLevel { get; set; }
    }
}
