/*
 * A persistent Unity component that turns native billing messages, each carrying at most one
 * string, into calls on the BillingObserverBase set through SetBillingObserver. Every handler
 * returns without effect while no observer is set, so messages that arrive before the engine wires
 * one up are dropped. Purchase-success and already-owned messages carry a JSON billing response,
 * which BillingResponseHelper splits into a product id and a receipt; the other messages pass
 * their string straight through. onBillingInitSuccess also flips the flag that
 * AndroidBillingEngine polls through IsInitialized before it accepts product, purchase or consume
 * requests.
 */
using cyreno.Unity.Infrastructure.Core;
using System.Collections.Generic;
using UnityEngine;

namespace cyreno.Unity.Infrastructure.Purchasing.Engines.Android
{
    // This is the class that receives all
    // the broadcasted messages from the native library
    [AddComponentMenu("")]
    public class AndroidBillingBehaviour : MonoBehaviour
    {
        private BillingObserverBase _billingObserver;
        private bool _initialized;

        /// <summary>
        /// Turns true only after a successful native init reached this component while an observer
        /// was set, and it never goes back to false.
        /// </summary>
        public bool IsInitialized
        {
            get { return _initialized; }
        }

        public void Awake()
        {
            // Keeps the holder object alive across scene loads, so native messages still find it
            // after a scene change.
            DontDestroyOnLoad(this);
        }

        public void SetBillingObserver(BillingObserverBase observer)
        {
            _billingObserver = observer;
        }

        /// <summary>
        /// param is not read. The flag is set before the observer is told, so the engine already
        /// counts billing as ready if the observer reacts by calling it.
        /// </summary>
        public void onBillingInitSuccess(string param)
        {
            if(_billingObserver == null) return;

            _initialized = true;
            _billingObserver.OnBillingCreated();
        }

        /// <summary>
        /// The json argument is not read; the observer always receives a new empty list.
        /// </summary>
        public void onProductListReceived(string json)
        {
            if(_billingObserver == null) return;

            _billingObserver.OnProductListReceived(new List<string>());
        }

        public void onBillingNotSupported()
        {
            if (_billingObserver == null) return;

            _billingObserver.OnBillingNotSupported();
        }
         

        public void onPurchaseSucceeded(string jsonBillingResponse)
        {
            if(_billingObserver == null) return; 

            var productId = BillingResponseHelper.AndroidExtractProductId(jsonBillingResponse);
            var receipt = BillingResponseHelper.AndroidExtractReceipt(jsonBillingResponse);


            _billingObserver.OnPurchaseSucceded(productId, receipt);
        }

        public void onPurchaseCancelled(string productId)
        {
            if (_billingObserver == null) return;

            _billingObserver.OnPurchaseCanceled(productId);
        }

        public void onPurchaseRefunded(string productId)
        {
            if (_billingObserver == null) return;

            _billingObserver.OnPurchaseRefunded(productId);
        }

        public void onPurchaseFailed(string productId)
        {
            if (_billingObserver == null) return;

            _billingObserver.OnPurchaseFailed(productId);
        }

        public void onPurchaseItemAlreadyOwned(string billingResponse)
        {
            if(_billingObserver == null) return;

            // A null or empty response skips parsing and reports two empty strings for the product
            // id and the receipt.
            if (string.IsNullOrEmpty(billingResponse))
            {
                _billingObserver.OnProductAlreadyOwned(string.Empty, string.Empty);
                return;
            }

            string productId = BillingResponseHelper.AndroidExtractProductId(billingResponse);
            string receipt = BillingResponseHelper.AndroidExtractReceipt(billingResponse);

            _billingObserver.OnProductAlreadyOwned(productId, receipt);
        }

        public void onTransactionsRestored(string successString)
        {
            if (_billingObserver == null) return;

            // The helper reduces the message string to a boolean that picks the success or the
            // failure callback; no error detail is forwarded.
            var success = BillingResponseHelper.AndrpodExtractIsTransactionRestored(successString);
            if (success)
            {
                _billingObserver.OnTransactionRestoredSuccess();
            }
            else
            {
                _billingObserver.OnTransactionRestoreFailed();
            }
        }

        public void onInvalidPublicKey(string publicKey)
        {
            if (_billingObserver == null) return;

            _billingObserver.OnPublicKeyInvalid(publicKey);
        }

        public void onPurchaseConsumedSuccessful(string productId)
        {
            if (_billingObserver == null) return;

            _billingObserver.OnPurchaseConsumed(productId);
        }

        public void onPurchaseConsumedFailed(string productId)
        {
            if (_billingObserver == null) return;

            _billingObserver.OnPurchaseConsumeFailed(productId);
        }
        
    }

}
