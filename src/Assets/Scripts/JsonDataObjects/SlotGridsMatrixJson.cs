/*
 * Describes one cell of a slot grid. It gives the cell's column and row, the reel position shown
 * there and the ordinal of the symbol in it, each read from the key of the same name.
 */
namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class SlotGridsMatrixJson
    {
        public SlotGridsMatrixJson() { }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Column")]
        public int Column {get; set;}

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Row")]
        public int Row { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ReelPosition")]
        public int ReelPosition { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "SymbolOrdinal")]
        public int SymbolOrdinal { get; set; }
    }

}
