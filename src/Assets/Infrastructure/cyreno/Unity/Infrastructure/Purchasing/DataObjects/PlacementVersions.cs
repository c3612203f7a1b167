/*
 * Data objects for store offers and purchase progress. Regular and Special are mapped to JSON
 * through the key names in their JsonDataMember attributes. Regular carries a versioned offer with
 * sale flags, timing, step and bonus values, and a list of InAppProduct. Special carries a title,
 * a background URL and a list of SpecialInAppProduct. PurchaseProgressPayload has no JSON
 * attributes and is built in code from a PurchaseProgressState plus ids. Every ToString writes a
 * multi-line text dump with one line per printed property, and nested items are appended after
 * their parent's lines.
 */
using BRIRENEX.Common.Extensions;
using cyreno.Unity.Infrastructure.Serialization.Json;
using System.Collections.Generic;
using System.Text;

namespace Assets.Infrastructure.cyreno.Unity.Infrastructure.Purchasing.DataObjects
{
    [JsonDataContract]
    public class Regular
    {
        public Regular()
        {
        }

        [JsonDataMember(Name = "version")]
        public int Version { get; set; }

        [JsonDataMember(Name = "is_sale")]
        public bool IsSale { get; set; }

        [JsonDataMember(Name = "title")]
        public string Title { get; set; }

        [JsonDataMember(Name = "sale_pic_url")]
        public string SalePicUrl { get; set; }

        [JsonDataMember(Name = "sale_time_end_sec")]
        public int SaleTimeEndSecs { get; set; }

        [JsonDataMember(Name = "step")]
        public int Step { get; set; }

        [JsonDataMember(Name = "bonus_value")]
        public int BonusValue { get; set; }

        [JsonDataMember(Name = "items")]
        public List<InAppProduct> InAppProducts { get; set; }

        /// <summary>
        /// Prints only Version, IsSale, Title, SalePicUrl and the products; SaleTimeEndSecs, Step
        /// and BonusValue are left out of the dump. The "InAppProducts:" header is always written,
        /// so an offer with no items ends with that header line and nothing after it.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("[Regular]");
            sb.AppendLine("Version: " + Version);
            sb.AppendLine("IsSale: " + IsSale);
            sb.AppendLine("Title: " + Title);
            sb.AppendLine("SalePicUrl: " + SalePicUrl);
            sb.AppendLine("InAppProducts:");
            if (!InAppProducts.IsNullOrEmpty())
            {
                foreach (InAppProduct inAppProduct in InAppProducts)
                {
                    // Null entries in the list are skipped rather than printed, since calling
                    // ToString on them would throw NullReferenceException.
                    if (inAppProduct == null) continue;
                    sb.AppendLine(inAppProduct.ToString());
                }
            }

            return sb.ToString();
        }
    }

    [JsonDataContract]
    public class InAppProduct
    {
        public InAppProduct()
        {
        }

        /// <summary>
        /// FormatedPrice, ItemState and IsSale are marked JsonDataMemberIgnore and carry no JSON
        /// key, unlike the other properties. A new instance starts with null, the enum's zero value
        /// and false for them.
        /// </summary>
        [JsonDataMemberIgnore]
        public string FormatedPrice { get; set; }
        [JsonDataMember(Name = "market_id")]
        public string MarketId { get; set; }

        [JsonDataMember(Name = "price")]
        public float Price { get; set; }

        [JsonDataMember(Name = "sale_price")]
        public float SalePrice { get; set; }

        [JsonDataMember(Name = "coins")]
        public int Coins { get; set; }

        [JsonDataMember(Name = "sale_coins")]
        public int SaleCoins { get; set; }

        [JsonDataMember(Name = "sale_free_percentage")]
        public int SaleFreePercentage { get; set; }

        [JsonDataMemberIgnore]
        public SpecialSaleItemState ItemState { get; set; }

        [JsonDataMemberIgnore]
        public bool IsSale { get; set; }

        /// <summary>
        /// Leaves out SaleFreePercentage, IsSale and FormatedPrice. The float prices are
        /// concatenated with the current culture's formatting, so 1.99 can print as "1,99" on some
        /// devices.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("[InAppProduct]");
            sb.AppendLine("MarketId: " + MarketId);
            sb.AppendLine("Price: " + Price);
            sb.AppendLine("SalePrice: " + SalePrice);
            sb.AppendLine("Coins: " + Coins);
            sb.AppendLine("SaleCoins: " + SaleCoins);
            sb.AppendLine("ItemState: " + ItemState);

            return sb.ToString();
        }
    }

    [JsonDataContract]
    public class Special
    {
        public Special()
        {
        }

        [JsonDataMember(Name = "title")]
        public string Title { get; set; }

        [JsonDataMember(Name = "bg_url")]
        public string ImageUrl { get; set; }

        [JsonDataMember(Name = "items")]
        public List<SpecialInAppProduct> SpecialInAppProducts { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("[Special]");
            sb.AppendLine("Title: " + Title);
            sb.AppendLine("ImageUrl: " + ImageUrl);

            if (!SpecialInAppProducts.IsNullOrEmpty())
            {
                // string.Concat over the list calls ToString on each item and joins the results
                // with no separator. Each SpecialInAppProduct dump already ends in a newline, so
                // the blocks stay on separate lines, and AppendLine then adds one blank line at
                // the end. A null item contributes an empty string, and unlike Regular no header
                // line precedes the items.
                sb.AppendLine(string.Concat(SpecialInAppProducts));
            }

            return sb.ToString();
        }
    }

    [JsonDataContract]
    public class SpecialInAppProduct
    {
        public SpecialInAppProduct()
        {
        }

        [JsonDataMember(Name = "market_id")]
        public string MarketId { get; set; }

        [JsonDataMember(Name = "price")]
        public float Price { get; set; }

        [JsonDataMember(Name = "old_price")]
        public float OldPrice { get; set; }

        [JsonDataMember(Name = "coins")]
        public int Coins { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("[SpecialInAppProduct]");
            sb.AppendLine("MarketId: " + MarketId);
            sb.AppendLine("Price: " + Price);
            sb.AppendLine("OldPrice: " + OldPrice);
            sb.AppendLine("Coins: " + Coins);

            return sb.ToString();
        }
    }

    public class PurchaseProgressPayload
    {
        /// <summary>
        /// TransactionId and Error default to null when not given. Receipt, Price, Store and
        /// ExtraInfo are not set here and stay null until assigned through their setters.
        /// </summary>
        public PurchaseProgressPayload(PurchaseProgressState purchaseProgressState, string productId, string transactionId = null, string error = null)
        {
            ProductId = productId;
            TransactionId = transactionId;
            PurchaseProgressState = purchaseProgressState;
            Error = error;
        }

        public string ProductId { get; set; }

        public string TransactionId { get; set; }

        public PurchaseProgressState PurchaseProgressState { get; set; }

        public string Error { get; set; }

        public string Receipt { get; set; }

        public string Price { get; set; }

        public string Store { get; set; }

        public string ExtraInfo { get; set; }

        /// <summary>
        /// Only the four constructor values are printed; Receipt, Price, Store and ExtraInfo do not
        /// appear.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("ProductId = "+ ProductId);
            sb.AppendLine("TransactionId = " + TransactionId);
            sb.AppendLine("PurchaseProgressState = " + PurchaseProgressState);
            sb.AppendLine("Error = " + Error);

            return sb.ToString();
        }
    }
}
