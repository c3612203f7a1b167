/*
 * Option enums for log targets, log sources, and what triggers backing up or sending a log file.
 */
namespace BRIRENEX.Common.Logging
{
    public enum LogTargetType
    {
        File
    }

    public enum LogSourceType
    {
        Error,
        Trace
    }

    public enum FileBackupTriggerType
    {
        MaxFileSize
    }

    public enum FileSendTriggerType
    {
        MaxFileSize
    }
}
