/*
 * Trace entry that adds nothing to BaseLogMessage; TraceLogger.LogMessage accepts only this type.
 */
namespace BRIRENEX.Common.Logger.Messages
{
    public class TraceLogMessage : BaseLogMessage
    {
        #region Fields

        public TraceLogMessage(string operationType, string message) : base(operationType, message)
        {
        }
        
        #endregion

        #region Properties
        #endregion

        #region Methods
        #endregion
    }
}
