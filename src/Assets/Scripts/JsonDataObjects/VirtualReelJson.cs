/*
 * JSON form of a virtual reel: only the ordered virtualSymbols array.
 */
using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    [JsonDataContract]
    public class VirtualReelJson
    {
        #region Properties

        [JsonDataMember(Name = "virtualSymbols")]
        public VirtualSymbolJson[] VirtualSymbols { get; set; }

        #endregion
    }
}
