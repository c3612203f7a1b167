/*
 * Abstract file logger that records where a single log file lives and what triggers its backup,
 * leaving writing, saving and loading to subclasses. The defaults make it a file-target trace
 * logger with backups on size, and the time-stamp settings pass to BaseLogger unchanged.
 */
namespace BRIRENEX.Common.Logging
{
    /// <summary>
    /// Component that logs messages to a SINGLE file on the disk.
    /// Log file path is determined by 'DirectoryPath' and 'FileName'.
    /// Log target type = File.
    /// </summary>
    public abstract class BaseFileLogger : BaseLogger, IFileLogger
    {
        public const LogTargetType DefaultTargetType = LogTargetType.File;
        public const LogSourceType DefaultSourceType = LogSourceType.Trace;
        public const FileBackupTriggerType DefaultBackupTriggerType = FileBackupTriggerType.MaxFileSize;

        public virtual string FileName { get; protected set; }

        public virtual string DirectoryPath { get; protected set; }

        /// <summary>
        /// Not set by the constructor, so it stays 0 unless a subclass assigns it.
        /// </summary>
        public virtual long MaxFileSize { get; protected set; }

        public virtual FileBackupTriggerType BackupTrigger { get; protected set; }

        /// <summary>
        /// Takes source before target but passes them to the base in target, source order, as that
        /// constructor expects.
        /// </summary>
        protected BaseFileLogger(
            string fileName,
            string directoryPath,
            LogSourceType sourceType = DefaultSourceType,
            LogTargetType targetType = DefaultTargetType,
            FileBackupTriggerType backupTrigger = DefaultBackupTriggerType,
            bool isAutoTimeStamp = true, string timeStampFormat = DefaultTimeStampFormat)
            : base(targetType, sourceType, isAutoTimeStamp, timeStampFormat)
        {
            FileName = fileName;
            DirectoryPath = directoryPath;
            BackupTrigger = backupTrigger;
        }

        public abstract void SaveToFile();

        public abstract void LoadFromFile();
    }
}
