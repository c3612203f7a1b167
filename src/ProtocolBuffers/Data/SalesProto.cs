/*
 * Declares the sale and special-offer messages that come back inside UserServerMessageResponse.
 * Each is a read-only message class with a nested Builder that sets its fields. Properties read
 * their values through the base class's Get and GetList. The Field attribute gives each property
 * its protobuf field number, which must stay unchanged or data already encoded is read into the
 * wrong fields. Has* members report whether a field was set, which a value-type getter alone
 * cannot show.
 */
using System.Collections.Generic;
using Google.ProtocolBuffers;

namespace ProtocolBuffers.Data
{
    /// <summary>
    /// A timed sale: its theme, start and end, and the coin packages it offers.
    /// </summary>
    public sealed class SaleData : GeneratedMessageLite<SaleData, SaleData.Builder>
    {
        [Field(1)] public string ThemeID { get { return Get<string>(); } }
        [Field(2)] public string StartTime { get { return Get<string>(); } }
        [Field(3)] public string EndTime { get { return Get<string>(); } }
        /// <summary>
        /// The packages of this sale, kept in the order they were encoded; each one is a
        /// SaleOfferData with its own coins and prices.
        /// </summary>
        [Field(4)] public IList<SaleOfferData> OffersDataList { get { return GetList<SaleOfferData>(); } }

        public sealed class Builder : GeneratedBuilderLite<SaleData, Builder>
        {
            public string ThemeID { get { return Get<string>(); } set { Set(value); } }
            public string StartTime { get { return Get<string>(); } set { Set(value); } }
            public string EndTime { get { return Get<string>(); } set { Set(value); } }
            /// <summary>
            /// This has only a getter, and OffersDataCount below counts this same list.
            /// </summary>
            public IList<SaleOfferData> OffersDataList { get { return GetList<SaleOfferData>(); } }

            /// <summary>
            /// Has names the field by its property name as a string, as SetField does in the user
            /// messages, so keep the literal in step if the property is renamed.
            /// </summary>
            public bool HasStartTime { get { return Has("StartTime"); } }
            public bool HasEndTime { get { return Has("EndTime"); } }
            public int OffersDataCount { get { return OffersDataList.Count; } }
        }
    }

    /// <summary>
    /// One package of a sale. Prices are in hundredths.
    /// </summary>
    public sealed class SaleOfferData : GeneratedMessageLite<SaleOfferData, SaleOfferData.Builder>
    {
        [Field(1)] public string PackageId { get { return Get<string>(); } }
        [Field(2)] public int Coins { get { return Get<int>(); } }
        /// <summary>
        /// Since prices are in hundredths, OldPrice 999 and NewPrice 499 show as 9.99 and 4.99, a
        /// saving of 500, or 5.00.
        /// </summary>
        [Field(3)] public int OldPrice { get { return Get<int>(); } }
        [Field(4)] public int NewPrice { get { return Get<int>(); } }

        /// <summary>
        /// Coins and both prices are ints, which read as a number even when unset; these checks
        /// tell an unset field from a real 0.
        /// </summary>
        public bool HasCoins { get { return Has("Coins"); } }
        public bool HasOldPrice { get { return Has("OldPrice"); } }
        public bool HasNewPrice { get { return Has("NewPrice"); } }

        public sealed class Builder : GeneratedBuilderLite<SaleOfferData, Builder>
        {
            public string PackageId { get { return Get<string>(); } set { Set(value); } }
            public int Coins { get { return Get<int>(); } set { Set(value); } }
            public int OldPrice { get { return Get<int>(); } set { Set(value); } }
            public int NewPrice { get { return Get<int>(); } set { Set(value); } }
        }
    }

    /// <summary>
    /// A special offer: a single package or one of three, open for Duration seconds from OpenTime.
    /// Prices are in hundredths.
    /// </summary>
    public sealed class SpecialOfferData : GeneratedMessageLite<SpecialOfferData, SpecialOfferData.Builder>
    {
        [Field(1)] public int Id { get { return Get<int>(); } }
        [Field(2)] public Types.OfferType OfferType { get { return Get<Types.OfferType>(); } }
        [Field(3)] public string PackageID { get { return Get<string>(); } }
        [Field(4)] public int Coins { get { return Get<int>(); } }
        [Field(5)] public int OldPrice { get { return Get<int>(); } }
        [Field(6)] public int NewPrice { get { return Get<int>(); } }
        /// <summary>
        /// For example, Duration 3600 closes the offer one hour after OpenTime.
        /// </summary>
        [Field(7)] public int Duration { get { return Get<int>(); } }
        [Field(8)] public string OpenTime { get { return Get<string>(); } }
        [Field(9)] public string RedeemTime { get { return Get<string>(); } }

        public static class Types
        {
            public enum OfferType
            {
                /// <summary>
                /// These numbers are the values on the wire, so existing members must keep them;
                /// DEFAULT holds 0, the value protobuf gives an enum field that was never set.
                /// </summary>
                DEFAULT = 0,
                SINGLE = 1,
                TRIPPLE0 = 2,
                TRIPPLE1 = 3,
                TRIPPLE2 = 4
            }
        }

        public sealed class Builder : GeneratedBuilderLite<SpecialOfferData, Builder>
        {
            /// <summary>
            /// Only OpenTime and RedeemTime have setters; the other fields can be read through this
            /// builder but not changed.
            /// </summary>
            public Types.OfferType OfferType { get { return Get<Types.OfferType>(); } }
            public string PackageID { get { return Get<string>(); } }
            public int Coins { get { return Get<int>(); } }
            public int OldPrice { get { return Get<int>(); } }
            public int NewPrice { get { return Get<int>(); } }
            public int Duration { get { return Get<int>(); } }
            public string OpenTime { get { return Get<string>(); } set { Set(value); } }
            public string RedeemTime { get { return Get<string>(); } set { Set(value); } }

            public bool HasId { get { return Has("Id"); } }
            public bool HasOfferType { get { return Has("OfferType"); } }
            public bool HasPackageID { get { return Has("PackageID"); } }
            public bool HasCoins { get { return Has("Coins"); } }
            public bool HasOldPrice { get { return Has("OldPrice"); } }
            public bool HasNewPrice { get { return Has("NewPrice"); } }
            public bool HasDuration { get { return Has("Duration"); } }
            public bool HasRedeemTime { get { return Has("RedeemTime"); } }
        }
    }
}
