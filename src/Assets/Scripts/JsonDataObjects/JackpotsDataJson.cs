/*
 * Maps the reply's "Jackpots" JSON array onto jackpots, one GlobalJackpotDataJson per entry.
 */
using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// Server reply to GetGlobalJackpotData.
    /// </summary>
    [JsonDataContract]
    public class JackpotsDataJson
    {
        [JsonDataMember(Name = "Jackpots")]
        public GlobalJackpotDataJson[] jackpots { get; set; }
    }
}
