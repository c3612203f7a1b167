/*
 * Drives the lobby through the shared SceneTests helpers: each test starts as a guest, captures
 * chosen server replies with Reply, and checks the screen by object names and shown text.
 * UseServer changes server data before start, Wait and RunUntil advance time, and Restart
 * relaunches against the same server so that state kept between launches can be compared. Balances
 * are compared as the server's numbers formatted with N0, the way the labels show them.
 */
using System.Linq;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The lobby as the player sees it: login, version warning, server banner, tiles, quit dialog, jackpot bar.
    public class LobbyTests : SceneTests
    {
        [Fact]
        public void GuestLoginShowsTheServersUserAndASecondStartLogsTheSameUserIn()
        {
            var login = Reply("DoGuestAccountLogin");
            var info = Reply("GetBrandUserInfo");
            StartAsGuest();
            // Reply returns a getter that, once the request has been answered, yields the captured
            // reply's JSON; a first guest login is reported as a new user.
            Assert.True(login().Value.GetProperty("IsNewUser").GetBoolean());
            Assert.True(GameManager.Instance.LobbyCanvas.activeInHierarchy);
            Assert.False(GameManager.Instance.MainSceneObjectsHolder.activeSelf);
            // The balance label fills in after login rather than at once, so the test waits for
            // the N0 text instead of asserting it immediately.
            RunUntil(() => Shown("CurrentBalance") == info().Value.GetProperty("CurrentBalance").GetDouble().ToString("N0"));
            Assert.Equal(info().Value.GetProperty("CurrentLevelName").GetString(), Shown("Level"));
            Assert.Null(GameObject.Find("ErrorDialog(Clone)"));
            // The server pays the day's wheel at once; the client adds it when the wheel is spun.
            double wheel = WheelWin(info().Value);
            // The token is kept so the second login can be shown to return the same guest identity
            // after Restart.
            string token = login().Value.GetProperty("ExternalNetworkToken").GetString();

            var second = Reply("DoGuestAccountLogin");
            var secondInfo = Reply("GetBrandUserInfo");
            Restart();
            Assert.False(second().Value.GetProperty("IsNewUser").GetBoolean());
            Assert.True(GenericSingleton<UserDataManager>.Instance.IsGuest);
            Assert.Equal(token, second().Value.GetProperty("ExternalNetworkToken").GetString());
            // The second balance must be the first plus the wheel's prize; for example, a first
            // balance of 1,000 and a wheel of 500 must read 1,500 on the second login.
            Assert.Equal(info().Value.GetProperty("CurrentBalance").GetDouble() + wheel, secondInfo().Value.GetProperty("CurrentBalance").GetDouble());
            RunUntil(() => Shown("CurrentBalance") == secondInfo().Value.GetProperty("CurrentBalance").GetDouble().ToString("N0"));
            // No daily spin dialog appears on the second start.
            Assert.Null(GameObject.Find("DailySpinDialog(Clone)"));
        }

        [Fact]
        public void AVersionBelowTheServersMinimumGetsTheUpdateWarningAndTheLobby()
        {
            // A minimum far above the build's version brings up the warning, while the lobby still
            // opens beneath it.
            UseServer(data => data["MinVersion"] = "99.0");
            StartAsGuest();
            Assert.Equal("To continue playing you need to update the game.", Shown("ErrorDialog(Clone)/Content"));
            Assert.Equal("UPDATE", Shown("PositiveSingleButton/Text"));
            Assert.True(GameManager.Instance.LobbyCanvas.activeInHierarchy);
            string url = null;
            // OpenURL is seen here only through its log line, so the handler keeps the last such
            // message; it is removed right after the click so later logs can't change url.
            Application.LogCallback opened = (text, stack, type) => url = text.StartsWith("Application.OpenURL: ") ? text : url;
            Application.logMessageReceived += opened;
            Click("PositiveSingleButton");
            Application.logMessageReceived -= opened;
            Assert.Equal("Application.OpenURL: market://details?id=" + Application.identifier, url);
            RunUntil(() => GameObject.Find("ErrorDialog(Clone)") == null);
        }

        [Fact]
        public void AServersBannerShowsItsPictureAtItsSizeAndItsButtonOpensTheStore()
        {
            // The store's banner for every balance.
            UseServer(data => data["Notifications"][0]["BelowBalance"] = 0);
            // The notification reply is captured so its first entry's type can be checked against
            // what the server sent.
            var notifications = Reply("GetUserNotificationInfo");
            StartAsGuest();
            Assert.Equal(9, notifications().Value.GetProperty("UserNotifications")[0].GetProperty("Type").GetInt32());
            // The day's wheel sits on top at start and is spun first, so the banner can show.
            SpinTheDaysWheel();
            // Shown once its picture (the server's 1x1 PNG) is in.
            RunUntil(() => GameObject.Find("DynamicDialog(Clone)/holderObject") != null);
            var picture = GameObject.Find("backgroundImage").GetComponent<Image>();
            // The sprite keeps the downloaded picture's own size, and the image is sized to match
            // it.
            Assert.Equal(new Rect(0, 0, 1, 1), picture.sprite.rect);
            Assert.Equal(new Vector2(1, 1), picture.rectTransform.sizeDelta);
            Click("actionButton");
            // The banner's button closes the banner and opens the purchase dialog.
            RunUntil(() => GameObject.Find("PurchaseDialog(Clone)") != null);
            Assert.Null(GameObject.Find("DynamicDialog(Clone)"));
        }

        [Fact]
        public void TilesAboveTheUsersLevelStayLockedUntilTheLevelIsReached()
        {
            StartAsGuest();
            // A tile above the user's level shows the level that opens it and is not clickable;
            // Dreamland has no lock holder at the starting level.
            Assert.Equal("2", Shown("Disco/LockedMachine/openOnLevelText"));
            Assert.NotNull(GameObject.Find("Disco/LockedMachine/holderObject"));
            Assert.Null(GameObject.Find("Dreamland/LockedMachine/holderObject"));
            Assert.False(GameObject.Find("Disco").GetComponent<Button>().interactable);

            // The LevelUp cheat raises the level on the server; Restart then rebuilds the lobby so
            // the tiles follow the new level.
            var levelUp = Reply("Cheats/LevelUp");
            Click("LevelUp");
            RunUntil(() => levelUp() != null);
            var info = Reply("GetBrandUserInfo");
            Restart();
            Assert.Equal("2", info().Value.GetProperty("CurrentLevelName").GetString());
            Assert.Equal("2", Shown("Level"));
            Assert.Null(GameObject.Find("Disco/LockedMachine/holderObject"));
            Assert.True(GameObject.Find("Disco").GetComponent<Button>().interactable);
        }

        [Fact]
        public void EscapeInTheLobbyAsksToQuitAndYesQuits()
        {
            StartAsGuest();
            // With a dialog up (the day's wheel, which can't be dismissed), Escape does not ask.
            Input.PressKey(KeyCode.Escape);
            // Half a second is allowed for Escape to be handled before checking that no exit
            // dialog appeared.
            Wait(0.5f);
            Assert.NotNull(GameObject.Find("DailySpinDialog(Clone)"));
            Assert.Null(GameObject.Find("ExitDialog(Clone)"));
            SpinTheDaysWheel();

            Input.PressKey(KeyCode.Escape);
            // No closes the dialog, and QuitRequested stays false; the later Yes is what sets it.
            Click("NoButton");
            RunUntil(() => GameObject.Find("ExitDialog(Clone)") == null);
            Assert.False(Engine.QuitRequested);
            Input.PressKey(KeyCode.Escape);
            Click("YesButton");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void JackpotBarShowsTheServersJackpotsAndPollsThemEveryTenSeconds()
        {
            // The first poll is captured before start, and next is armed only after start, so it
            // matches a later poll.
            var first = Reply("GetGlobalJackpotData");
            StartAsGuest();
            var next = Reply("GetGlobalJackpotData");
            // Eight seconds in, the ten-second poll must not have come yet; up to 600 more frames
            // are then allowed for it.
            Wait(8);
            Assert.Null(next());
            RunUntil(() => next() != null, 600);
            // A second's wait lets the bar's labels catch up with the reply before they are read.
            Wait(1);
            foreach (var reply in new[] { first(), next() })
            {
                Assert.Equal(new[] { "Mini", "Major", "Best" }, reply.Value.GetProperty("Jackpots").EnumerateArray().Select(j => j.GetProperty("DisplayName").GetString()));
            }
            foreach (var jackpot in next().Value.GetProperty("Jackpots").EnumerateArray())
            {
                Assert.Equal(jackpot.GetProperty("CurrentAmount").GetDouble().ToString("N0"), Shown("JackpotsBar/" + jackpot.GetProperty("DisplayName").GetString()));
            }
            // The jackpots grow between polls, so the first jackpot's amount must be higher in the
            // second reply.
            Assert.True(next().Value.GetProperty("Jackpots")[0].GetProperty("CurrentAmount").GetDouble() > first().Value.GetProperty("Jackpots")[0].GetProperty("CurrentAmount").GetDouble());

            // Stopped and started again within a wait, the polling goes on.
            JackpotManager.Instance.StopPooling();
            // Restarting right after stopping must not leave polling dead: a further reply must
            // still arrive.
            JackpotManager.Instance.StartPolling();
            var again = Reply("GetGlobalJackpotData");
            RunUntil(() => again() != null, 600);
        }
    }
}
