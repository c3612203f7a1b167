namespace BRIRENEX.Common.Logging
{
    /// <summary>
    /// Logs messages to a single file and sends it to a server (BaseRemoteFileLogger).
    /// </summary>
    public interface IRemoteFileLogger : IFileLogger
    {
    }
}
