/*
 * Turns the billing engine's callbacks into promises. Each request method stores a fresh promise
 * in its field and then asks the engine. The matching answer takes that promise out of the field
 * and resolves or rejects it. Create builds the instance, starts the engine with the instance as
 * observer, and returns the creation promise. Each field holds at most one pending promise of its
 * kind, and Take clears it as it is settled, so a repeated or late answer finds nothing to settle.
 */
#region

using System;
using System.Collections.Generic;
using cyreno.Unity.Infrastructure.Purchasing.Engines.Android;
using cyreno.Unity.Infrastructure.Purchasing.Exceptions;
using RSG;

#endregion

namespace cyreno.Unity.Infrastructure.Purchasing
{
    /// <summary>
    /// Observes the store's billing engine and settles one promise per request with its answer.
    /// The game is built for Android (LoginManager's UserPlatform), so the engine is
    /// AndroidBillingEngine. A purchase the store reports while none is awaited goes to the
    /// onPurchase action given to Create.
    /// </summary>
    public class PromisedBilling : BillingObserverBase, IPromisedBillingInterface
    {
        private readonly IBillingEngine _engine;
        private readonly Action<PurchaseProductResult> _onPurchase;
        /// <summary>
        /// This is made at construction rather than in Create, so the promise exists before the
        /// engine can answer; it becomes null once settled.
        /// </summary>
        private Promise<IPromisedBillingInterface> _created = new Promise<IPromisedBillingInterface>();
        /// <summary>
        /// _purchase, _consume and _productList each hold the one pending request of their kind, or
        /// null when none is waiting or it was already settled.
        /// </summary>
        private Promise<PurchaseProductResult> _purchase;
        private Promise<ConsumeProductResult> _consume;
        private Promise<UpdateProductListResult> _productList;

        private PromisedBilling(IBillingEngine engine, Action<PurchaseProductResult> onPurchase)
        {
            _engine = engine;
            _onPurchase = onPurchase;
        }

        /// <summary>
        /// This is set true only by OnBillingCreated and never reset, so it stays false if creation
        /// was rejected.
        /// </summary>
        public bool IsSuccessfullyInitialized { get; private set; }

        /// <summary>
        /// Resolves once the store reports billing created; rejects when it reports billing not
        /// supported or an invalid key.
        /// </summary>
        public static IPromise<IPromisedBillingInterface> Create(Action<PurchaseProductResult> onPurchase)
        {
            var billing = new PromisedBilling(new AndroidBillingEngine(), onPurchase);
            // The promise is kept in a local before Initialize, because an answer given during
            // Initialize clears _created through Take, and reading the field afterwards would then
            // return null.
            IPromise<IPromisedBillingInterface> created = billing._created;
            try
            {
                // A throw from Initialize rejects the returned promise rather than reaching the
                // caller.
                billing._engine.Initialize(billing);
            }
            catch (Exception ex)
            {
                billing.RejectCreated(ex);
            }
            return created;
        }

        public IPromise<PurchaseProductResult> PurchaseProduct(string productId)
        {
            // The promise is stored before the engine is asked, so an answer given during the call
            // finds it. A second call before the first is answered replaces the stored promise,
            // and the answer then settles only the newer one.
            var promise = _purchase = new Promise<PurchaseProductResult>();
            _engine.PurchaseProduct(productId);
            return promise;
        }

        public IPromise<ConsumeProductResult> ConsumeProduct(string productId, string receipt)
        {
            var promise = _consume = new Promise<ConsumeProductResult>();
            _engine.ConsumeProduct(productId, receipt);
            return promise;
        }

        public IPromise<UpdateProductListResult> UpdateProductList(List<string> productIds)
        {
            var promise = _productList = new Promise<UpdateProductListResult>();
            _engine.UpdateProductList(productIds);
            return promise;
        }

        #region Store answers

        public override void OnBillingCreated()
        {
            // The flag is set before resolving, so handlers of the promise already read true.
            IsSuccessfullyInitialized = true;
            var created = Take(ref _created);
            // created is null when creation was already settled, for example by an earlier
            // not-supported answer; this answer then changes nothing more.
            if (created != null) created.Resolve(this);
        }

        public override void OnBillingNotSupported()
        {
            RejectCreated(new Exception("Billing is not supported"));
        }

        public override void OnPublicKeyInvalid(string publicKey)
        {
            RejectCreated(new Exception("Invalid billing public key: " + publicKey));
        }

        public override void OnBillingEngineIsNotInitialized()
        {
            // Every pending request is rejected, each with an empty result, since this answer
            // names no product.
            var purchase = Take(ref _purchase);
            if (purchase != null) purchase.Reject(new ProductPurchaseFailedException("Billing is not initialized", new PurchaseProductResult()));
            var consume = Take(ref _consume);
            if (consume != null) consume.Reject(new ConsumeProductFailedException("Billing is not initialized", new ConsumeProductResult()));
            var productList = Take(ref _productList);
            if (productList != null) productList.Reject(new UpdateProductListFailedException("Billing is not initialized", new UpdateProductListResult()));
        }

        public override void OnProductListReceived(List<string> products)
        {
            var productList = Take(ref _productList);
            // The promise resolves with the list the engine reported; with no request waiting, the
            // list is dropped.
            if (productList != null) productList.Resolve(new UpdateProductListResult { Products = products });
        }

        public override void OnProductListReceivingFailed()
        {
            var productList = Take(ref _productList);
            if (productList != null) productList.Reject(new UpdateProductListFailedException("Product list not received", new UpdateProductListResult()));
        }

        public override void OnPurchaseSucceded(string productId, string receipt)
        {
            OnPurchaseAnswer(new PurchaseProductResult { ProductId = productId, Receipt = receipt });
        }

        public override void OnProductAlreadyOwned(string productId, string receipt)
        {
            OnPurchaseAnswer(new PurchaseProductResult { ProductId = productId, Receipt = receipt, IsAlreadyOwned = true });
        }

        public override void OnPurchaseCanceled(string productId)
        {
            OnPurchaseAnswer(new PurchaseProductResult { ProductId = productId, IsCanceled = true });
        }

        public override void OnPurchaseFailed(string productId)
        {
            var purchase = Take(ref _purchase);
            // A failure rejects the promise; unlike the other purchase answers, a failure with no
            // request waiting is not passed to onPurchase.
            if (purchase != null) purchase.Reject(new ProductPurchaseFailedException("Purchase failed", new PurchaseProductResult { ProductId = productId }));
        }

        public override void OnPurchaseRefunded(string productId)
        {
            // Refunds and restore results are only logged and settle no promise.
            Core.Logger.Log("Purchase refunded: " + productId);
        }

        public override void OnPurchaseConsumed(string productId)
        {
            var consume = Take(ref _consume);
            if (consume != null) consume.Resolve(new ConsumeProductResult { ProductId = productId });
        }

        public override void OnPurchaseConsumeFailed(string productId)
        {
            var consume = Take(ref _consume);
            if (consume != null) consume.Reject(new ConsumeProductFailedException("Consume failed", new ConsumeProductResult { ProductId = productId }));
        }

        public override void OnTransactionRestoredSuccess()
        {
            Core.Logger.Log("Transactions restored");
        }

        public override void OnTransactionRestoreFailed()
        {
            Core.Logger.Log("Transactions not restored");
        }

        #endregion

        /// <summary>
        /// Success, already-owned and cancel answers all resolve the promise, so a caller must read
        /// IsCanceled and IsAlreadyOwned on the result. With no promise waiting, the result goes to
        /// onPurchase, or is dropped if that action is null.
        /// </summary>
        private void OnPurchaseAnswer(PurchaseProductResult result)
        {
            var purchase = Take(ref _purchase);
            if (purchase != null)
            {
                purchase.Resolve(result);
            }
            else if (_onPurchase != null)
            {
                _onPurchase(result);
            }
        }

        private void RejectCreated(Exception ex)
        {
            var created = Take(ref _created);
            if (created != null) created.Reject(ex);
        }

        /// <summary>
        /// Returns the field's value and sets the field to null in one step, so each stored promise
        /// is handed out once and later answers of the same kind get null.
        /// </summary>
        private static T Take<T>(ref T field) where T : class
        {
            T value = field;
            field = null;
            return value;
        }
    }
}
