namespace Assets.Scripts.JsonDataObjects
{
    /// <summary>
    /// Server reply to a guest or social-network login: the login fields of the merge reply and
    /// the lowest app version the server accepts.
    /// </summary>
    [BRIRENEX.Common.Serialization.Json.JsonDataContract]
    public class LoginGuestJson : MergeGuestAndFacebookJson
    {
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "MinVersion")]
        public string MinVersion { get; set; }
    }
}
