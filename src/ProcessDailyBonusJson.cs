/*
 * Maps the JSON reply to processing a daily bonus: the result code, the sub-code, the amount won
 * and a balance.
 */
using cyreno.Unity.Infrastructure.Serialization.Json;

[JsonDataContract]
public class ProcessDailyBonusJson
{
    [JsonDataMember(Name = "ResultCode")]
    public int ResultCode { get; set; }

    [JsonDataMember(Name = "ResultSubCode")]
    public int ResultSubCode { get; set; }

    [JsonDataMember(Name = "AmountWon")]
    public double AmountWon { get; set; }

    [JsonDataMember(Name = "Balance")]
    public double Balance { get; set; }
}
