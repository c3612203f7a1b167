// Stand-in for the Prime31 in-app purchase plugin (the app store): it lists the products asked for, and a purchase ends
// unpaid (the failure callback) unless a test has called SucceedNextPurchase, which lets the next purchase through.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId;
    }

    public class GooglePurchase
    {
        public string purchaseToken;
        public string originalJson;
    }

    public static class IAP
    {
        private static string _publicKey;
        private static bool _succeedNextPurchase;

        public static void init(string androidPublicKey)
        {
            _publicKey = androidPublicKey;
        }

        /// <summary>
        /// Answers a product for each id asked for (the Android skus, or the iOS ids when there are none).
        /// </summary>
        public static void requestProductData(string[] iosProductIds, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            var products = new List<IAPProduct>();
            foreach (var id in androidSkus ?? iosProductIds ?? new string[0])
            {
                products.Add(new IAPProduct { productId = id });
            }
            completionHandler(products);
        }

        /// <summary>
        /// Ends unpaid with an error, unless a test let this purchase through; then it hands over a purchase of the product.
        /// </summary>
        public static void purchaseConsumableProductAndroid(string productId, Action<GooglePurchase, bool, string> completionHandler)
        {
            if (_publicKey == null)
            {
                completionHandler(null, false, "billing is not initialized");
                return;
            }
            if (!_succeedNextPurchase)
            {
                completionHandler(null, false, "payment declined: the store stand-in takes no payments");
                return;
            }

            _succeedNextPurchase = false;
            var token = Guid.NewGuid().ToString("N");
            completionHandler(new GooglePurchase
            {
                purchaseToken = token,
                originalJson = string.Format("{{\"productId\":\"{0}\",\"purchaseToken\":\"{1}\"}}", productId, token)
            }, true, null);
        }

        /// <summary>
        /// For tests only: the next purchase succeeds.
        /// </summary>
        public static void SucceedNextPurchase()
        {
            _succeedNextPurchase = true;
        }
    }
}
