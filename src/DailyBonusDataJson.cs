/*
 * JSON data contract for a user's daily bonus state; each property is mapped to the JSON member
 * with the same name.
 */
using Assets.Scripts.Network;
using cyreno.Unity.Infrastructure.Serialization.Json;

[JsonDataContract]
public class DailyBonusDataJson
{
    //the daily bonus state of the currently logged-in user
    [JsonDataMember(Name = "AllowDailyBonus")]
    public bool AllowDailyBonus { get; set; }

    [JsonDataMember(Name = "DayOrdinal")]
    public int DayOrdinal { get; set; }

    [JsonDataMember(Name = "WinAmount")]
    public double WinAmount { get; set; }

    [JsonDataMember(Name = "WinAmounts")]
    public double[] WinAmounts { get; set; }
}
