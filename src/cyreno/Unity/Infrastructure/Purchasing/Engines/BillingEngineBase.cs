/*
 * Shared base for the platform engines, holding the observer and the GameObject that carries each
 * engine's message-receiving component.
 */
using UnityEngine;

namespace cyreno.Unity.Infrastructure.Purchasing.Engines
{
    internal abstract class BillingEngineBase
    {
        /// <summary>
        /// Each call makes a new object and replaces the stored reference.
        /// </summary>
        protected void ProvideBillingBehaviour<T>(string objectName) where T : Component
        {
            BillingEngineBehaviourHolder = new GameObject(objectName);
            BillingEngineBehaviourHolder.name = objectName;
            BillingEngineBehaviourHolder.AddComponent<T>();
            BillingEngineBehaviourHolder.SetActive(true);
        }

        protected GameObject BillingEngineBehaviourHolder { get; private set; }

        protected BillingObserverBase Observer { get; set; }
    }
}
