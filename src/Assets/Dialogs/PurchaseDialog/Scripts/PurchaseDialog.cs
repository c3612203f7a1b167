/*
 * Fills a store dialog with coin packages fetched from the billing manager. Initialize collects
 * the item views already under the dialog, hides the content behind a loading indicator, starts
 * billing and requests the packages with setUpPackages as the callback. setUpPackages writes each
 * package's title, coin count and price into the item at the same index and wires that item's buy
 * button to the billing manager. It then swaps the indicator back for the content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.LiveOps;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Dialogs.PurchaseDialog.Scripts
{
    public class PurchaseDialog : BaseDialog
    {
        public PurchaseDialogItem PurchaseItemPrefab;
        public RectTransform ScrollerContent;
        public Text downloadingText;
        public GameObject ContentHolder;
        public LoadingIndicator LoadingIndicator;

        private const string NoConnectionString = "Could not download data.\nPlease check your internet connection or try again later";

        /// <summary>
        /// Item views in hierarchy order. Position i is paired with package i, so the order of
        /// children under the dialog decides which package each item shows.
        /// </summary>
        private List<PurchaseDialogItem> _purchaseItems;
        private bool _isOutOfCoins;
        private bool _hasInitiatedPurchase;

        public override void Initialize(BaseOpenDialogPayload payload)
        {
            base.Initialize(payload);

            var openPaylaod = (PurchaseOpenDialogPayload)payload;
            _isOutOfCoins = openPaylaod.IsOutOfCoins;
            // Called without arguments, GetComponentsInChildren skips inactive children, so a
            // disabled item view is left out of the pairing.
            _purchaseItems = GetComponentsInChildren<PurchaseDialogItem>().ToList();

            ContentHolder.SetActive(false);
            LoadingIndicator.SetIsIndicating(true);

            BillingXpinatorManager.Instance.InitBilling();
            // The content stays hidden until this callback runs, because only setUpPackages turns
            // it back on and stops the indicator.
            BillingXpinatorManager.ProvidePurchasePackages(setUpPackages);
            Fabric.Answers.Answers.LogContentView("Opened purchase dialog", "User Navigation", "Nav-store");
        }

        private void setUpPackages(PurchasePackageXpinator[] packages)
        {
            Debug.Log("#### initing packs");

            // The loop runs over the item count, so packages must hold at least as many entries as
            // there are item views. Any extra packages are ignored.
            for (int index = 0; index < _purchaseItems.Count; index++)
            {
                PurchaseDialogItem item = _purchaseItems[index];
                item.TitleText.text = packages[index].PackageTitle;
                item.CoinsAmountText.text = packages[index].TotalCoins.ToString("N0");
                // USD prices get a dollar sign and other currencies get their raw ISO code. For
                // example, 4.99 in "usd" becomes "$4.99", and 4.99 in "EUR" becomes "EUR4.99"; N2
                // fixes the number at two decimals.
                string price = string.Format("{0}{1:N2}",
                    packages[index].ISOCurrencyCode.ToLower() == "usd" ? "$" : packages[index].ISOCurrencyCode,
                    packages[index].FinalPrice);
                item.PriceText.text = price;

                // These copies are taken inside the loop body so each click handler captures its
                // own package. Capturing index instead would leave every handler reading the value
                // index holds after the loop ends.
                string tempName = packages[index].PaymentCode;
                long tempAmount = (long)packages[index].TotalCoins;
                // This listener is what starts the purchase. The item's own RaisePurchaseRequest
                // does nothing unless SetHandlers was called on that item.
                item.PurchaseButton.onClick.AddListener(() =>
                {
                    GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
                    BillingXpinatorManager.Instance.ClickedBuyPackage(tempName, tempAmount);
                });
                // Each item's CoinsImages must hold more than index entries.
                item.SetCoinImage(index);
            }
            

            LoadingIndicator.SetIsIndicating(false);
            ContentHolder.SetActive(true);
        }

        private void InitPackages(PurchasePackageXpinator[] packages)
        {
            Debug.Log("#### initing packs");
            downloadingText.gameObject.SetActive(false);

            for (int i = 0; i < packages.Length; i++)
            {
                var dialogItem = Instantiate(PurchaseItemPrefab, ScrollerContent);

                dialogItem.CoinsAmountText.text = packages[i].TotalCoins.ToString("N0");
                dialogItem.PriceText.text = packages[i].ISOCurrencyCode + " " + packages[i].FinalPrice.ToString("N2");

                string tempName = packages[i].PaymentCode;
                long tempAmount = (long)packages[i].TotalCoins;
                dialogItem.PurchaseButton.onClick.AddListener(() =>
                {
                    GameManager.Instance.Sound.PlaySound(SoundManager.SoundType.DefaultButtonPressed, 1);
                    BillingXpinatorManager.Instance.ClickedBuyPackage(tempName, tempAmount);
                });

                dialogItem.SetCoinImage(i);

                dialogItem.CoinImage.SetNativeSize();

                _purchaseItems.Add(dialogItem);
            }
            
            PurchaseItemPrefab.gameObject.SetActive(false);
        }

        #region Hooks


        public override void Awake()
        {
            base.Awake();
        }
        #endregion

    }
}
