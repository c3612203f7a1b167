/*
 * Common fields for messages that BaseLogger writes as JSON. The four marked properties carry
 * serializer names, and WriteLogToFile fills TimeStamp, ClientVersion and ClientPlatform just
 * before writing.
 */
using BRIRENEX.Common.Serialization.Json;

namespace BRIRENEX.Common.Logger.Messages
{
    [JsonDataContract]
    public abstract class BaseLogMessage
    {
        #region Fields

        protected BaseLogMessage(string operationType, string message)
        {
            OperationType = operationType;
            Message = message;
        }

        #endregion

        #region Properties

        [JsonDataMember(Name = "TimeStamp")]
        public string TimeStamp { get; set; }

        [JsonDataMember(Name = "ClientVersion")]
        public string ClientVersion { get; set; }

        [JsonDataMember(Name = "ClientPlatform")]
        public string ClientPlatform { get; set; }

        [JsonDataMember(Name = "Message")]
        public string Message { get; set; }

        /// <summary>
        /// Has no JsonDataMember attribute, unlike the other properties.
        /// </summary>
        public string OperationType { get; set; }
        #endregion

        #region Methods

        //Debug
        public override string ToString()
        {
            // Placeholders {3} and {4} come first, so the output reads version, platform,
            // timestamp, operation type, then message.
            return string.Format("ClientVersion: {3} ClientPlatform: {4} TimeStamp: {0}: OperationType: {1}\nMessage: {2}", TimeStamp,
                                 OperationType, Message, ClientVersion, ClientPlatform);
        }

        #endregion
    }
}
