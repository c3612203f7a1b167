/*
 * Holds one log entry's message, stack trace and Unity log type, all set through the constructor.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class ConsoleLogMessage
    {
        public string Message;
        public string StackTrace;
        public LogType Type;

        public ConsoleLogMessage(string message, string stackTrace, LogType type)
        {
            this.Message = message;
            this.StackTrace = stackTrace;
            this.Type = type;
        }
    }
}
