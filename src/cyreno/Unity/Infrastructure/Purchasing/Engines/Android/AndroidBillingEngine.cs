/*
 * Android billing engine that drives a native billing object through JNI and receives its answers
 * on an AndroidBillingBehaviour. Initialize must run first. It stores the observer, creates the
 * holder object, gives the component the observer, and only then fetches the native instance and
 * calls initialise, so the asynchronous success message cannot arrive before anyone listens. Until
 * the component reports readiness, every request answers OnBillingEngineIsNotInitialized instead
 * of calling native code. Product list requests never reach native code and answer at once with an
 * empty list.
 */
using cyreno.Unity.Infrastructure.Core;
using System.Collections.Generic; 
using UnityEngine;

namespace cyreno.Unity.Infrastructure.Purchasing.Engines.Android
{
    internal class AndroidBillingEngine : BillingEngineBase, IBillingEngine, IBillingInteractionInterface
    {
        private AndroidJavaObject _rawJavaInterface;
        private bool _wasUpdateProductListCalled;
        private bool _initialized;

        private readonly string MonoBehaviourName = "AndroidBillingBehaviour";

        public void Initialize(BillingObserverBase mediator)
        {
            Observer = mediator;
            InternalInitialize(Observer);
        }

        public void UpdateProductList(IList<string> productIds)
        {
            if (!CheckIfBillingWasInitialized())
            {
                Observer.OnBillingEngineIsNotInitialized();
                return;
            }

            _wasUpdateProductListCalled = true;
            Observer.OnProductListReceived(new List<string>());
        }

        public void PurchaseProduct(string productId)
        {
            if (!CheckIfBillingWasInitialized())
            {
                Observer.OnBillingEngineIsNotInitialized();
                return;
            }

            CallNative("purchaseProduct", productId);
        }

        public void ConsumeProduct(string productId, string jsonBillingResponse)
        {
            if (!CheckIfBillingWasInitialized())
            {
                Observer.OnBillingEngineIsNotInitialized();
                return;
            }

            // Empty strings are sent when no response is given, so the native consume call always
            // receives three string arguments.
            string json = string.Empty;
            string receipt = string.Empty;
            if (!string.IsNullOrEmpty(jsonBillingResponse))
            {
                json = BillingResponseHelper.AndroidExtractJson(jsonBillingResponse);
                receipt = BillingResponseHelper.AndroidExtractReceipt(jsonBillingResponse);
            }

            CallNative("consumeProduct", productId, json, receipt);
        }

        public IEnumerable<string> GetAllPackageNames()
        {
            return new List<string>();
        }

        private bool CheckIfBillingWasInitialized()
        {
            // A true result is cached, so the component is consulted only until initialisation has
            // been seen once; before that, each request re-reads it.
            if(_initialized) return true;
            // Needs Initialize to have run; otherwise the holder is null and this line throws.
            var behaviour = BillingEngineBehaviourHolder.GetComponent<AndroidBillingBehaviour>();
            _initialized = behaviour.IsInitialized;
            return _initialized;
        }

        private void InternalInitialize(BillingObserverBase observer)
        {
            ProvideBillingBehaviour<AndroidBillingBehaviour>(MonoBehaviourName);

            var behaviour = BillingEngineBehaviourHolder.GetComponent<AndroidBillingBehaviour>();
            behaviour.SetBillingObserver(observer);

            InitializeRawJavaInterface();
        }

        private void CallNative(string methodName, params string[] parameterS)
        {
            // The cast passes the strings as the Java call's argument list itself, one argument
            // per string. With no strings, as for initialise, the call has no arguments.
            _rawJavaInterface.Call(methodName, (object[])parameterS);
        }

        private void InitializeRawJavaInterface()
        {
            // The using block releases only the class reference; the object returned by the static
            // instance call is kept in the field for later calls.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.outlinegames.unibill.UniBill"))
            {
                _rawJavaInterface = jc.CallStatic<AndroidJavaObject>("instance");
            }
            CallNative("initialise");
            cyreno.Unity.Infrastructure.Core.Logger.Log("AndroidBillingRawInterface initialized");
        }
    }
}
