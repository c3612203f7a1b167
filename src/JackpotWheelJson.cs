/*
 * JSON contract for one jackpot wheel: its slice values and types, the selected slice, index lists
 * for jackpot and ticket slices, and the amount and type of the win. Each property is bound to the
 * key named in its attribute, so key spelling and case must match the incoming data.
 */
using Assets.Dialogs.JackpotGameWinDialog.Scripts;
using BRIRENEX.Common.Serialization.Json;

[JsonDataContract]
public class JackpotWheelJson
{
    [JsonDataMember(Name = "Id")]
    public int id { get; set; }

    [JsonDataMember(Name = "AvailableValues")]
    public int[] availableValues { get; set; }

    [JsonDataMember(Name = "SelectedIndex")]
    public int selectedIndex { get; set; }

    [JsonDataMember(Name = "AvailableTypes")]
    public int[] availableTypes { get; set; }

    [JsonDataMember(Name = "JackpotWheelIndexes")]
    public int[] jackpotWheelIndexes { get; set; }

    [JsonDataMember(Name = "TicketWheelIndexes")]
    public int[] ticketWheelIndexes { get; set; }

    [JsonDataMember(Name = "amountWon")]
    public long amountWon { get; set; }

    /// <summary>
    /// Read as the win type enum of JackpotGameWinOpenPayload.
    /// </summary>
    [JsonDataMember(Name = "winType")]
    public JackpotGameWinOpenPayload.JackpotWinType winType { get; set; }
}
