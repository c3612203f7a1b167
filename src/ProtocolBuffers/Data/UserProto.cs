/*
 * Declares the messages exchanged with the user server: the User record with its UserStatistics,
 * the UserMessage request and its UserServerMessageResponse reply, the bundles that carry several
 * of each, the Purchase report and CampaignBonusData. A request is built by filling a
 * User.Builder, passing it to UserMessage.Builder.SetUser, and adding the built UserMessage to a
 * UserUpdateBundleMessage.Builder. The answer is read from UserUpdateBundleResponse. Reply types
 * have empty builders, so their fields are only read. As in the sale messages, Field numbers are
 * protobuf tags and must not change.
 */
using System.Collections.Generic;
using Google.ProtocolBuffers;

namespace ProtocolBuffers.Data
{
    /// <summary>
    /// The player's profile: ids, balance, XP, bonus timers, sync number and statistics.
    /// </summary>
    public sealed class User : GeneratedMessageLite<User, User.Builder>
    {
        [Field(1)] public string Uid { get { return Get<string>(); } }
        [Field(2)] public string Sid { get { return Get<string>(); } }
        [Field(3)] public string GuestId { get { return Get<string>(); } }
        [Field(4)] public string FbId { get { return Get<string>(); } }
        [Field(5)] public string AppsflyerId { get { return Get<string>(); } }
        /// <summary>
        /// Credits and Xp are 64-bit, so a balance past int's limit of 2,147,483,647 still fits.
        /// </summary>
        [Field(6)] public long Credits { get { return Get<long>(); } }
        [Field(7)] public long Xp { get { return Get<long>(); } }
        /// <summary>
        /// HasSyncNumber sits beside this int because an unset field and a sync number of 0 would
        /// otherwise read the same.
        /// </summary>
        [Field(8)] public int SyncNumber { get { return Get<int>(); } }
        [Field(9)] public string LastUpdateTime { get { return Get<string>(); } }
        /// <summary>
        /// Daily and hourly bonuses each keep a pair of fields: the time of the last collect, as a
        /// string, and the amount the next collect gives.
        /// </summary>
        [Field(10)] public string LastDailyBonusCollectTime { get { return Get<string>(); } }
        [Field(11)] public int NextDailyBonusAmount { get { return Get<int>(); } }
        [Field(12)] public string LastHourlyBonusCollectTime { get { return Get<string>(); } }
        [Field(13)] public int NextHourlyBonusAmount { get { return Get<int>(); } }
        /// <summary>
        /// This is a nested message; the builder sets it as one whole UserStatistics, not field by
        /// field.
        /// </summary>
        [Field(14)] public UserStatistics Statistics { get { return Get<UserStatistics>(); } }

        public bool HasSyncNumber { get { return Has("SyncNumber"); } }

        /// <summary>
        /// Every User field has a getter and a setter here, so the whole record can be set before
        /// SetUser builds it.
        /// </summary>
        public sealed class Builder : GeneratedBuilderLite<User, Builder>
        {
            public string Uid { get { return Get<string>(); } set { Set(value); } }
            public string Sid { get { return Get<string>(); } set { Set(value); } }
            public string GuestId { get { return Get<string>(); } set { Set(value); } }
            public string FbId { get { return Get<string>(); } set { Set(value); } }
            public string AppsflyerId { get { return Get<string>(); } set { Set(value); } }
            public long Credits { get { return Get<long>(); } set { Set(value); } }
            public long Xp { get { return Get<long>(); } set { Set(value); } }
            public int SyncNumber { get { return Get<int>(); } set { Set(value); } }
            public string LastUpdateTime { get { return Get<string>(); } set { Set(value); } }
            public string LastDailyBonusCollectTime { get { return Get<string>(); } set { Set(value); } }
            public int NextDailyBonusAmount { get { return Get<int>(); } set { Set(value); } }
            public string LastHourlyBonusCollectTime { get { return Get<string>(); } set { Set(value); } }
            public int NextHourlyBonusAmount { get { return Get<int>(); } set { Set(value); } }
            public UserStatistics Statistics { get { return Get<UserStatistics>(); } set { Set(value); } }

            /// <summary>
            /// Only these three fields have Has checks on the builder; each names its property by a
            /// string that must match the property.
            /// </summary>
            public bool HasGuestId { get { return Has("GuestId"); } }
            public bool HasAppsflyerId { get { return Has("AppsflyerId"); } }
            public bool HasLastUpdateTime { get { return Has("LastUpdateTime"); } }
        }
    }

    /// <summary>
    /// Lifetime purchase and session counters of a user.
    /// </summary>
    public sealed class UserStatistics : GeneratedMessageLite<UserStatistics, UserStatistics.Builder>
    {
        [Field(1)] public int LifeTimePurchaseCount { get { return Get<int>(); } }
        /// <summary>
        /// LifeTimeSpent is a double and LastPurchasePackagePrice is a float, unlike the int prices
        /// in hundredths used by the sale messages.
        /// </summary>
        [Field(2)] public double LifeTimeSpent { get { return Get<double>(); } }
        /// <summary>
        /// This is a long, like User.Credits, so the total of credits bought can pass int's range.
        /// </summary>
        [Field(3)] public long LifeTimeCreditsBought { get { return Get<long>(); } }
        [Field(4)] public int LifeTimeSessionCount { get { return Get<int>(); } }
        [Field(5)] public string DateOfLastPurchase { get { return Get<string>(); } }
        [Field(6)] public string LastPurchasePackageName { get { return Get<string>(); } }
        [Field(7)] public int LastPurchasePackageAmount { get { return Get<int>(); } }
        [Field(8)] public float LastPurchasePackagePrice { get { return Get<float>(); } }

        public sealed class Builder : GeneratedBuilderLite<UserStatistics, Builder>
        {
            public int LifeTimePurchaseCount { get { return Get<int>(); } set { Set(value); } }
            public double LifeTimeSpent { get { return Get<double>(); } set { Set(value); } }
            public long LifeTimeCreditsBought { get { return Get<long>(); } set { Set(value); } }
            public int LifeTimeSessionCount { get { return Get<int>(); } set { Set(value); } }
            public string DateOfLastPurchase { get { return Get<string>(); } set { Set(value); } }
            public string LastPurchasePackageName { get { return Get<string>(); } set { Set(value); } }
            public int LastPurchasePackageAmount { get { return Get<int>(); } set { Set(value); } }
            public float LastPurchasePackagePrice { get { return Get<float>(); } set { Set(value); } }
        }
    }

    /// <summary>
    /// A request of the user server: a command with the user, and what it is for.
    /// </summary>
    public sealed class UserMessage : GeneratedMessageLite<UserMessage, UserMessage.Builder>
    {
        [Field(1)] public Command Cmd { get { return Get<Command>(); } }
        [Field(2)] public User User { get { return Get<User>(); } }
        /// <summary>
        /// OTHER is 0, so a message whose Reason was never set reads as OTHER.
        /// </summary>
        [Field(3)] public Types.Reason Reason { get { return Get<Types.Reason>(); } }
        [Field(4)] public Purchase Purchase { get { return Get<Purchase>(); } }
        [Field(5)] public string BrowserURL { get { return Get<string>(); } }
        [Field(6)] public bool IsReferredFromCampaign { get { return Get<bool>(); } }
        /// <summary>
        /// Offers are added one at a time through AddSpecialOfferData on the builder.
        /// </summary>
        [Field(7)] public IList<SpecialOfferData> SpecialOfferDataList { get { return GetList<SpecialOfferData>(); } }

        public static class Types
        {
            public enum Reason
            {
                OTHER = 0,
                SYNC = 1,
                LEVELUP = 2,
                PURCHASE = 3,
                COLLECTCAMPAIGNBONUS = 4
            }
        }

        public sealed class Builder : GeneratedBuilderLite<UserMessage, Builder>
        {
            /// <summary>
            /// Each setter returns a Builder, so calls can be chained, for example SetCmd then
            /// SetReason then SetUser.
            /// </summary>
            public Builder SetCmd(Command value) { return SetField("Cmd", value); }
            /// <summary>
            /// This takes a builder and stores the User that Build returns, so the caller does not
            /// call Build first.
            /// </summary>
            public Builder SetUser(User.Builder value) { return SetField("User", value.Build()); }
            public Builder SetReason(Types.Reason value) { return SetField("Reason", value); }
            public Builder SetPurchase(Purchase value) { return SetField("Purchase", value); }
            public Builder SetBrowserURL(string value) { return SetField("BrowserURL", value); }
            public Builder SetIsReferredFromCampaign(bool value) { return SetField("IsReferredFromCampaign", value); }
            /// <summary>
            /// Like SetUser, this builds the given builder; each call appends one more offer to
            /// SpecialOfferDataList.
            /// </summary>
            public Builder AddSpecialOfferData(SpecialOfferData.Builder value) { return AddField("SpecialOfferDataList", value.Build()); }
        }
    }

    /// <summary>
    /// The user server's reply to one UserMessage.
    /// </summary>
    public sealed class UserServerMessageResponse : GeneratedMessageLite<UserServerMessageResponse, UserServerMessageResponse.Builder>
    {
        [Field(1)] public bool Success { get { return Get<bool>(); } }
        [Field(2)] public string Msg { get { return Get<string>(); } }
        [Field(3)] public string Time { get { return Get<string>(); } }
        [Field(4)] public User User { get { return Get<User>(); } }
        [Field(5)] public SaleData SaleData { get { return Get<SaleData>(); } }
        [Field(6)] public IList<SpecialOfferData> SpecialOffersDataList { get { return GetList<SpecialOfferData>(); } }
        [Field(7)] public CampaignBonusData CampaignBonusData { get { return Get<CampaignBonusData>(); } }

        /// <summary>
        /// Only CampaignBonusData has a Has check, which tells a reply with no bonus from one whose
        /// bonus reads as not redeemed.
        /// </summary>
        public bool HasCampaignBonusData { get { return Has("CampaignBonusData"); } }

        /// <summary>
        /// This builder is empty, so the reply is only read, never built here.
        /// </summary>
        public sealed class Builder : GeneratedBuilderLite<UserServerMessageResponse, Builder>
        {
        }
    }

    /// <summary>
    /// Several UserMessages sent in one request.
    /// </summary>
    public sealed class UserUpdateBundleMessage : GeneratedMessageLite<UserUpdateBundleMessage, UserUpdateBundleMessage.Builder>
    {
        /// <summary>
        /// The messages are kept in the order AddMessages added them.
        /// </summary>
        [Field(1)] public IList<UserMessage> MessagesList { get { return GetList<UserMessage>(); } }

        public sealed class Builder : GeneratedBuilderLite<UserUpdateBundleMessage, Builder>
        {
            /// <summary>
            /// Unlike the UserMessage setters, this takes a message that is already built, not a
            /// builder.
            /// </summary>
            public Builder AddMessages(UserMessage value) { return AddField("MessagesList", value); }
        }
    }

    /// <summary>
    /// The replies to a UserUpdateBundleMessage, one per message.
    /// </summary>
    public sealed class UserUpdateBundleResponse : GeneratedMessageLite<UserUpdateBundleResponse, UserUpdateBundleResponse.Builder>
    {
        [Field(1)] public IList<UserServerMessageResponse> ResponsesList { get { return GetList<UserServerMessageResponse>(); } }
        [Field(2)] public string Time { get { return Get<string>(); } }

        public int ResponsesCount { get { return ResponsesList.Count; } }

        public sealed class Builder : GeneratedBuilderLite<UserUpdateBundleResponse, Builder>
        {
        }
    }

    /// <summary>
    /// A store purchase reported to the user server.
    /// </summary>
    public sealed class Purchase : GeneratedMessageLite<Purchase, Purchase.Builder>
    {
        /// <summary>
        /// GOOGLEPLAY holds 0, so a Purchase whose Store was never set reads as GOOGLEPLAY.
        /// </summary>
        [Field(1)] public Types.Store Store { get { return Get<Types.Store>(); } }
        [Field(2)] public int CurrencyType { get { return Get<int>(); } }
        [Field(3)] public int Amount { get { return Get<int>(); } }
        [Field(4)] public int Price { get { return Get<int>(); } }
        [Field(5)] public string TransactionId { get { return Get<string>(); } }
        [Field(6)] public string Receipt { get { return Get<string>(); } }
        [Field(7)] public string Uid { get { return Get<string>(); } }
        [Field(8)] public string PackageId { get { return Get<string>(); } }
        [Field(9)] public bool IsSpecialOffer { get { return Get<bool>(); } }

        public static class Types
        {
            public enum Store
            {
                GOOGLEPLAY = 0,
                APPSTORE = 1
            }
        }

        public sealed class Builder : GeneratedBuilderLite<Purchase, Builder>
        {
            /// <summary>
            /// Each setter returns a Builder for chaining; every field of Purchase has a setter
            /// here.
            /// </summary>
            public Builder SetStore(Types.Store value) { return SetField("Store", value); }
            public Builder SetCurrencyType(int value) { return SetField("CurrencyType", value); }
            public Builder SetAmount(int value) { return SetField("Amount", value); }
            public Builder SetPrice(int value) { return SetField("Price", value); }
            public Builder SetTransactionId(string value) { return SetField("TransactionId", value); }
            public Builder SetReceipt(string value) { return SetField("Receipt", value); }
            public Builder SetUid(string value) { return SetField("Uid", value); }
            public Builder SetPackageId(string value) { return SetField("PackageId", value); }
            public Builder SetIsSpecialOffer(bool value) { return SetField("IsSpecialOffer", value); }
        }
    }

    /// <summary>
    /// The bonus of a campaign link, and whether it was already taken.
    /// </summary>
    public sealed class CampaignBonusData : GeneratedMessageLite<CampaignBonusData, CampaignBonusData.Builder>
    {
        [Field(1)] public bool Redeemed { get { return Get<bool>(); } }

        /// <summary>
        /// This builder is empty; the bonus data is only read from replies, where
        /// HasCampaignBonusData says whether it came at all.
        /// </summary>
        public sealed class Builder : GeneratedBuilderLite<CampaignBonusData, Builder>
        {
        }
    }
}
