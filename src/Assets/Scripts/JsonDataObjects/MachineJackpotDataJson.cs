namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// A machine's collectable jackpot as a spin or machine reply carries it: the personal
    /// jackpot data under the name its users know it by.
    /// </summary>
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class MachineJackpotDataJson : PersonalJackpotDataJson
    {
    }
}
