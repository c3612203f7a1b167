using System.Collections.Generic;

namespace cyreno.Unity.Infrastructure.Purchasing
{
    /// <summary>
    /// Requests to the store. The answers come back through the engine's BillingObserverBase.
    /// </summary>
    public interface IBillingInteractionInterface
    {
        void UpdateProductList(IList<string> productIds);

        void PurchaseProduct(string productId);

        void ConsumeProduct(string productId, string billingResponse);
    }
}
