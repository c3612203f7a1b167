/*
 * Error log contract: setup, recording ErrorMessage entries, sending them to the server, and
 * deleting the log file.
 */
using BRIRENEX.Common.Logger.Messages;

namespace BRIRENEX.Common.Logger.Interfaces
{
    public interface IErrorLogger : IBaseLogger
    {
        void Initialize();

        void SendLogToServer();

        void SendLogToServerIfNeeded();

        void LogMessage(ErrorMessage message);

        void DeleteErrorLogFile(bool isErroneous);
    }
}
