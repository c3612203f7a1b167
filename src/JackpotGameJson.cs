/*
 * JSON contract holding the jackpot game's wheels under the "wheels" key.
 */
using BRIRENEX.Common.Serialization.Json;

[JsonDataContract]
public class JackpotGameJson
{
    [JsonDataMember(Name = "wheels")]
    public JackpotWheelJson[] wheels { get; set; }
}
