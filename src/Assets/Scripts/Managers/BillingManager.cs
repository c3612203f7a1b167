/*
 * Runs in-app purchasing for coin packages on top of a promise-based billing interface. Initialize
 * creates that interface once, and GetPackages downloads the package JSON and registers every
 * market id with the store. PurchasePackage starts a purchase whose result, like any result the
 * interface delivers through the callback given at creation, flows into OnPurchaseProduct. A
 * completed purchase credits coins, records analytics and statistics, saves the user, syncs a
 * Purchase proto to the server, shows a confirmation and finally consumes the product. The parsed
 * package JSON and the special packages passed to Initialize are shared state read by
 * GetPackageById and PackagesResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dialogs.Base.Scripts;
using Assets.Dialogs.PurchaseConfirmationDialog.Scripts;
using Assets.Infrastructure.cyreno.Unity.Infrastructure.Purchasing.DataObjects;
using Assets.Scripts.Common.Analytics;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.MessengerPayloads;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using ProtocolBuffers.Data;
using RSG;
using cyreno.Unity.Infrastructure.Purchasing;
using cyreno.Unity.Infrastructure.Purchasing.Exceptions;
using cyreno.Unity.Infrastructure.Serialization.Json;
using UnityEngine;
using Assets.Scripts.Analytics;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Reached as a single shared instance through GenericSingleton, so the fields below are shared
    /// by every caller.
    /// </summary>
    public class BillingManager : GenericSingleton<BillingManager>
    {
        #region Members

        /// <summary>
        /// Parsed package JSON; null until PackagesResponse parses it, and while it is null
        /// GetPackageById returns null for every id.
        /// </summary>
        private PurchasePackagesObj _packages;
        /// <summary>
        /// Assigned only when PromisedBilling.Create resolves; Initialize builds a new one while
        /// this is null or reports that initialization did not succeed.
        /// </summary>
        private IPromisedBillingInterface _billingInterface;
        /// <summary>
        /// Extra packages supplied by Initialize; in GetPackageById they win over regular packages
        /// with the same MarketId, and PackagesResponse adds their ids to the store product list.
        /// </summary>
        private List<InAppProduct> _specialPackages;
        private string _currency;

        #endregion // Members

        #region Properties

        /// <summary>
        /// Set by GetPackages and cleared when the store answers the product list update, whether
        /// it succeeds or fails; while it is true, further GetPackages calls return at once.
        /// </summary>
        public bool IsProductListUpdating { get; private set; }

        public string Currency
        {
            get
            {
                // Lazily falls back to "USD" when no currency has been set; the value goes out
                // with the revenue event and the purchase analytics event.
                if (_currency == null)
                    _currency = "USD";

                return _currency;
            }
        }

        #endregion // Properties

        /// <summary>
        /// Initializes the store
        /// </summary>
        /// <param name="onInitializeAction">Action to perform when the store is initialized and ready to make purchases</param>
        public void Initialize(Action onInitializeAction, List<InAppProduct> specialPackages)
        {
            // Stored before the initialization check, so a repeated call replaces the special
            // packages even when the store is already ready.
            _specialPackages = specialPackages;

            // A new interface is created when none exists or the previous one did not initialize,
            // so calling Initialize again retries.
            if (_billingInterface == null || !_billingInterface.IsSuccessfullyInitialized)
            {
                // OnPurchaseProduct is handed to the billing layer at creation, so results it
                // reports through this callback take the same path as results from
                // PurchaseProduct.
                PromisedBilling.Create(OnPurchaseProduct)
                    .Then(billingManager =>
                          {
                              _billingInterface = billingManager;
                              // Runs only after the interface is stored; if creation fails, the
                              // exception is logged and onInitializeAction is never called.
                              onInitializeAction();
                          })
                    .Catch(ex => LogMessage.LogCaughtException(ex.Message, ex.StackTrace));
            }
            else
            {
                onInitializeAction();
            }
        }

        /// <summary>
        /// Purchases a product
        /// </summary>
        /// <param name="productId">ID of product to purchase</param>
        public void PurchasePackage(string productId)
        {
            // Nothing happens until the interface has initialized; a success goes to
            // OnPurchaseProduct, and a failure goes to OnPurchaseProductFailed, which logs it,
            // closes the waiting overlay and shows an error.
            if (_billingInterface.IsSuccessfullyInitialized)
            {
                _billingInterface.PurchaseProduct(productId)
                .Then(r =>
                {
                    OnPurchaseProduct(r);
                })
                .Catch(OnPurchaseProductFailed);
            }
        }

        /// <summary>
        /// Gets all the prices for the packages from the market
        /// </summary>
        public void GetPackages()
        {
            // Prevents overlapping downloads; OnProductListUpdated or OnProductListUpdatedFailed
            // clears the flag again.
            if (IsProductListUpdating)
                return;

            IsProductListUpdating = true;

            // The package list comes from a URL built by UrlContainer, and PackagesResponse
            // receives the downloaded text.
            WWW www = new WWW(UrlContainer.GetPackagesJsonUrl());
            www.AsPromise(20f)
                .Then(PackagesResponse);
        }

        /// <summary>
        /// Get package data by ID, User for actual packages
        /// </summary>
        /// <param name="packageId">ID of package</param>
        /// <returns>Package</returns>
        public InAppProduct GetPackageById(string packageId)
        {
            // No lookup at all happens before the package JSON has loaded, not even for special
            // packages.
            if (_packages == null)
                return null;

            if (_specialPackages != null)
            {
                // Special packages are searched first, so when an id exists both there and in the
                // regular list, the special entry is returned.
                InAppProduct specialPackage = _specialPackages.FirstOrDefault(
                    special => special.MarketId.Equals(packageId));

                if (specialPackage != null)
                    return specialPackage;
            }

            // Only the regular list is searched here; entries in the JSON's Special section are
            // found only if they also appear in the special packages from Initialize.
            return _packages.Regular.InAppProducts.FirstOrDefault(
                package => package.MarketId.Equals(packageId));
        }

        /// <summary>
        /// Is called by native side to get product id from Andriod receipt
        /// </summary>
        /// <param name="product">native receipt</param>
        /// <param name="orderId">out: product id</param>
        /// <param name="purchaseToken">out: purchase token</param>
        public void GetProductIdForAndroid(string product, out string orderId, out string purchaseToken)
        {
            // Both outputs default to the literal "NULL" and keep it when the receipt lacks the
            // matching key.
            orderId = "NULL";
            purchaseToken = "NULL";
            List<string> sectors = new List<string>();
            // Escape backslashes are stripped, then the text is split on spaces and JSON
            // punctuation and empty pieces are dropped. For example
            // {"orderId":"A1","purchaseToken":"t"} yields the tokens orderId, A1, purchaseToken,
            // t.
            product = product.Replace("\\", string.Empty);
            char[] delimiterChars = { ' ', ',', ':', '"', '{', '}' };
            string[] productParts = product.Split(delimiterChars);
            foreach (var str in productParts)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    sectors.Add(str);
                }
            }
            // The token right after each key is taken as its value; if a key occurs twice, the
            // later value wins.
            for (int i = 0; i < sectors.Count; i++)
            {
                if (sectors[i] == "orderId")
                {
                    orderId = sectors[i + 1];
                }
                else if (sectors[i] == "purchaseToken")
                {
                    purchaseToken = sectors[i + 1];
                }
            }
        }

        /// <summary>
        /// Is called by native side to get the real product id and token from apple receipt
        /// </summary>
        /// <param name="product">native receipt</param>
        /// <param name="orderId">out: product id</param>
        /// <param name="purchaseToken">out: purchase token</param>
        public void GetProductIdForIos(string product, out string orderId, out string purchaseToken)
        {
            // The receipt is Base64 text. After decoding and removing spaces it is split on double
            // quotes, and an element at a fixed index is Base64-decoded again. An element at a
            // fixed index of that second text becomes orderId, and purchaseToken is the untouched
            // input.
            byte[] data = Convert.FromBase64String(product);
            string decodedString = System.Text.Encoding.UTF8.GetString(data);
            string textWithoutSpaces = decodedString.Replace(" ", string.Empty);
            string[] reciptParts = textWithoutSpaces.Split('"');
            string receiptInApple = reciptParts[7];
            byte[] receiptData = Convert.FromBase64String(receiptInApple);
            string decodedString1 = System.Text.Encoding.UTF8.GetString(receiptData);
            string textWithoutSpaces1 = decodedString1.Replace(" ", string.Empty);
            string[] issueSectors = textWithoutSpaces1.Split('"');
            orderId = issueSectors[19];
            purchaseToken = product;
        }

        /// <summary>
        /// Parses packages from Json
        /// </summary>
        /// <param name="www">www object</param>
        private void PackagesResponse(WWW www)
        {
            // A null parse result or a missing Regular section is logged, and nothing is
            // registered with the store.
            _packages = JsonMapper.Default.ToObject<PurchasePackagesObj>(www.text);

            if (_packages == null || _packages.Regular == null)
            {
                LogMessage.Log(
                    string.Format("PackagesResponse: Failed to parse Json\n{0}", www.text),
                    LogMessage.LogType.Error);
                return;
            }

            // Collects the regular ids, then the ids from the JSON's special section, then those
            // special packages from Initialize that are not listed yet. For example, regular
            // [a,b], JSON special [c] and Initialize special [b,d] give [a,b,c,d].
            List<string> productIdSet = _packages.Regular.InAppProducts.Select(p => p.MarketId).ToList();

            if (_packages.Special != null && _packages.Special.SpecialInAppProducts != null)
                productIdSet.AddRange(_packages.Special.SpecialInAppProducts.Select(p => p.MarketId));

            if (_specialPackages != null)
            {
                foreach (InAppProduct product in _specialPackages)
                {
                    if (!productIdSet.Contains(product.MarketId))
                        productIdSet.Add(product.MarketId);
                }
            }

            // Registers every id with the store; success publishes the parsed packages, and both
            // outcomes clear IsProductListUpdating.
            _billingInterface.UpdateProductList(productIdSet)
                .Then(r =>
                    OnProductListUpdated(r))
                .Catch(OnProductListUpdatedFailed);
        }

        /// <summary>
        /// Sends update to server about a new purchase
        /// </summary>
        /// <param name="package">Purchased package</param>
        /// <param name="receipt">Receipt data</param>
        private void SendUpdateToServer(InAppProduct package, string receipt)
        {
            // GetProductIdForAndroid overwrites both values, so the receipt assigned here is
            // replaced, with "NULL" where the receipt lacks the key.
            string orderId = string.Empty;
            string purchaseToken = receipt;
            // The purchase counts as a special offer when SpecialOffersManager has data for the
            // package.
            bool isSpecial = SpecialOffersManager.Instance.GetDataByPackageId(package.MarketId) != null;

            GetProductIdForAndroid(receipt, out orderId, out purchaseToken);

            UserMessage.Builder message = UserMessage.CreateBuilder();
            ProtocolBuffers.Data.Purchase.Builder purchaseProto = ProtocolBuffers.Data.Purchase.CreateBuilder();
            purchaseProto.SetStore(Helpers.Helpers.GetStoreForProto());
            purchaseProto.SetCurrencyType(1);
            purchaseProto.SetAmount(package.Coins);
            // The price is sent in hundredths, rounded; 4.99 becomes 499.
            purchaseProto.SetPrice((int)Math.Round(package.Price * 100));
            purchaseProto.SetTransactionId(orderId);
            purchaseProto.SetReceipt(purchaseToken);
            purchaseProto.SetUid(UserDataManager.Instance.UserProto.Uid);
            purchaseProto.SetPackageId(package.MarketId);
            purchaseProto.SetIsSpecialOffer(isSpecial);

            ProtocolBuffers.Data.Purchase purchase = purchaseProto.Build();

            message.SetPurchase(purchase);

            // The proto travels inside a UserMessage synced with reason PURCHASE.
            SyncManager.Instance.Sync(UserMessage.Types.Reason.PURCHASE, message);
        }

        /// <summary>
        /// Called if when products has failed to update
        /// </summary>
        /// <param name="x">Exception instance</param>
        private void OnProductListUpdatedFailed(Exception x)
        {
            UpdateProductListFailedException updateProductListFailedException = x as UpdateProductListFailedException;

            // Logs the store's failure and clears the updating flag so GetPackages can run again.
            LogMessage.Log(
                string.Format("OnProductListUpdatedFailed: {0}. Result: {1}", updateProductListFailedException.Message,
                              updateProductListFailedException.Result), LogMessage.LogType.Error);

            IsProductListUpdating = false;
        }

        /// <summary>
        /// Called when the product list has been updated
        /// </summary>
        /// <param name="r">Result arguments</param>
        private void OnProductListUpdated(UpdateProductListResult r)
        {
            // Listeners receive the whole parsed package set, regular and special, once the store
            // knows the product ids.
            Singleton<IMessenger, Messenger>.Default.Publish(new BillingProductListUpdatedPayload(_packages));
            IsProductListUpdating = false;
        }

        /// <summary>
        /// Called if a product has failed to consume
        /// </summary>
        /// <param name="x">Exception instance</param>
        private void OnProductConsumeFailed(Exception x)
        {
            ConsumeProductFailedException consumeProductFailedException = x as ConsumeProductFailedException;

            // Whether consuming fails or succeeds, the waiting overlay is closed; a failure is
            // only logged.
            LogMessage.Log(
                string.Format("OnProductConsumeFailed: {0}. Result: {1}", consumeProductFailedException.Message,
                              consumeProductFailedException.ConsumeResult), LogMessage.LogType.Error);

            Singleton<IMessenger, Messenger>.Default.Publish(new CloseGenericWaitingForPayload());
        }

        /// <summary>
        /// Called when a product has been successfully consumed
        /// </summary>
        /// <param name="r">Result arguments</param>
        private void OnProductConsumed(ConsumeProductResult r)
        {
            Singleton<IMessenger, Messenger>.Default.Publish(new CloseGenericWaitingForPayload());
        }

        /// <summary>
        /// Called if a purchase has failed
        /// </summary>
        /// <param name="x">Exception instance</param>
        private void OnPurchaseProductFailed(Exception x)
        {
            ProductPurchaseFailedException productPurchaseFailedException = x as ProductPurchaseFailedException;

            LogMessage.Log(string.Format("OnPurchaseProductFailed: {0}. Result: {1}",
                                         productPurchaseFailedException.Message,
                                         productPurchaseFailedException.PurchaseResult), LogMessage.LogType.Error);

            // Closes the waiting overlay and shows one generic error dialog, whatever reason was
            // logged.
            Singleton<IMessenger, Messenger>.Default.Publish(new CloseGenericWaitingForPayload());
            ErrorManager.DisplayError("Purchase Failed", new Exception("Purchase Failed"), "OK");
        }

        /// <summary>
        /// Called when a purchase is being made
        /// </summary>
        /// <param name="purchaseResult">Purchase results</param>
        private void OnPurchaseProduct(PurchaseProductResult purchaseResult)
        {
            if (purchaseResult.IsAlreadyOwned)
            {
                // Handle the case when user repurchases a non-consumable item.
                LogMessage.Log(
                    string.Format("Package with product ID {0} is already owned", purchaseResult.ProductId),
                    LogMessage.LogType.Error);

                // An owned product is consumed without granting coins, which clears the ownership
                // so the product can be bought again.
                _billingInterface.ConsumeProduct(purchaseResult.ProductId, purchaseResult.Receipt)
                .Then(r => OnProductConsumed(r))
                    .Catch(OnProductConsumeFailed);
            }
            else if (purchaseResult.IsCanceled)
            {
                // A cancel grants nothing and only closes the waiting overlay.
                LogMessage.Log("Purchase was canceled", LogMessage.LogType.Info);
                Singleton<IMessenger, Messenger>.Default.Publish(new CloseGenericWaitingForPayload());
            }
            else
            {
                // A product id with no matching package is consumed without crediting anything.
                InAppProduct package = GetPackageById(purchaseResult.ProductId);

                if (package == null)
                {
                    LogMessage.Log(string.Format("Package with product ID {0} not found", purchaseResult.ProductId),
                                   LogMessage.LogType.Error);

                    _billingInterface.ConsumeProduct(purchaseResult.ProductId, purchaseResult.Receipt)
                    .Then(r => OnProductConsumed(r))
                        .Catch(OnProductConsumeFailed);

                    return;
                }

                // Coins are granted and the offer's redeem time is updated before any reporting
                // happens.
                MoneySyncManager.Instance.AddBalance(package.Coins);
                SpecialOffersManager.Instance.UpdateRedeemTime(package.MarketId);

                // The revenue event gets the currency, the package price as text, and "1" for the
                // Apr attribute.
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {AppsFlyerWrapper.Attributes[AppsFlyerWrapper.AttributeTypes.Atfc], Currency},
                    {AppsFlyerWrapper.Attributes[AppsFlyerWrapper.AttributeTypes.Ac], package.Price.ToString()},
                    {AppsFlyerWrapper.Attributes[AppsFlyerWrapper.AttributeTypes.Apr], "1"}
                };

                AppsFlyerWrapper.TrackRichEvent(AppsFlyerWrapper.Events[AppsFlyerWrapper.EventTypes.Revenue],
                                                properties);

                AnalyticsManager.Instance.SendPurchaseEvent(Currency, package);

                // Update user statistics data
                ProtocolBuffers.Data.UserStatistics.Builder statistics = UserDataManager.Instance.UserProto.Statistics.ToBuilder();
                // Protobuf messages are immutable, so the statistics are copied into a builder,
                // changed, rebuilt and assigned back to UserProto.
                statistics.LifeTimePurchaseCount += 1;
                // The decimal step keeps the price in its shortest decimal form when it is a
                // float, so 4.99 adds 4.99 rather than 4.9899997711181641.
                statistics.LifeTimeSpent += (double)(decimal)package.Price;
                statistics.LifeTimeCreditsBought += package.Coins;
                statistics.DateOfLastPurchase = Helpers.Helpers.ConvertDateTime(Helpers.Helpers.GetCurrentTime());
                statistics.LastPurchasePackageName = package.MarketId;
                statistics.LastPurchasePackageAmount = package.Coins;
                statistics.LastPurchasePackagePrice = package.Price;

                UserDataManager.Instance.UserProto.Statistics = statistics.Build();

                // Update session data
                AppSessionProperties.Instance.SessionPurchaseCount++;
                AppSessionProperties.Instance.SessionCreditsBought += package.Coins;

                // Saving comes before the server sync and the consume, so the granted coins and
                // updated statistics are stored locally first.
                UserDataManager.Instance.Save(true);

                SendUpdateToServer(package, purchaseResult.Receipt);

                DialogManager.Instance.ShowNewDialog(
                    new PurchaseConfirmOpenDialogPayload(Common.Dialogs.DialogPriority.High, package.Coins));
                
                // Consuming comes last, after the coins are credited, saved and synced, so the
                // store purchase is cleared only once it has been recorded; OnProductConsumed then
                // closes the waiting overlay.
                _billingInterface.ConsumeProduct(purchaseResult.ProductId, purchaseResult.Receipt)
                .Then(r => OnProductConsumed(r))
                    .Catch(OnProductConsumeFailed);
                
                // Resets the analytics trigger label after each completed purchase.
                AnalyticsManager.Instance.PurchaseTriggerString = "Unknown";
            }
        }
    }
}
