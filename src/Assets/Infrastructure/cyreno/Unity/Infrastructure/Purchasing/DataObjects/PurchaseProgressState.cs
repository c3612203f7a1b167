/*
 * Stages and results of a purchase, from starting it through authorization, completion,
 * verification and consumption, with a failure case at each step; InitiatePurchase is the default.
 */
namespace Assets.Infrastructure.cyreno.Unity.Infrastructure.Purchasing.DataObjects
{
    public enum PurchaseProgressState
    {
        InitiatePurchase,
        PurchaseAuth,
        PurchaseStart,
        PurchaseComplete,
        PurchaseCanceled,
        PurchaseError,
        VerificationSuccess,
        VerificationError,
        VerificationFailed,
        VerificationCollectSuccess,
        PurchaseConsumeSuccess,
        PurchaseConsumeError,
        PurchaseUnconsumedPackage
    }
}
