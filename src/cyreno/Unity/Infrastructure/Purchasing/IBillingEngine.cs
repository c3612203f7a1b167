namespace cyreno.Unity.Infrastructure.Purchasing
{
    /// <summary>
    /// A store's billing engine. Initialize hands it the observer that receives every answer of
    /// the store.
    /// </summary>
    public interface IBillingEngine : IBillingInteractionInterface
    {
        void Initialize(BillingObserverBase observer);
    }
}
