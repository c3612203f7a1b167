/// <summary>
/// Pairs a machine id with one of two tiers, High or Best.
/// </summary>
public class MachineTierInfo
{
    public enum MachineTiers
    {
        High,
        Best
    }

    public long MachineId;
    public MachineTiers Tier;

    public MachineTierInfo(long id, MachineTiers tier)
    {
        this.MachineId = id;
        this.Tier = tier;
    }
    
}
