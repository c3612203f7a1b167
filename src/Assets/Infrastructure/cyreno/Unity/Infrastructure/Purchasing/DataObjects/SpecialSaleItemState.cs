namespace Assets.Infrastructure.cyreno.Unity.Infrastructure.Purchasing.DataObjects
{
    /// <summary>
    /// None is value 0, so an uninitialised state reads as having no sale.
    /// </summary>
    public enum SpecialSaleItemState
    {
        None,       // no sale
        Bought,     // sale was bought
        Active,     // there's sale in progress
        Next,       // there will be a sale in the future
        Hidden      // sale data is there, but it shouldn't be visible
    }
}
