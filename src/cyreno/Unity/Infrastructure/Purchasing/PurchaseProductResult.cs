namespace cyreno.Unity.Infrastructure.Purchasing
{
    /// <summary>
    /// The store's answer to a purchase: bought (with its receipt), already owned, or canceled.
    /// </summary>
    public class PurchaseProductResult
    {
        public string ProductId { get; set; }

        public string Receipt { get; set; }

        public bool IsAlreadyOwned { get; set; }

        public bool IsCanceled { get; set; }

        public override string ToString()
        {
            return string.Format("ProductId: {0}, IsAlreadyOwned: {1}, IsCanceled: {2}", ProductId, IsAlreadyOwned, IsCanceled);
        }
    }
}
