#region

using System.IO;

#endregion

namespace BRIRENEX.Common.Logging
{
    /// <summary>
    /// Component that logs messages to a SINGLE file on the disk AND sends it to a remote sever.
    /// Log file path is determined by 'DirectoryPath' and 'FileName'.
    /// Log target type = File.
    /// </summary>
    public abstract class BaseRemoteFileLogger : BaseFileLogger, IRemoteFileLogger
    {
        /// <summary>
        /// Matches the default backup trigger, so size drives both backup and send.
        /// </summary>
        public const FileSendTriggerType DefaultSendTriggerType = FileSendTriggerType.MaxFileSize;

        public virtual FileSendTriggerType SendTrigger { get; protected set; }

        /// <summary>
        /// Forwards everything except sendTrigger in the base's order. Only SendTrigger is stored
        /// here.
        /// </summary>
        protected BaseRemoteFileLogger(string fileName, string directoryPath,
        LogSourceType sourceType = DefaultSourceType, LogTargetType targetType = DefaultTargetType,
        FileBackupTriggerType backupTrigger = DefaultBackupTriggerType,
        FileSendTriggerType sendTrigger = DefaultSendTriggerType,
        bool isAutoTimeStamp = true,
        string timeStampFormat = DefaultTimeStampFormat)
            : base(
            fileName, directoryPath, sourceType, targetType, backupTrigger, isAutoTimeStamp,
            timeStampFormat)
        {
            SendTrigger = sendTrigger;
        }

        /// <summary>
        /// Subclasses decide when this runs in relation to SendTrigger.
        /// </summary>
        public abstract void SendToServer();
    }
}
