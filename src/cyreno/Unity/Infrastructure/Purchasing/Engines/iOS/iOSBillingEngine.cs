/*
 * iOS billing engine that calls StoreKit-named native functions linked into the app and receives
 * their answers on an iOSBillingBehaviour. Initialize stores the observer, creates the holder
 * object, hands the component the observer, and then initializes the native side synchronously.
 * Unlike the Android engine, readiness is therefore settled before Initialize returns. Each public
 * request checks that flag and answers OnBillingEngineIsNotInitialized when it is false. Otherwise
 * it calls native code, whose results come back later through the behaviour's handlers rather than
 * as return values.
 */
using cyreno.Unity.Infrastructure.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace cyreno.Unity.Infrastructure.Purchasing.Engines.iOS
{
    internal class iOSBillingEngine : BillingEngineBase, IBillingEngine, IBillingInteractionInterface
    { 
        private bool _initialized = false;
        private bool _wasUpdateProductListCalled = false;

        #region iOS Interface
        /// <summary>
        /// "__Internal" binds these functions to code statically linked into the iOS app rather
        /// than to a separate library.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _storeKitInitialize();

        [DllImport("__Internal")]
        private static extern bool _storeKitPaymentsAvailable();

        [DllImport("__Internal")]
        private static extern void _storeKitRequestProductData(string productIdentifiers);

        [DllImport("__Internal")]
        private static extern void _storeKitPurchaseProduct(string productId);

        [DllImport("__Internal")]
        private static extern void _storeKitRestoreTransactions();

        [DllImport("__Internal")]
        private static extern void _storeKitFinishTransaction(string productId);
        #endregion

        private readonly string MonoBehaviourName = "IOSBillingBehaviour";

        private void InternalInitialize(BillingObserverBase observer)
        {
            ProvideBillingBehaviour<iOSBillingBehaviour>(MonoBehaviourName);

            //needs to be initialized after we creat the holding object
            //because the iOSBillingBehaviour can be specific during the inicialization of the holding object.
            var behaviour = BillingEngineBehaviourHolder.GetComponent<iOSBillingBehaviour>();
            behaviour.SetBillingObserver(observer);
            InitializeNativeSide();
        }

        private void InitializeNativeSide()
        {
            try
            {
                _storeKitInitialize();
                // Availability is queried only after the native side has been initialized, and its
                // answer alone picks OnBillingCreated or OnBillingNotSupported.
                var paymentsSupported = _storeKitPaymentsAvailable();
                
                if (paymentsSupported)
                {
                    Observer.OnBillingCreated();
                    _initialized = true;
                }
                else
                {
                    Observer.OnBillingNotSupported();
                    _initialized = false;
                }
            }
            catch (Exception)
            {
                Observer.OnBillingNotSupported();
                _initialized = false;
            }
        }

        /// <summary>
        /// Joins the ids with commas and no escaping: ["a", "b"] becomes "a,b", and an empty list
        /// becomes an empty string. A null sequence makes ToArray throw.
        /// </summary>
        private string GetSplitedAppProductsList(IEnumerable<string> products)
        {
            var result = products.ToArray();
            return string.Join(",", result);
        }

        /// <summary>
        /// Once true, the answer is cached. While false, it re-reads the flag from the component,
        /// which requires the holder object to exist.
        /// </summary>
        private bool CheckIfProductListWasUpdated()
        {
            if(_wasUpdateProductListCalled) return true;

            //in case, that the engine is fired for the second time,
            //we need to get behaviour again from the scene
            var behaviour = BillingEngineBehaviourHolder.GetComponent<iOSBillingBehaviour>();
            _wasUpdateProductListCalled = behaviour.WasUpdateProductListCalled;
            return _wasUpdateProductListCalled;
        }

        public void Initialize(BillingObserverBase observer)
        {
            Observer = observer;
            InternalInitialize(Observer);
        }

        public void UpdateProductList(IList<string> products)
        {
            if (! _initialized)
            {
                Observer.OnBillingEngineIsNotInitialized();
                return;
            }

            var productsString = GetSplitedAppProductsList(products);
            // The answer arrives asynchronously through the behaviour's onProductListReceived or
            // onFailedToRetrieveProductList, not from this call.
            _storeKitRequestProductData(productsString);
        }

        public void PurchaseProduct(string productId)
        {
            if (! _initialized)
            {
                Observer.OnBillingEngineIsNotInitialized();
                return;
            }

            _storeKitPurchaseProduct(productId);
        }

        public void ConsumeProduct(string productId, string purchaseBillingResponse)
        {
            if (!_initialized)
            {
                Observer.OnBillingEngineIsNotInitialized();
                return;
            }

            // The transaction is finished by product id alone; purchaseBillingResponse is not
            // used.
            _storeKitFinishTransaction(productId);
        }

        public IEnumerable<string> GetAllPackageNames()
        {
            return new List<string>();
        }
    }
}
