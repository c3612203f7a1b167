using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// One mission: a title with a "{...}" place for the goal, the goal and the progress.
    /// </summary>
    [JsonDataContract]
    public class MissionDataJson
    {
        [JsonDataMember(Name = "TextTitle")]
        public string TextTitle { get; set; }

        [JsonDataMember(Name = "GoalValue")]
        public double GoalValue { get; set; }

        [JsonDataMember(Name = "Value")]
        public double Value { get; set; }
    }
}
