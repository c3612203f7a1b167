using BRIRENEX.Common.Serialization.Json;

namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// One global jackpot (Mini, Major, Best) and, after a spin, whether this user won it.
    /// </summary>
    [JsonDataContract]
    public class GlobalJackpotDataJson
    {
        [JsonDataContract]
        public class JackpotWinDataJson
        {
            [JsonDataMember(Name = "IsWinnerCurrentUser")]
            public bool IsWinnerCurrentUser { get; set; }
        }

        [JsonDataMember(Name = "DisplayName")]
        public string DisplayName { get; set; }

        [JsonDataMember(Name = "CurrentAmount")]
        public double CurrentAmount { get; set; }

        [JsonDataMember(Name = "WinData")]
        public JackpotWinDataJson WinData { get; set; }
    }
}
