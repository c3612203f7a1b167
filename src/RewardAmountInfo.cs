/// <summary>
/// Pairs a day number with that day's whole-number reward amount.
/// </summary>
public class RewardAmountInfo
{
    public int Day { get; set; }
    public int RewardAmount { get; set; }
}
