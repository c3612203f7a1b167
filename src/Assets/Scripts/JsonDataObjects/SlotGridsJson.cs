/*
 * Wraps the grid of a slot result as an array of cells read from the Matrix key.
 */
namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class SlotGridsJson
    {
        public SlotGridsJson() { }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Matrix")]
        public SlotGridsMatrixJson[] Matrix {get; set;}
    }

}
