/*
 * JSON shapes for a store packages reply. UserStorePackagesResponse holds the
 * PurchasePackageXpinator entries under "Packages" together with a ResultCode and ResultSubCode.
 * Paymentdatalist is a plain class with no JSON attributes, and its coin fields are int where the
 * package entry uses double.
 */
using BRIRENEX.Common.Serialization.Json;
using cyreno.Unity.Infrastructure.Serialization.Json;



public class PurchasePackageXpinator
{
	public PurchasePackageXpinator()
	{
	}

    /// <summary>
    /// The attributes are written with the full BRIRENEX namespace because the cyreno JSON
    /// namespace, also imported here, has a JsonDataMember of the same name, so the short name
    /// would be ambiguous.
    /// </summary>
    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "PaymentCode")]
    public string PaymentCode { get; set; }

    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "CoinsValue")]
    public double CoinsValue { get; set; }

    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "FreeCoins")]
    public double FreeCoins { get; set; }

    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "FinalPrice")]
    public float FinalPrice { get; set; }

    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ISOCurrencyCode")]
    public string ISOCurrencyCode { get; set; }

    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "TotalCoins")]
    public double TotalCoins { get; set; }

    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "PackageTitle")]
    public string PackageTitle { get; set; }
}
[BRIRENEX.Common.Serialization.Json.JsonDataContract]
public class UserStorePackagesResponse
{
    public UserStorePackagesResponse()
    {
    }

    /// <summary>
    /// The JSON key comes from the attribute's Name, "Packages", not from the lowercase property
    /// name.
    /// </summary>
    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Packages")]
    public PurchasePackageXpinator[] packages { get; set; }
    
    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ResultCode")]
    public int ResultCode { get; set; }
    
    [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ResultSubCode")]
    public int ResultSubCode { get; set; }
}
public class Paymentdatalist
{  
    public Paymentdatalist()
    {
    } 

    public int Ordinal { get; set; }

    public string PaymentCode { get; set; }

    public int CoinsValue { get; set; }

    public int FreeCoins { get; set; }

    public float FinalPrice { get; set; }

    /// <summary>
    /// Typed object, so any value or null can be held here; readers must check the runtime type.
    /// </summary>
    public object PriceBeforeDiscount { get; set; }

    public string ISOCurrencyCode { get; set; }

    public object DiscountPercent { get; set; }

    public int FreePercent { get; set; }

    public int TotalCoins { get; set; }
}
