/*
 * Error entry that adds a handled flag, an error type and a stack trace to the base fields;
 * ErrorLogger builds these for Unity exceptions with IsHandled false.
 */
using BRIRENEX.Common.Serialization.Json;

namespace BRIRENEX.Common.Logger.Messages
{
    [JsonDataContract]
    public class ErrorMessage : BaseLogMessage
    {
        #region Fields

        public ErrorMessage(string operationType, string message, bool isHandled)
            : base(operationType, message)
        {
            IsHandled = isHandled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Serialized under the name IsErrorHandled, not IsHandled.
        /// </summary>
        [JsonDataMember(Name = "IsErrorHandled")]
        public bool IsHandled { get; set; }

        [JsonDataMember(Name = "ErrorType")]
        public string ErrorType { get; set; }

        [JsonDataMember(Name = "StackTrace")]
        public string StackTrace { get; set; }
        #endregion

        #region Methods

        //Debug
        public override string ToString()
        {
            string baseInfo = base.ToString();
            // Puts the error type and stack trace ahead of the base text.
            return string.Format("ErrorType: {0} StackTrace:\n{1}\n{2}", ErrorType, StackTrace, baseInfo);
        }

        #endregion
    }
}
