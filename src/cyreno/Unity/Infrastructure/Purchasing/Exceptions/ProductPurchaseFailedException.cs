/*
 * Rejects a purchase promise; PurchaseResult keeps the failed product id, or is left empty when
 * billing was not initialized.
 */
using System;

namespace cyreno.Unity.Infrastructure.Purchasing.Exceptions
{
    public class ProductPurchaseFailedException : Exception
    {
        public ProductPurchaseFailedException(string message, PurchaseProductResult purchaseResult) : base(message)
        {
            PurchaseResult = purchaseResult;
        }

        public PurchaseProductResult PurchaseResult { get; private set; }
    }
}
