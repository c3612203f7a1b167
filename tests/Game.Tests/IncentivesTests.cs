/*
 * Drives the lobby's free-coin features through the game scene and checks what it shows against
 * the server's replies. Each test registers Reply for a server call before the step that sends it,
 * then reads the captured JSON through the returned function, which yields null until the reply is
 * in. Click, RunUntil and Wait move the scene on, and Shown reads a text by its object path.
 * Amounts are compared as N0 strings, the way the texts show them.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Messaging;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The lobby's free coins: the day's wheel, the daily calendar, the hourly bonus.
    public class IncentivesTests : SceneTests
    {
        // J3, J25: the loader showed a loading text; the day's wheel spins once (its button disabled, its tickets spent)
        // and credits its win once.
        [Fact]
        public void TheDaysWheelCreditsItsWinOnce()
        {
            // Registered before the start, which sends GetBrandUserInfo; registering after it
            // would miss that reply.
            var info = Reply("GetBrandUserInfo");
            StartAsGuest();
            Assert.NotEmpty(GameManager.Instance.LoaderCanvas.GetComponent<MaskLoader>().LoadingText.text);
            double balance = info().Value.GetProperty("CurrentBalance").GetDouble();
            double win = WheelWin(info().Value);
            // The start balance must be on screen before the spin, so the later total shows only
            // the wheel's win.
            RunUntil(() => Shown("CurrentBalance") == balance.ToString("N0"));

            Click("DailySpinDialog(Clone)/SpinButton");
            // Checked right after the click, while the wheel still turns.
            Assert.False(GameObject.Find("DailySpinDialog(Clone)/SpinButton").GetComponent<Button>().enabled);
            RunUntil(() => GameObject.Find("JackpotGameWinDialog(Clone)") != null && Shown("coinsAmountText") == win.ToString("N0"));
            Assert.Equal("0 Tickets", Shown("NumberOfTicketsText"));
            // The win's coin shower goes on through another win dialog's; once collected, it cuts off no later one.
            var coins = UnityEngine.Object.FindObjectOfType<CoinShower>().Particles.gameObject;
            // Stands for another win dialog starting its shower while this one runs; the particles
            // already running must stay active.
            Messenger.Default.Publish(new CoinShower.CoinShowerPayload(true, 0f));
            Assert.True(coins.activeSelf);
            Click("CollectButton");
            // After the collect, the same request again: the check after Wait(4) shows that this
            // later shower is not cut off.
            Messenger.Default.Publish(new CoinShower.CoinShowerPayload(true, 0f));
            Wait(3);
            Assert.Null(GameObject.Find("DailySpinDialog(Clone)"));
            Assert.Equal((balance + win).ToString("N0"), Shown("CurrentBalance"));
            Wait(4);
            Assert.True(coins.activeSelf);

            // The server paid the same: the daily bonus's reply gives its balance.
            var daily = Reply("ProcessDailyBonus");
            Click("GiftsButton");
            Click("buttonCollect");
            RunUntil(() => daily() != null);
            // For example, balance 1,000 plus wheel win 500 plus daily 200 must equal the server's
            // Balance of 1,700. This shows the server credited the wheel win that the client
            // showed.
            Assert.Equal(balance + win + daily().Value.GetProperty("AmountWon").GetDouble(), daily().Value.GetProperty("Balance").GetDouble());
        }

        [Fact]
        public void TheCalendarCollectsTodayOnceAndShowsItTaken()
        {
            var info = Reply("GetBrandUserInfo");
            StartAsGuest();
            SpinTheDaysWheel();
            var days = info().Value.GetProperty("DailyBonusData");
            Assert.True(days.GetProperty("AllowDailyBonus").GetBoolean());

            Click("GiftsButton");
            // GetComponentsInChildren also returns the holder and the tiles' own children, so only
            // the tile clones are kept by name.
            var tiles = GameObject.Find("elementsHolderTransform").GetComponentsInChildren<Transform>().Where(t => t.name == "DailyBonusElement(Clone)").ToArray();
            Assert.Equal(days.GetProperty("WinAmounts").EnumerateArray().Select(a => a.GetDouble().ToString("N0")),
                tiles.Select(t => t.Find("textRewardNum").GetComponent<Text>().text));
            int today = days.GetProperty("DayOrdinal").GetInt32();
            // Only today's tile shows a collect button, so the list of day numbers with one must
            // hold just today.
            Assert.Equal(new[] { today.ToString() }, tiles.Where(t => t.Find("buttonCollect").gameObject.activeInHierarchy).Select(t => t.Find("textDayNum").GetComponent<Text>().text));

            var daily = Reply("ProcessDailyBonus");
            Click("buttonCollect");
            RunUntil(() => daily() != null && GameObject.Find("DailyBonusDialog(Clone)") == null);
            // DayOrdinal counts from 1: day 3 takes WinAmounts[2].
            Assert.Equal(days.GetProperty("WinAmounts")[today - 1].GetDouble(), daily().Value.GetProperty("AmountWon").GetDouble());
            RunUntil(() => Shown("CurrentBalance") == daily().Value.GetProperty("Balance").GetDouble().ToString("N0"));

            // Opened again: today is taken, nothing to collect, and it closes.
            Click("GiftsButton");
            Assert.Null(GameObject.Find("buttonCollect"));
            // The tiles are the holder's children in day order, so today's tile is at index today
            // - 1.
            Assert.True(GameObject.Find("elementsHolderTransform").transform.GetChild(today - 1).Find("imageCheckIcon").gameObject.activeInHierarchy);
            Click("ButtonClose");
            RunUntil(() => GameObject.Find("DailyBonusDialog(Clone)") == null);
        }

        [Fact]
        public void AGuestIsAskedToSignInAndAFacebookUserCollectsTheHourlyBonusOnce()
        {
            StartAsGuest();
            SpinTheDaysWheel();
            var collects = Reply("CollectTimerBonus");
            Click("CollectHourlyBonusButton");
            Click("FB_Log_In_1(Clone)/SkipButton");
            // Skipping the sign-in sends no CollectTimerBonus, so no reply was captured.
            Assert.Null(collects());

            SignInToFacebookFromTheHourlyBonus();
            Click("CollectHourlyBonusButton");
            RunUntil(() => collects() != null);
            var collect = collects().Value;
            Assert.Equal(0, collect.GetProperty("ResultCode").GetInt32());
            RunUntil(() => GameObject.Find("HourlyBonusDialog(Clone)") != null);
            Assert.Equal(collect.GetProperty("BonusAmount").GetDouble().ToString("N0") + " Coins!", Shown("AmountText"));
            Click("HourlyBonusDialog(Clone)/CollectButton");
            Click("BestCasinoCollectDialog(Clone)/CollectButton");
            RunUntil(() => Shown("CurrentBalance") == collect.GetProperty("UpdatedBalance").GetDouble().ToString("N0"));
            // The timer starts again from one hour, so its text reads 00:59: once the first second
            // has passed.
            RunUntil(() => Shown("Timer").StartsWith("00:59:"));
            Assert.NotNull(GameObject.Find("TimerBonusSlider1"));
            // Till the next hour the button can't be pressed.
            Assert.False(GameObject.Find("CollectHourlyBonusButton").GetComponent<Button>().interactable);

            // A next start (after a quit, which saves the prefs) whose Facebook sign-in is cancelled warns and plays on
            // as a guest.
            PlayerPrefs.Save();
            // Clears the static Facebook access token through reflection, so the restart finds no
            // token from this run.
            typeof(AccessToken).GetProperty("CurrentAccessToken").SetValue(null, null);
            // The restart reads the prefs saved above.
            Restart();
            Assert.Equal("Could not connect to Facebook", Shown("ErrorDialog(Clone)/Content"));
        }
    }
}
