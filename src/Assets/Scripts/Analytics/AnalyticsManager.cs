/*
 * Builds the attribute dictionary for each custom event and hands it to Fabric Answers' LogCustom.
 * SendEvent is the one path out: it copies the caller's data, sets "Value", and adds the user's
 * level and balance and the session counters on request. The Get...EventData helpers build the
 * data that callers pass in, and SendPurchaseEvent fills that data for a purchase. ABTestGroup and
 * PurchaseTriggerString are settable state, and the trigger is read when the purchase is sent.
 */
using System.Collections.Generic;
using Assets.Infrastructure.cyreno.Unity.Infrastructure.Purchasing.DataObjects;
using Assets.Scripts.Common.Analytics;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;

namespace Assets.Scripts.Analytics
{
    /// <summary>
    /// Sends the game's analytics events to Answers, with the property names of
    /// AppEventPropertyNames.
    /// </summary>
    public class AnalyticsManager : GenericSingleton<AnalyticsManager>
    {
        /// <summary>
        /// Constants that mirror AppEventNames, so callers can reach them through
        /// AnalyticsManager.EventNames.
        /// </summary>
        public static class EventNames
        {
            public const string AchievedLevel = AppEventNames.AchievedLevel;
            public const string BonusCollected = AppEventNames.BonusCollected;
        }

        /// <summary>
        /// The A/B group the user was put in; 0 until one is assigned.
        /// </summary>
        public int ABTestGroup { get; set; }

        /// <summary>
        /// What opened the store, attached to the purchase event.
        /// </summary>
        public string PurchaseTriggerString { get; set; }

        /// <summary>
        /// Sends one event with its value, optionally the user's level and balance and the
        /// session's counters, and any extra data.
        /// </summary>
        public void SendEvent(string eventName, float value = 1, bool withUserProperties = false, bool withSessionProperties = false, Dictionary<string, object> data = null)
        {
            // Copying the data keeps the caller's dictionary unchanged by the keys added below.
            var attributes = data != null ? new Dictionary<string, object>(data) : new Dictionary<string, object>();
            // Set after the copy, so a "Value" key in data is overwritten; the user and session
            // properties likewise win over keys of the same name.
            attributes["Value"] = value;
            if (withUserProperties)
            {
                // Read at send time, so the level and balance are those at the moment the event
                // goes out.
                var user = GenericSingleton<UserDataManager>.Instance.User;
                attributes[AppEventPropertyNames.Level] = user.Level;
                attributes[AppEventPropertyNames.CreditsBalance] = user.CurrentBalance;
            }
            if (withSessionProperties)
            {
                var session = AppSessionProperties.Instance;
                attributes[AppEventPropertyNames.SessionSpinCount] = session.SessionSpinCount;
                attributes[AppEventPropertyNames.SessionCreditsSpent] = session.SessionCreditsSpent;
                attributes[AppEventPropertyNames.SessionCreditsWon] = session.SessionCreditsWon;
                attributes[AppEventPropertyNames.SessionCreditsBought] = session.SessionCreditsBought;
                attributes[AppEventPropertyNames.SessionPurchaseCount] = session.SessionPurchaseCount;
                attributes[AppEventPropertyNames.SessionBonusCollectedSum] = session.SessionBonusCollectedSum;
            }
            Fabric.Answers.Answers.LogCustom(eventName, attributes);
        }

        public Dictionary<string, object> GetAchievedLevelEventData(int levelBonus)
        {
            // Meant as SendEvent's data, such as for EventNames.AchievedLevel, with the level read
            // when this is called.
            return new Dictionary<string, object>
            {
                { AppEventPropertyNames.Level, GenericSingleton<UserDataManager>.Instance.User.Level },
                { AppEventPropertyNames.LevelBonusAmount, levelBonus }
            };
        }

        public Dictionary<string, object> GetBonusEventData(string bonusType, int amount)
        {
            return new Dictionary<string, object>
            {
                { AppEventPropertyNames.BonusType, bonusType },
                { AppEventPropertyNames.BonusAmount, amount }
            };
        }

        public void SendPurchaseEvent(string currency, InAppProduct package)
        {
            // The package price is both the event's Value and the PackagePrice property.
            // PurchaseTriggerString is sent as it stands and is null if never set.
            SendEvent(AppEventNames.Purchased, package.Price, true, true, new Dictionary<string, object>
            {
                { AppEventPropertyNames.Currency, currency },
                { AppEventPropertyNames.PackageName, package.MarketId },
                { AppEventPropertyNames.PackageAmount, package.Coins },
                { AppEventPropertyNames.PackagePrice, package.Price },
                { AppEventPropertyNames.PurchaseTrigger, PurchaseTriggerString }
            });
        }
    }
}
