/*
 * Holds the state of one personal jackpot, filled by the BRIRENEX serializer. The counts track
 * collectables won against the number required. The reward, reset amount and minimum bet are
 * floats. IsJackpotReleased records whether the jackpot has been paid out.
 */
namespace Assets.Scripts.JsonDataObjects
{
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class PersonalJackpotDataJson
    {
        public PersonalJackpotDataJson() { }


        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "JackpotName")]
        public string JackpotName { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "JackpotCurrentCount")]
        public int JackpotCurrentCount { get; set; }
        
        /// <summary>
        /// The property name and the JSON key both keep the lowercase c as written.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "JackpotRequiredcollectables")]
        public int JackpotRequiredcollectables { get; set; }
        
        /// <summary>
        /// Stored as a float, like ResetAmount and MinBet.
        /// </summary>
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "JackpotCurrentReward")]
        public float JackpotCurrentReward { get; set; }
        
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "CollectablesWon")]
        public int CollectablesWon { get; set; }
        
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "IsJackpotReleased")]
        public bool IsJackpotReleased { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ResetAmount")]
        public float ResetAmount { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "MinBet")]
        public float MinBet { get; set; }
    }
}
