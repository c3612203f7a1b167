/*
 * Maps a daily bonus JSON reply: a result code plus the nested daily bonus data.
 */
using cyreno.Unity.Infrastructure.Serialization.Json;

[JsonDataContract]
public class DailyBonusResultJson
{
    [JsonDataMember(Name = "ResultCode")]
    public int ResultCode { get; set; }

    [JsonDataMember(Name = "DailyBonusData")]
    public DailyBonusDataJson DailyBonusData { get; set; }
}
