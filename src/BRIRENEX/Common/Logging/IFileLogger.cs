namespace BRIRENEX.Common.Logging
{
    /// <summary>
    /// Logs messages to a single file (BaseFileLogger).
    /// </summary>
    public interface IFileLogger : ILogger
    {
    }
}
