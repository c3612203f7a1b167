/*
 * Holds the reply to a timer-bonus collect request as settable properties that the cyreno JSON
 * serializer fills, each from the key named in its attribute. Besides the bonus amount and the new
 * balance, it carries the seconds left before the next collect, how many collects were made
 * against a maximum, result codes, and a nested prize object.
 */
namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// Reply to collecting the timer bonus, marked with the cyreno attributes. The amount and
    /// balance are double here, while the spin reply carries the balance as decimal.
    /// </summary>
    [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataContract]
    public class CollectTimerBonusJson
    {

        public CollectTimerBonusJson() { }

        /// <summary>
        /// Kept as a long count of seconds.
        /// </summary>
        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "SecondsRemainingToCollectTimerBonus")]
        public long SecondsRemainingToCollectTimerBonus { get; set; }

        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "BonusAmount")]
        public double BonusAmount { get; set; }

        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "UpdatedBalance")]
        public double UpdatedBalance { get; set; }

        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "ResultCode")]
        public int ResultCode { get; set; }

        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "ResultSubCode")]
        public int ResultSubCode { get; set; }

        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "TimerBonusCollected")]
        public int TimerBonusCollected { get; set; }

        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "MaxTimerBonusCollect")]
        public int MaxTimerBonusCollect { get; set; }

        /// <summary>
        /// Nested object read from the same reply; it is the same type the spin reply uses for
        /// LevelUpPrizeResponse.
        /// </summary>
        [cyreno.Unity.Infrastructure.Serialization.Json.JsonDataMember(Name = "TimerBonusPrizeResponse")]
        public StrengthTestData TimerBonusPrizeResponse { get; set; }
    }
}
