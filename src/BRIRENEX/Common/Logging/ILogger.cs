namespace BRIRENEX.Common.Logging
{
    /// <summary>
    /// Logs messages to a target (BaseLogger).
    /// </summary>
    public interface ILogger
    {
    }
}
