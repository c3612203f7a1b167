/*
 * Singleton error logger that writes to ErrorLog.txt and, once constructed, records each exception
 * Unity reports through its log callback as an ErrorMessage. The public methods forward to
 * BaseLogger for writing, for size-checked or forced sending and for removing the sent copy.
 */
#region

using BRIRENEX.Common.Extensions;
using BRIRENEX.Common.Logger.Base;
using BRIRENEX.Common.Logger.Interfaces;
using BRIRENEX.Common.Logger.Messages;
using BRIRENEX.Common.Logging;
using UnityEngine;

#endregion

namespace BRIRENEX.Common.Logger
{
    public class ErrorLogger : Base.BaseLogger, IErrorLogger
    {
        private const LogSourceType LoggerType = LogSourceType.Error;
        private const string ExceptionFileName = "ErrorLog";

        private static readonly object Locker = new object();
        private static ErrorLogger _default;

        #region Ctor.

        public ErrorLogger() : base(LogSourceType.Error, ExceptionFileName)
        {
            // Registered in the constructor, so capture begins when Default is first read.
            Application.RegisterLogCallback(HandleException);
        }

        #endregion

        #region Properties

        public static IErrorLogger Default
        {
            get
            {
                // Double-checked locking; if the base constructor throws, _default stays null and
                // the next read tries again.
                if (_default == null)
                {
                    lock (Locker)
                    {
                        if (_default == null)
                            _default = new ErrorLogger();
                    }
                }
                return _default;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The body is empty; calling it through Default still forces construction, and with it the
        /// callback registration.
        /// </summary>
        public void Initialize()
        {
        }

        private void HandleException(string logString, string stackTrace, LogType type)
        {
            // Keeping only exceptions also drops the Debug.Log output of BaseLogger.Log, which
            // would otherwise be written back into the file.
            if (type != LogType.Exception)
                return;
            var message = new ErrorMessage("Unknown", logString, false)
            {
                ErrorType = LogType.Exception.ToString(),
                StackTrace = stackTrace
            };
            WriteLogToFile(message);
        }

        public void SendLogToServer()
        {
            SendPrimaryLogFileToServer();
        }

        public void SendLogToServerIfNeeded()
        {
            CheckAndSendLog();
        }

        public void LogMessage(ErrorMessage message)
        {
            WriteLogToFile(message);
        }

        public void DeleteErrorLogFile(bool isErroneous)
        {
            DeleteLogFile(isErroneous);
        }

        #endregion
    }
}
