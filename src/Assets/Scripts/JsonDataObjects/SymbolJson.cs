/*
 * JSON form of a reel symbol with camelCase keys. It carries the same values as Symbol, except
 * that the sprite appears only as a spriteName string and there is no special action. Nothing
 * checks that replacements and replacementsNameIndex have the same length.
 */
using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    [JsonDataContract]
    public class SymbolJson
    {
        #region Properties

        [JsonDataMember(Name = "name")]
        public string SymbolName { get; set; }

        [JsonDataMember(Name = "nameIndex")]
        public int NameIndex { get; set; }

        [JsonDataMember(Name = "weight")]
        public int Weight { get; set; }

        [JsonDataMember(Name = "spriteName")]
        public string SpriteName { get; set; }

        [JsonDataMember(Name = "isWild")]
        public bool IsWild { get; set; }

        [JsonDataMember(Name = "isScatter")]
        public bool IsScatter { get; set; }

        [JsonDataMember(Name = "isGroup")]
        public bool IsGroup { get; set; }

        [JsonDataMember(Name = "replacements")]
        public string[] Replacements { get; set; }

        [JsonDataMember(Name = "replacementsNameIndex")]
        public int[] ReplacementsNameIndex { get; set; }

        #endregion
    }
}
