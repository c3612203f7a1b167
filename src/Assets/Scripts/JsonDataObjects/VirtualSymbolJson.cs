/*
 * JSON form of one virtual reel entry. Its index uses the key and name nameIndexInPhysical, which
 * differs from the SymbolIndexInPhysical field of VirtualSymbol.
 */
using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    [JsonDataContract]
    public class VirtualSymbolJson
    {
        #region Properties

        [JsonDataMember(Name = "name")]
        public string Name { get; set; }

        [JsonDataMember(Name = "nameIndexInPhysical")]
        public int NameIndexInPhysical { get; set; }

        [JsonDataMember(Name = "isWild")]
        public bool IsWild { get; set; }

        [JsonDataMember(Name = "isScatter")]
        public bool IsScatter { get; set; }

        #endregion
    }
}
