/*
 * Singleton trace logger writing to TraceLog.txt. Unlike ErrorLogger it captures nothing by
 * itself, so only messages passed to LogMessage are recorded. The other methods forward to
 * BaseLogger for size-checked or forced sending and for removing the sent copy.
 */
using BRIRENEX.Common.Extensions;
using BRIRENEX.Common.Logger.Base;
using BRIRENEX.Common.Logger.Interfaces;
using BRIRENEX.Common.Logger.Messages;
using BRIRENEX.Common.Logging;

namespace BRIRENEX.Common.Logger
{
    public class TraceLogger : Base.BaseLogger, ITraceLogger
    {
        private const LogSourceType LoggerType = LogSourceType.Trace;
        private const string LogFileName = "TraceLog";
        private static readonly object Locker = new object();
        private static TraceLogger _default;

        #region Ctor.

        public TraceLogger() : base(LogSourceType.Trace, LogFileName)
        {
        }

        #endregion

        #region Properties

        public static ITraceLogger Default
        {
            get
            {
                // Double-checked locking; a failed base constructor leaves _default null, so a
                // later read retries.
                if (_default == null)
                {
                    lock (Locker)
                    {
                        if (_default == null)
                            _default = new TraceLogger();
                    }
                }
                return _default;
            }
        }

        #endregion

        #region Methods

        public void SendLogToServer()
        {
            SendPrimaryLogFileToServer();
        }

        /// <summary>
        /// Subject to the 10-second quiet period and the 64 KiB threshold, whereas SendLogToServer
        /// rotates whatever file is there.
        /// </summary>
        public void SendLogToServerIfNeeded()
        {
            CheckAndSendLog();
        }

        public void LogMessage(TraceLogMessage message)
        {
            WriteLogToFile(message);
        }

        public void DeleteTraceLogFile(bool isErroneous)
        {
            DeleteLogFile(isErroneous);
        }

        #endregion
    }
}
