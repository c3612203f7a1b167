/*
 * Holds the special offers received from the server as editable builders and answers questions
 * about them: which single or triple offer applies, when the single offer opened and when it ends,
 * and whether an offer was redeemed. Every lookup goes through IsDataValid, so a list in which any
 * offer lacks a required field behaves as if there were no offers. Setting an open or redeem time
 * writes to the stored builders and then sends them through UserRequestHandler; setting the single
 * offer's open time also updates the top bar purchase button. Offers are also turned into
 * InAppProduct entries, with prices divided by 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Helpers;
using Assets.Scripts.Infra;
using Assets.Scripts.Network;
using ProtocolBuffers.Data;
using UnityEngine;
using Assets.Infrastructure.cyreno.Unity.Infrastructure.Purchasing.DataObjects;

namespace Assets.Scripts.Managers
{
    public class SpecialOffersManager : GenericSingleton<SpecialOffersManager>
    {
        #region Fields

        /// <summary>
        /// Replaced whole by UpdateLocalData. The property getters return these same builders, so
        /// changes made through them stay in the list.
        /// </summary>
        private List<SpecialOfferData.Builder> _data;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the SINGLE offer when one exists, otherwise the DEFAULT offer but only while
        /// IsFTD() is true, otherwise null. The search runs again on every read, and the result is
        /// null whenever the data is invalid.
        /// </summary>
        public SpecialOfferData.Builder SingleOfferData
        {
            get
            {
                var offer = GetDataByType(SpecialOfferData.Types.OfferType.SINGLE);
                if (offer != null)
                {
                    return offer;
                }

                var defaultOffer = GetDataByType(SpecialOfferData.Types.OfferType.DEFAULT);
                if (UserDataManager.Instance.IsFTD() && defaultOffer != null)
                {
                    return defaultOffer;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the TRIPPLE0, TRIPPLE1 and TRIPPLE2 offers in that order, and only when all
        /// three exist; otherwise null. Each read builds a new list, but the list holds the stored
        /// builders.
        /// </summary>
        public List<SpecialOfferData.Builder> TripleOfferData
        {
            get
            {
                var offer1 = GetDataByType(SpecialOfferData.Types.OfferType.TRIPPLE0);
                var offer2 = GetDataByType(SpecialOfferData.Types.OfferType.TRIPPLE1);
                var offer3 = GetDataByType(SpecialOfferData.Types.OfferType.TRIPPLE2);
                if (offer1 != null && offer2 != null && offer3 != null)
                {
                    return new List<SpecialOfferData.Builder> { offer1, offer2, offer3 };
                }

                return null;
            }
        }

        /// <summary>
        /// Reading gives default(DateTime) when there is no single offer or its OpenTime is empty,
        /// and the other members treat that default as "not opened". Writing converts the time to
        /// the stored string form, updates the builder, switches the top bar button to the special
        /// offer state and sends the open request. With no single offer, a write does nothing.
        /// </summary>
        public DateTime SingleOfferStartTime
        {
            get
            {
                return SingleOfferData == null || String.IsNullOrEmpty(SingleOfferData.OpenTime) ? new DateTime() : Helpers.Helpers.ConvertDateTime(SingleOfferData.OpenTime);

            }
            set
            {
                var openTime = Helpers.Helpers.ConvertDateTime(value);
                if (SingleOfferData != null)
                {
                    SingleOfferData.OpenTime = openTime;
                    GameManager.Instance.TopBar.UpdatePurchaseButtonState(TopBarManager.PurchaseButtonState.SpecialOffer);
                    var data = new List<SpecialOfferData.Builder> { SingleOfferData };
                    UserRequestHandler.HandleSpecialOfferOpenedRequest(data);
                }
            }
        }

        #endregion

        #region Dependency functions

        /// <summary>
        /// Null input leaves an empty list, which IsDataValid treats as no offers. The check below
        /// runs only while IsFTD() is true and the offer is unredeemed and opened: once open time
        /// plus 24 hours plus Duration seconds has passed, the open time is reset. For example, an
        /// offer opened at 10:00 with Duration 3600 is reset from 11:00 the next day. The reset
        /// goes through the setter, so it is also sent through UserRequestHandler.
        /// </summary>
        public void UpdateLocalData(IList<SpecialOfferData> data)
        {
            _data = new List<SpecialOfferData.Builder>();
            if (data == null)
            {
                return;
            }
            foreach (var offer in data)
            {
                _data.Add(offer.ToBuilder());
            }

            if (!UserDataManager.Instance.IsFTD() || IsRedeemed() || SingleOfferStartTime.Equals(default(DateTime)))
            {
                return;
            }

            var openTime = SingleOfferStartTime;
            var endTime = openTime.AddHours(24).AddSeconds(SingleOfferData.Duration);
            if (Helpers.Helpers.HasTimeEnded(endTime - Helpers.Helpers.GetCurrentTime()))
            {
                SingleOfferStartTime = new DateTime();
            }
        }

        /// <summary>
        /// True only when a single offer applies, nothing is redeemed, the single offer has not
        /// expired and SalesManager reports no active sale. An offer that was never opened counts
        /// as not expired.
        /// </summary>
        public bool IsActive()
        {
            return SingleOfferData != null 
				&& !IsRedeemed() 
				&& !HasSingleOfferExpired()
				&& !SalesManager.Instance.IsActive();
        }

        /// <summary>
        /// Only sets the analytics purchase trigger string; nothing is displayed here.
        /// </summary>
        public void ShowSpecialOffer()
        {
            AnalyticsManager.Instance.PurchaseTriggerString = "PopupSpecialOffer";
        }

        /// <summary>
        /// Open time plus Duration seconds minus the current time, which is negative once the offer
        /// has ended. SingleOfferData must not be null. For an offer that was never opened the
        /// start is default(DateTime), which gives a large negative value.
        /// </summary>
        public TimeSpan TimeToSingleOfferEnd()
        {
            return SingleOfferStartTime.AddSeconds(SingleOfferData.Duration) - Helpers.Helpers.GetCurrentTime();
        }

        /// <summary>
        /// An offer that was never opened counts as not expired. Otherwise it expires Duration
        /// seconds after opening: an offer opened at 12:00:00 with Duration 1800 is expired from
        /// 12:30:00.
        /// </summary>
        public bool HasSingleOfferExpired()
        {
            var openTime = SingleOfferStartTime;
            if (openTime.Equals(new DateTime()))
            {
                return false;
            }
            openTime = SingleOfferStartTime;
            return Helpers.Helpers.HasTimeEnded(openTime.AddSeconds(SingleOfferData.Duration) - Helpers.Helpers.GetCurrentTime());
        }

        /// <summary>
        /// Clears the open time once the offer's end plus the given number of hours has passed.
        /// Zero or negative hours, or an offer that was never opened, leave it unchanged. For an
        /// offer opened at 10:00 on day 1 with Duration 3600 and 48 hours passed, the reset happens
        /// from 11:00 on day 3.
        /// </summary>
        public void ResetSingleOfferExpirationTime(int passedHoursSinceExpiration)
        {
            var openTime = SingleOfferStartTime;
            if (openTime.Equals(new DateTime()) || passedHoursSinceExpiration <= 0)
            {
                return;
            }
            openTime = SingleOfferStartTime;
            var endTime = openTime.AddHours(passedHoursSinceExpiration).AddSeconds(SingleOfferData.Duration);
            if (Helpers.Helpers.HasTimeEnded(endTime - Helpers.Helpers.GetCurrentTime()))
            {
                SingleOfferStartTime = new DateTime();
            }
        }

        /// <summary>
        /// Invalid data counts as not redeemed. Otherwise the offer counts as redeemed when a
        /// RedeemTime is present on the single offer or on any of the three triple offers, whatever
        /// that time's value.
        /// </summary>
        public bool IsRedeemed()
        {
            if (!IsDataValid())
            {
                return false;
            }

            if (SingleOfferData != null && SingleOfferData.HasRedeemTime)
            {
                return true;
            }

            if (TripleOfferData == null)
            {
                return false;
            }
            return TripleOfferData.Any(offer => offer.HasRedeemTime);
        }

        /// <summary>
        /// Writes the same converted time to all three triple offers and sends them in one request;
        /// does nothing unless all three exist.
        /// </summary>
        public void SetTripleOfferOpenTime(DateTime newTime)
        {
            if (TripleOfferData == null)
            {
                return;
            }
            var openTime = Helpers.Helpers.ConvertDateTime(newTime);
            foreach (var offer in TripleOfferData)
            {
                offer.OpenTime = openTime;
            }
            UserRequestHandler.HandleSpecialOfferOpenedRequest(TripleOfferData);
        }

        /// <summary>
        /// When the package matches an offer, the button goes back to its standard state, the
        /// current time is stored as RedeemTime and the redeem request is sent. With no match, the
        /// button is still reset while IsFTD() is true.
        /// </summary>
        public void UpdateRedeemTime(string packageId)
        {
            var offer = GetDataByPackageId(packageId);
            if (offer != null)
            {
                GameManager.Instance.TopBar.UpdatePurchaseButtonState(TopBarManager.PurchaseButtonState.Standard);
                offer.RedeemTime = Helpers.Helpers.ConvertDateTime(Helpers.Helpers.GetCurrentTime());
                UserRequestHandler.HandleSpecialOfferRedeemedRequest(offer);
            }
            else if (UserDataManager.Instance.IsFTD())
            {
                GameManager.Instance.TopBar.UpdatePurchaseButtonState(TopBarManager.PurchaseButtonState.Standard);
            }
        }

        /// <summary>
        /// Every offer must carry all seven listed fields. One incomplete offer makes the whole
        /// list invalid, and an empty list is invalid too.
        /// </summary>
        public bool IsDataValid()
        {
            if (_data == null || _data.Count == 0)
            {
                return false;
            }
            return _data.All(offer => offer.HasOfferType && offer.HasCoins && offer.HasDuration && offer.HasId && offer.HasNewPrice && offer.HasOldPrice && offer.HasPackageID);
        }

        public InAppProduct GetSpecialOfferInAppProduct(string packageId)
        {
            var specialOffer = GetDataByPackageId(packageId);
            if (specialOffer != null)
            {
                return OfferDataToInAppProduct(specialOffer);
            }

            return null;
        }

        /// <summary>
        /// Builds one product per stored offer, in list order. Each offer is found again by its
        /// package id, so two offers that share an id both give the first offer's product.
        /// </summary>
        public List<InAppProduct> GetSpecialOfferInAppProductList()
        {
            if (!IsDataValid())
            {
                return null;
            }

            var specialOffers = new List<InAppProduct>();
            foreach (var specialOffer in _data)
            {
                specialOffers.Add(GetSpecialOfferInAppProduct(specialOffer.PackageID));
            }
            return specialOffers;
        }
        #endregion

        #region Interface implementations

        /// <summary>
        /// Prints the curent offers
        /// </summary>
        /// <returns></returns>
        public string DataToString()
        {
            if (!IsDataValid())
            {
                return "No special offers found";
            }

            // Each block starts with a line break and is followed by one, so the blocks are
            // separated by a blank line.
            var result = String.Empty;
            foreach (var specaialOffer in _data)
            {
                var temp = System.Environment.NewLine + "Type: " + specaialOffer.OfferType;
                temp = temp + System.Environment.NewLine + "Old price: " + specaialOffer.OldPrice;
                temp = temp + System.Environment.NewLine + "New price: " + specaialOffer.NewPrice;
                temp = temp + System.Environment.NewLine + "Coins: " + specaialOffer.Coins;
                temp = temp + System.Environment.NewLine + "Duration: " + specaialOffer.Duration;
                temp = temp + System.Environment.NewLine + "Open time: " + specaialOffer.OpenTime;
                temp = temp + System.Environment.NewLine + "Redeem time: " + specaialOffer.RedeemTime;
                temp = temp + System.Environment.NewLine + "Package id: " + specaialOffer.PackageID;

                result += temp + Environment.NewLine;
            }

            return result;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Prices are stored in hundredths. The cast to float happens before the division, so
        /// NewPrice 499 gives a SalePrice of 4.99 and not the 4 that integer division would give.
        /// </summary>
        InAppProduct OfferDataToInAppProduct(SpecialOfferData.Builder specialOffer)
        {
            var product = new InAppProduct
            {
                MarketId = specialOffer.PackageID,
                SalePrice = (float)specialOffer.NewPrice / 100,
                Price = (float)specialOffer.OldPrice / 100,
                Coins = specialOffer.Coins
            };
            return product;
        }

        /// <summary>
        /// Returns the first offer of the type, or null when there is none or the data is invalid.
        /// </summary>
        SpecialOfferData.Builder GetDataByType(SpecialOfferData.Types.OfferType type)
        {
            if (!IsDataValid())
            {
                return null;
            }

            return _data.FirstOrDefault(offer => offer.OfferType.Equals(type));
        }

        /// <summary>
        /// Uses an exact, case-sensitive match on PackageID, and the first match wins.
        /// </summary>
        public SpecialOfferData.Builder GetDataByPackageId(string packageId)
        {
            if (!IsDataValid())
            {
                return null;
            }

            return _data.FirstOrDefault(offer => offer.PackageID.Equals(packageId));
        }

        #endregion
    }
}
