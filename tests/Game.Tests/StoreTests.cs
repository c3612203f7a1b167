/*
 * Drives the store scene as a guest. After the daily wheel it opens the coin store, matches each
 * listed item to the server's packages, then tries two purchases. Each reply watcher is set up
 * before the click that should bring its reply. Balance checks are made only once the shown
 * balance has finished counting up.
 */
using System.Linq;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests : SceneTests
    {
        // The store lists the server's packages; a purchase ends unpaid and unreported unless the test lets one
        // through, which the server then credits.
        [Fact]
        public void TheStoreListsThePackagesAndOnlyAPaidPurchaseIsReportedAndCredited()
        {
            StartAsGuest();
            SpinTheDaysWheel();
            var packages = Reply("GetPackages");
            Click("CoinsButton");
            RunUntil(() => packages() != null && Shown("Item1/TitleText") != string.Empty);
            var listed = packages().Value.GetProperty("Packages").EnumerateArray().ToArray();
            for (int i = 0; i < listed.Length; i++)
            {
                // Packages map in order onto items numbered from 1, and their coins are shown in
                // N0 format.
                Assert.Equal(listed[i].GetProperty("PackageTitle").GetString(), Shown("Item" + (i + 1) + "/TitleText"));
                Assert.Equal(listed[i].GetProperty("TotalCoins").GetDouble().ToString("N0"), Shown("Item" + (i + 1) + "/CoinsAmountText"));
            }

            // The wheel's win has counted up on the balance.
            RunUntil(() => Shown("CurrentBalance") == GenericSingleton<UserDataManager>.Instance.User.CurrentBalance.ToString("N0"));
            string balance = Shown("CurrentBalance");
            var report = Reply("ReportPurchase");
            Click("Item1/PurchaseButton");
            Wait(2);
            // With no purchase let through, no report arrives during the wait, the balance stays
            // the same and the purchase dialog stays open.
            Assert.Null(report());
            Assert.Equal(balance, Shown("CurrentBalance"));
            Assert.NotNull(GameObject.Find("PurchaseDialog(Clone)"));

            IAP.SucceedNextPurchase();
            Click("Item2/PurchaseButton");
            RunUntil(() => report() != null);
            var paid = report().Value;
            Assert.Equal(0, paid.GetProperty("ResultCode").GetInt32());
            RunUntil(() => GameObject.Find("PurchaseConfirmationDialog(Clone)") != null);
            Assert.Null(GameObject.Find("PurchaseDialog(Clone)"));
            RunUntil(() => Shown("CurrentBalance") == paid.GetProperty("CurrentBalance").GetDouble().ToString("N0"));
            // NumberStyles.Number accepts the N0 group separators, so the server's new balance
            // must equal the shown balance plus the second package's coins.
            Assert.Equal(double.Parse(balance, System.Globalization.NumberStyles.Number) + listed[1].GetProperty("TotalCoins").GetDouble(), paid.GetProperty("CurrentBalance").GetDouble());
        }
    }
}
