/*
 * Message payload carrying an updated set of purchase packages, fixed at construction and
 * read-only afterwards.
 */
using Assets.Infrastructure.cyreno.Unity.Infrastructure.Purchasing.DataObjects;

namespace Assets.Scripts.MessengerPayloads
{
    public class BillingProductListUpdatedPayload
    {
        public BillingProductListUpdatedPayload(PurchasePackagesObj packages)
        {
            Packages = packages;
        }

        public PurchasePackagesObj Packages { get; private set; }
    }
}
