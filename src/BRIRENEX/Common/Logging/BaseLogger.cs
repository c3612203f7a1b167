/*
 * Abstract base for loggers that holds target type, source type and time-stamp settings, and
 * declares the two Write forms. It meets IMessengerConsumer with a Subscribe that does nothing
 * unless overridden.
 */
using System.Collections.Generic;
using BRIRENEX.Common.Messaging;

namespace BRIRENEX.Common.Logging
{
    /// <summary>
    /// Component that logs messages to different source.
    /// This is an abstract data type for basic logging requirements.
    /// </summary>
    public abstract class BaseLogger : ILogger, IMessengerConsumer
    {
        public virtual LogTargetType TargetType { get; protected set; }
        public virtual LogSourceType SourceType { get; protected set; }
        public virtual string TimeStampFormat { get; protected set; }
        public virtual bool IsAutoTimeStampEnabled { get; protected set; }
        /// <summary>
        /// Same pattern as TimeFormat in the other BaseLogger: minute precision.
        /// </summary>
        public const string DefaultTimeStampFormat = "HH:mm d/M/yyyy";

        /// <summary>
        /// Never set here, so it stays false unless a subclass sets it.
        /// </summary>
        public bool IsDebugTraceEnabled { get; protected set; }

        protected BaseLogger(
            LogTargetType targetType,
            LogSourceType sourceType,
            bool isAutoTimeStamp = true,
            string timeStampFormat = DefaultTimeStampFormat)
        {
            TargetType = targetType;
            SourceType = sourceType;
            IsAutoTimeStampEnabled = isAutoTimeStamp;
            TimeStampFormat = timeStampFormat;
        }

        public abstract void Write(string msgFormat, params object[] args);

        public abstract void Write(IEnumerable<string> lines);

        public virtual void Subscribe()
        {
        }
    }
}
