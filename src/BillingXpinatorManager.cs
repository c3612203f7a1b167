/*
 * Handles coin purchases through the Prime31 IAP plugin, with the backend deciding the result.
 * InitBilling must run first to initialize IAP with the stored key. ProvidePurchasePackages then
 * fetches the shop packages for the current session, hands them to the caller and asks IAP for
 * store data on every payment code. ClickedBuyPackage buys a consumable on Android and reports the
 * purchase token and the original JSON to the backend, whose reply supplies the new balance and
 * the price used for purchase logging. Awake sets Instance so other code can reach the component
 * statically.
 */
using Assets.Dialogs.PurchaseConfirmationDialog.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using Assets.Scripts.Network;
using Prime31;
using BRIRENEX.Common.Serialization.Json;
using UnityEngine;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using Assets.Scripts.MessengerPayloads;
using System;
using System.Collections.Generic;
using Fabric.Answers;

public class BillingXpinatorManager : MonoBehaviour
{
    public static BillingXpinatorManager Instance;
    private string androidPublicKey = "ANDROID_PUBLIC_KEY_PLACEHOLDER";

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    // FIRST CALLED **********************************************
    public void InitBilling()
    {
        IAP.init(androidPublicKey);
    }
    //**************************************************************************************

    //Reference to request product data
    public static void ProvidePurchasePackages(Action<PurchasePackageXpinator[]> callback)
    {
        ParamList paramList = new ParamList();
        paramList.Add("sessionid", UserDataManager.Instance.SessionId);

        // make API call to get a list of products and send it to xpnator
        ApiHandler.Get<UserStorePackagesResponse>("BestJackpot/Shop/GetPackages", paramList, 20f)
        .Then(result =>
              {
            // Without packages the callback is not called and no product data is requested.
            if (result.packages != null)
            {
                // The caller receives the packages before store product data is requested.
                if (callback != null)
                    callback(result.packages);

                List<string> productIds = new List<string>();

                Utils.logObject(result);

                foreach (var package in result.packages)
                {
                    productIds.Add(package.PaymentCode);
                }

                // The same payment codes serve as both the iOS product ids and the Android SKUs.
                RequestPackagesData(productIds.ToArray(), productIds.ToArray());
            }else{
                Debug.Log("UserStorePackagesResponse error: no packages in result.");
            }
        });
    }

   

    // SECOND CALLED **********************************************
    public static void RequestPackagesData(string[] iosProductIds, string[] androidSkus)
    {
        Debug.Log("### RequestPackagesData called");
        // The returned product list is only logged; nothing here stores it.
        IAP.requestProductData(iosProductIds, androidSkus, productList =>
        {

            Debug.Log("### Product list received");
            Utils.logObject(productList);
        });
    }
    //*************************************************************

    //Third when buying something
    internal void ClickedBuyPackage(string paymentCode, long totalCoins)
    {
        Debug.Log("# Clicked payment: " + paymentCode);
        // Only the Android consumable purchase call is used in this flow.
        IAP.purchaseConsumableProductAndroid(
            paymentCode,
            (purchase, success, errorString) =>
        {
            if (success)
            {
                Debug.Log("## Success purchase- end on client");
                //Transaction has been completed successfully on client, now we need to confirm it on backend
                var paramList = new ParamList();
                paramList.Add("paymentCode", paymentCode);
                paramList.Add("sessionid", UserDataManager.Instance.SessionId);
                paramList.Add("mobilePaymentId", purchase.purchaseToken);
                paramList.Add("priceChargedString", 0);
                paramList.Add("priceCurrency", string.Empty);
                paramList.Add("externalData", purchase.originalJson);

                ApiHandler.Get<ReportPurchaseResult>("BestJackpot/MobilePayments/ReportPurchase", paramList, 20f)
                    .Then(result =>
                          {
                    Debug.Log("## Purchase response recieved from Xpinator");

                    // ResultCode 0 means the backend accepted the purchase; any other code shows a
                    // purchase error.
                    if (result.ResultCode == 0)
                    {
                        Answers.LogPurchase(Convert.ToDecimal(result.Price), result.ISOCurrency, true, paymentCode, null, paymentCode, null);
                        Debug.Log("## Success purchase- end on server");

                        Debug.Log("## Success purchase- updating user balance");
                        // The balance is replaced with the backend's value, not added to, so the
                        // client shows the server's count.
                        UserDataManager.Instance.User.CurrentBalance = result.CurrentBalance;

                        // The current dialog is closed before the confirmation dialog with
                        // totalCoins opens.
                        DialogManager.Instance.DismissCurrentDialog();

                        Singleton<IMessenger, Messenger>.Default.Publish(new PurchaseConfirmOpenDialogPayload(DialogPriority.Normal, totalCoins));
                        DialogManager.Instance.ShowNewDialog(
                            new PurchaseConfirmOpenDialogPayload(DialogPriority.Normal, totalCoins));
                    }
                    else
                    {
                        Debug.Log("## FAILED purchase- ended on server, result code: " + result.ResultCode + ", result message: " + result.Message);
                        // The error dialog's OK action runs DismissCurrentDialog again.
                        DialogManager.Instance.DismissCurrentDialog();
                        ErrorManager.DisplayError(
                            "Purchase failed.", new Exception("Purchase failed."), "OK",
                            DialogManager.Instance.DismissCurrentDialog);
                    }
                })
                .Catch(e =>
                {
                    // A request error closes the current dialog and shows the same error as a
                    // rejected purchase, and then the exception is rethrown.
                    DialogManager.Instance.DismissCurrentDialog();
                    ErrorManager.DisplayError(
                        "Purchase failed.", new Exception("Purchase failed."), "OK", DialogManager.Instance.DismissCurrentDialog);
                    Debug.Log("## FAILED purchase- end on server: " + e.Message);
                    throw e;
                });
            }
            else
            {
                // A client-side failure is only logged, with the plugin's error text.
                Debug.Log("## FAILED purchase- ended on client ---- ERROR: " + errorString);
            }
        });
    }


    /// <summary>
    /// Backend reply to ReportPurchase, mapped by JSON name; the flow above reads ResultCode,
    /// Message, Price, ISOCurrency and CurrentBalance.
    /// </summary>
    public class ReportPurchaseResult
    {
        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ISOCurrency")]
        public string ISOCurrency { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Price")]
        public float Price { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "CurrentBalance")]
        public double CurrentBalance { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "TransactionId")]
        public string TransactionId { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "PurchaseStatus")]
        public int PurchaseStatus { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "IsFTD")]
        public bool IsFTD { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "Message")]
        public string Message { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ResultCode")]
        public int ResultCode { get; set; }

        [BRIRENEX.Common.Serialization.Json.JsonDataMember(Name = "ResultSubCode")]
        public int ResultSubCode { get; set; }
    }
}
