/*
 * Keeps the current sale, as a protobuf builder, and turns it into store products and a sale state
 * on the top bar's purchase button. UpdateLocalData drops incomplete data, rebuilds InAppProducts,
 * and switches the button to the sale state at once or through a timer at the sale start. If the
 * sale has already ended, no switch happens. The other members read the same _data for remaining
 * time, offer lists, a debug dump and the theme image download.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Infrastructure.cyreno.Unity.Infrastructure.Purchasing.DataObjects;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.Network;
using ProtocolBuffers.Data;
using RSG;
using UnityEngine;
using Timer = Assets.Scripts.ZG.Timer.Timer;

namespace Assets.Scripts.Managers
{
    public class SalesManager : GenericSingleton<SalesManager>
    {
        public Sprite Theme;

        public List<InAppProduct> InAppProducts;

        /// <summary>
        /// Null until valid data arrives, and reset to null when an update fails validation;
        /// IsActive relies on that.
        /// </summary>
        private SaleData.Builder _data;  
          
        public List<SaleOfferData> Offers  
        {
            get
            {
                // An invalid or missing sale returns an empty list rather than null.
                if (!IsDataValid())
                {
                    return new List<SaleOfferData>();
                }
                return _data.OffersDataList.ToList();
            }
        }

        public void UpdateLocalData(SaleData data)  
        {
            if (data == null)
            {
                return;
            }
            // The builder is assigned before validation because IsDataValid reads _data.
            _data = data.ToBuilder();    

            if (!IsDataValid())
            {
                _data = null;    
                return;
            }

            InAppProducts = GetInAppProductList();   

            var timeToSaleEnd = TimeToSaleEnd();

            // An ended sale keeps its data and products but never switches the button; IsActive
            // then reports false.
            if (timeToSaleEnd.TotalSeconds < 0)
            {
                return;
            }

            // Seconds until the start, converted to float for the timer; zero or negative means
            // the sale has already begun.
            var timeToSaleStart = (float) TimeToSaleStart().TotalSeconds;

            if (timeToSaleStart > 0)
            {      
                TimerManager.Instance.FireTimeTimer(timeToSaleStart,
                    (t) => GameManager.Instance.TopBar.UpdatePurchaseButtonState(TopBarManager.PurchaseButtonState.Sale),
                    false);
            }
            else
            {
                GameManager.Instance.TopBar.UpdatePurchaseButtonState(TopBarManager.PurchaseButtonState.Sale);
            }
        }

        public bool IsActive()
        {
            // Checks only the end time, so a sale whose start is still ahead also counts as
            // active.
            return _data != null && TimeToSaleEnd().TotalSeconds > 0;
        }             

        public void ShowSaleOffer()
        {
            GameManager.Instance.TopBar.UpdatePurchaseButtonState(TopBarManager.PurchaseButtonState.Sale);
        }

        private System.TimeSpan TimeToSaleStart()
        {
            return _data.StartTime.ConvertDateTime() - Helpers.Helpers.GetCurrentTime();
        }

        public System.TimeSpan TimeToSaleEnd()
        {
            return _data.EndTime.ConvertDateTime() - Helpers.Helpers.GetCurrentTime();
        }

        /// <summary>
        /// Checks that there are no missing values in local data.
        /// </summary>
        public bool IsDataValid()
        {
            // A sale needs start and end times and at least one offer, and every offer needs coins
            // plus old and new prices; one incomplete offer rejects the whole sale.
            if (_data == null || !_data.HasStartTime || !_data.HasEndTime || _data.OffersDataCount == 0)
            {
                return false;
            }

            foreach (var offerData in _data.OffersDataList)
            {
                if (!offerData.HasCoins || !offerData.HasNewPrice || !offerData.HasOldPrice)
                {
                    return false;
                }
            }

            return true;
        }

        public string DataToString()
        {
            if (!IsDataValid())
            {
                return "No sale offers found";
            }

            var str = "Theme id: " + _data.ThemeID;
            str += System.Environment.NewLine + "Start time: " + _data.StartTime;
            str += System.Environment.NewLine + "End time: " + _data.EndTime;
            str += System.Environment.NewLine + "OFFERS: " + System.Environment.NewLine;

            foreach (var offer in _data.OffersDataList)
            {
                var offerStr = "Package id: " + offer.PackageId;
                offerStr += System.Environment.NewLine + "Old price: " + offer.OldPrice;
                offerStr += System.Environment.NewLine + "New price: " + offer.NewPrice;
                offerStr += System.Environment.NewLine + "Coins: " + offer.Coins;
                str += offerStr + System.Environment.NewLine;
            }

            return str;   
        }

        public InAppProduct OfferDataToInAppProduct(SaleOfferData.Builder saleOffer)
        {
            // Prices arrive in hundredths. OldPrice 499 becomes Price 4.99.
            var inAppProduct = new InAppProduct
                    {
                        MarketId = saleOffer.PackageId,
                        SalePrice = saleOffer.NewPrice / 100f,
                        Price = saleOffer.OldPrice / 100f,
                        Coins = saleOffer.Coins
                    };

            return inAppProduct;
        }

        private List<InAppProduct> GetInAppProductList()
        {
            var products = new List<InAppProduct>();
            foreach (var saleOffer in _data.OffersDataList)
            {
                // Each protobuf offer is turned into a builder so it can be converted with
                // OfferDataToInAppProduct.
                products.Add(OfferDataToInAppProduct(saleOffer.ToBuilder()));
            }
            return products;
        }

        public IPromise LoadThemeImage()
        {
            // The theme is downloaded only once; if a sprite already exists, this resolves
            // immediately.
            if (Theme != null) {
                return Promise.Resolved();
            }
            // The URL is the server address followed by Themes/ and the theme id with a .jpg
            // extension.
            var address = string.Format("{0}{1}/{2}.jpg", BaseRequestHandler.ServerAddress, "Themes",
                    _data.ThemeID);
                var www = new WWW(address);
            return www.AsPromise(20f)
                .Then(ww =>
                {
                    if (!string.IsNullOrEmpty(ww.error))
                    {
                        LogMessage.Log(ww.error, LogMessage.LogType.Error);
                    }
                    else
                    {
                        // The sprite covers the whole downloaded texture, with its pivot at the
                        // centre.
                        Theme = Sprite.Create(ww.texture, new Rect(0, 0, ww.texture.width, ww.texture.height), new Vector2(0.5f, 0.5f));
                    }

                })
                .Then(unused => Promise.Resolved())
                .Catch(ex => LogMessage.LogCaughtException(ex.Message, ex.StackTrace));
        }
    }
}
