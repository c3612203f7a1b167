/*
 * Unity component that forwards StoreKit result messages from the native side to the
 * BillingObserverBase set through SetBillingObserver. It also records that a product list answer
 * has arrived, so iOSBillingEngine can read it through WasUpdateProductListCalled. Only the first
 * three message handlers check for a missing observer. The transaction, failure, cancel and
 * restore handlers call it directly and throw NullReferenceException if a message comes before
 * SetBillingObserver.
 */
using cyreno.Unity.Infrastructure.Core;
using System.Collections.Generic; 
using UnityEngine;

namespace cyreno.Unity.Infrastructure.Purchasing.Engines.iOS
{
    // This is the class that receives all
    // the broadcasted messages from the native library
    [AddComponentMenu("")]
    public class iOSBillingBehaviour : MonoBehaviour
    {
        private BillingObserverBase _billingObserver;
        private bool _wasUpdateProductListCalled;

        public bool WasUpdateProductListCalled
        {
            get { return _wasUpdateProductListCalled; }
        }

        public void Awake()
        {
            DontDestroyOnLoad(this);
        }

        public void SetBillingObserver(BillingObserverBase observer)
        {
            _billingObserver = observer;
        }

        public void onProductListReceived(string productList)
        {
            if(_billingObserver == null) return;

            // Set only when an observer is present, and never reset. The productList string itself
            // is not read, and the observer receives an empty list.
            _wasUpdateProductListCalled = true;

            _billingObserver.OnProductListReceived(new List<string>());
        }

        public void onFailedToRetrieveProductList(string nop)
        {
            if (_billingObserver == null) return;
            _billingObserver.OnProductListReceivingFailed();
        }

        public void onProductPurchaseSuccess(string nativeBillingResponse)
        {
            if (_billingObserver == null) return;

            var receipt = BillingResponseHelper.iOSExtractReceipt(nativeBillingResponse);
            var productId = BillingResponseHelper.iOSExtractProductId(nativeBillingResponse);
            _billingObserver.OnPurchaseSucceded(productId, receipt);
        }

        public void onTransactionFinished(string productId)
        {
            _billingObserver.OnPurchaseConsumed(productId);
        }

        /// <summary>
        /// The raw message string is forwarded unparsed, unlike the success handler, which splits
        /// it with BillingResponseHelper.
        /// </summary>
        public void onProductPurchaseFailed(string billingResponse)
        {
            _billingObserver.OnPurchaseFailed(billingResponse);
        }

        public void onProductPurchaseCancelled(string productId)
        {
            _billingObserver.OnPurchaseCanceled(productId);
        }

        public void onTransactionsRestoredSuccess(string empty)
        {
            _billingObserver.OnTransactionRestoredSuccess();
        }

        /// <summary>
        /// The error text is dropped; the observer learns only that restoring failed.
        /// </summary>
        public void onTransactionsRestoredFail(string error)
        {
            _billingObserver.OnTransactionRestoreFailed();
        }
    }
}
