using System.Collections.Generic;
using RSG;

namespace cyreno.Unity.Infrastructure.Purchasing
{
    /// <summary>
    /// The store's requests as promises, settled by the store's answers.
    /// </summary>
    public interface IPromisedBillingInterface
    {
        bool IsSuccessfullyInitialized { get; }

        IPromise<PurchaseProductResult> PurchaseProduct(string productId);

        IPromise<ConsumeProductResult> ConsumeProduct(string productId, string receipt);

        IPromise<UpdateProductListResult> UpdateProductList(List<string> productIds);
    }
}
