/*
 * Declares every callback a billing engine can make, so a subclass must answer each one;
 * PromisedBilling is the subclass that turns them into promises. Creation, product list, purchase,
 * consume and restore each have success and failure callbacks. Purchase answers carry the product
 * id, and success and already-owned answers also carry the store's receipt.
 */
using System.Collections.Generic;

namespace cyreno.Unity.Infrastructure.Purchasing
{
    /// <summary>
    /// Receives the store's answers from a billing engine.
    /// </summary>
    public abstract class BillingObserverBase
    {
        public abstract void OnBillingCreated();

        public abstract void OnBillingNotSupported();

        public abstract void OnBillingEngineIsNotInitialized();

        public abstract void OnPublicKeyInvalid(string publicKey);

        public abstract void OnProductListReceived(List<string> products);

        public abstract void OnProductListReceivingFailed();

        public abstract void OnPurchaseSucceded(string productId, string receipt);

        public abstract void OnPurchaseCanceled(string productId);

        public abstract void OnPurchaseFailed(string productId);

        public abstract void OnPurchaseRefunded(string productId);

        public abstract void OnProductAlreadyOwned(string productId, string receipt);

        public abstract void OnPurchaseConsumed(string productId);

        public abstract void OnPurchaseConsumeFailed(string productId);

        public abstract void OnTransactionRestoredSuccess();

        public abstract void OnTransactionRestoreFailed();
    }
}
