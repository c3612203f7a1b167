/*
 * Both tests run the game as a guest through the day's wheel and into the Dreamland machine. The
 * first checks the daily wheel cheat's payout against the balance on screen, and then the HIDE and
 * ADMIN buttons. The second fetches each page of the admin web server over HTTP. It then matches
 * those pages against the session, balance, machine, server address and version that the game
 * holds.
 */
using System.Net.Http;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The admin's tools of a development build with its own server address: the lobby's cheats, and from the first
    // machine on, the admin panel's buttons and its web server (on the fixed port 8085).
    public class AdminTests : SceneTests
    {
        [Fact]
        public void TheDailyWheelCheatGivesAWheelAndTheAdminButtonsHideThemselvesAndToggleThePanel()
        {
            StartAsGuest();
            SpinTheDaysWheel();
            // Taken before the cheat's spin, so the shown balance must end at exactly this plus
            // the wheel's win.
            double balance = GenericSingleton<UserDataManager>.Instance.User.CurrentBalance;
            // Called as a function: it gives null until the reply has come, which is why the wait
            // below polls it together with the dialog.
            var cheat = Reply("Cheats/DailyWheel");
            Click("DailySpin");
            RunUntil(() => cheat() != null && GameObject.Find("DailySpinDialog(Clone)") != null);
            double win = WheelWin(cheat().Value);
            SpinTheDaysWheel();
            RunUntil(() => Shown("CurrentBalance") == (balance + win).ToString("N0"));

            OpenMachine("Dreamland");
            Assert.NotNull(GameObject.Find("MainCanvas/ADMIN"));
            Click("MainCanvas/HIDE");
            Assert.Null(GameObject.Find("MainCanvas/HIDE"));
            Assert.Null(GameObject.Find("MainCanvas/ADMIN"));
            Wait(4.5f);
            Assert.NotNull(GameObject.Find("MainCanvas/HIDE"));
            Assert.NotNull(GameObject.Find("MainCanvas/AdminPanelPrefab(Clone)"));
            Click("MainCanvas/ADMIN");
            Assert.Null(GameObject.Find("MainCanvas/AdminPanelPrefab(Clone)"));
            Click("MainCanvas/ADMIN");
            Assert.NotNull(GameObject.Find("MainCanvas/AdminPanelPrefab(Clone)"));
        }

        [Fact]
        public void TheAdminWebServerServesItsPagesFromTheGame()
        {
            // Set up before StartAsGuest, so the guest login that the start sends is the reply
            // caught; its SessionId is what the main page must show.
            var login = Reply("DoGuestAccountLogin");
            StartAsGuest();
            SpinTheDaysWheel();
            OpenMachine("Dreamland");
            using (var client = new HttpClient())
            {
                System.Func<string, string> page = path =>
                {
                    var request = client.GetStringAsync("http://127.0.0.1:8085/" + path);
                    // The request is polled through RunUntil instead of awaited; once it is
                    // complete, reading Result returns at once.
                    RunUntil(() => request.IsCompleted);
                    return request.Result;
                };
                string main = page("main");
                Assert.StartsWith("<!DOCTYPE html>", main);
                Assert.Contains("<p>Session: " + login().Value.GetProperty("SessionId").GetString() + "</p>", main);
                Assert.Contains("<p>Balance: " + GenericSingleton<UserDataManager>.Instance.User.CurrentBalance + "</p>", main);
                Assert.Contains("<p>Machine: Dreamland</p>", main);
                Assert.Equal(main, page(""));
                Assert.Contains("<p>Session spins: 0</p>", page("analytics"));
                Assert.Contains("SlotManager init", page("console"));
                Assert.Contains("RemoteServerAddress: " + Server, page("gamedata"));
                // The scene page lists objects one per line inside pre: CoroutineHelper first,
                // then Managers, then any number of lines ending with MainSceneObjectsHolder.
                Assert.Matches("<pre>CoroutineHelper\nManagers\n(.*\n)*MainSceneObjectsHolder\n", page("scene"));
                Assert.Contains("Version: " + Application.version, page("bugreport"));
            }
        }
    }
}
