/*
 * Trace log contract: records TraceLogMessage entries, sends them to the server and deletes the
 * file, with no Initialize step.
 */
using BRIRENEX.Common.Logger.Messages;

namespace BRIRENEX.Common.Logger.Interfaces
{
    public interface ITraceLogger : IBaseLogger
    {
        void SendLogToServer();

        void SendLogToServerIfNeeded();

        void LogMessage(TraceLogMessage message);

        void DeleteTraceLogFile(bool isErroneous);
    }
}
