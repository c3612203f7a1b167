/*
 * JSON forms of a win combination (a pay amount with nameIndex and payingSymbols arrays) and of a
 * winning line (a lineIndices array). WinCombination has these three values plus a
 * CombinationAction, which has no key here.
 */
using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    [JsonDataContract]
    public class WinCombinationJson
    {
        #region Properties

        [JsonDataMember(Name = "winAmount")]
        public int WinAmount { get; set; }

        [JsonDataMember(Name = "nameIndex")]
        public int[] NameIndex { get; set; }

        [JsonDataMember(Name = "payingSymbols")]
        public string[] PayingSymbols { get; set; }

        #endregion
    }

    [JsonDataContract]
    public class WinningLineJson
    {
        #region Properties

        [JsonDataMember(Name = "lineIndices")]
        public int[] LineIndices { get; set; }

        #endregion
    }
}
