using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Assets.Scripts;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The game against the server stand-in, started on a free loopback port; scene 0 as the player builds it.
    [Collection("Engine")]
    public class ServerTests : IDisposable
    {
        private static readonly string Server = StartServer();
        private static readonly System.Collections.IList Handlers = (System.Collections.IList)typeof(Messenger)
            .GetField("_subscriptions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Messenger.Default);
        private readonly int _handlers = Handlers.Count;
        private readonly string _sharedPrefs = PlayerPrefs.FilePath;
        private Application.LogCallback _replies;

        // The scene's objects go with the next test's Engine.Reset; their handlers on the message bus go here.
        public void Dispose()
        {
            Application.logMessageReceived -= _replies;
            File.Delete(PlayerPrefs.FilePath);
            PlayerPrefs.FilePath = _sharedPrefs;
            while (Handlers.Count > _handlers)
            {
                Handlers.RemoveAt(_handlers);
            }
        }

        public ServerTests()
        {
            Engine.Reset();
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "ServerTests-" + Guid.NewGuid() + ".txt");
            var settings = LocalSettingsManager.Instance;
            settings.LocalData.RemoteServerAddress = Server;
            settings.Save();
        }

        private static string StartServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => GameServer.Program.Main(new[] { "--port", port.ToString(), "--seed", "1" })) { IsBackground = true }.Start();
            var url = "http://127.0.0.1:" + port;
            using (var client = new HttpClient())
            {
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        client.GetAsync(url + "/").Wait();
                        break;
                    }
                    catch (AggregateException)
                    {
                        Thread.Sleep(50);
                    }
                }
            }
            return url;
        }

        // Runs frames (5 real milliseconds each, so a request times out after 3 s: 600 frames) until the condition holds.
        private static void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 1000 && !done(); i++)
            {
                Engine.Step();
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        // The reply of the next request to that endpoint, as the client logs it.
        private Func<JsonElement?> Reply(string endpoint)
        {
            string reply = null;
            Application.logMessageReceived -= _replies;
            _replies = (text, stack, type) =>
            {
                if (reply == null && text.StartsWith("URL: ") && text.Contains(endpoint)) reply = text.Substring(text.IndexOf("Request result: ") + 16);
            };
            Application.logMessageReceived += _replies;
            return () => reply == null ? (JsonElement?)null : JsonDocument.Parse(reply).RootElement;
        }

        private static void Click(string name)
        {
            RunUntil(() => GameObject.Find(name) != null && GameObject.Find(name).GetComponent<Button>().interactable);
            GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
        }

        // Scene 0 is built once a process (the message bus keeps the handlers of a scene's objects), so one test
        // follows the player: the guest login, the lobby, a machine, a spin.
        [Fact]
        public void GuestLoginThenAWinningSpinAgreeWithTheServersReplies()
        {
            bool finished = false;
            Messenger.Default.Subscribe<LoginManager.LoginFinishedPayload>(p => finished = true);
            var reply = Reply("GetBrandUserInfo");
            Scene0.Build();
            RunUntil(() => finished);

            var users = GenericSingleton<UserDataManager>.Instance;
            var info = reply().Value;
            Assert.Equal(info.GetProperty("CurrentBalance").GetDouble(), users.User.CurrentBalance);
            Assert.Equal(int.Parse(info.GetProperty("CurrentLevelName").GetString()), users.User.Level);

            // A new user's lobby opens with the daily wheel: its spin and collect leave the machines.
            RunUntil(() => !GameManager.Instance.LoaderCanvas.activeSelf);
            Click("DailySpinDialog(Clone)/SpinButton");
            Click("CollectButton");
            Object.FindObjectOfType<LobbyManager>().OnNextSpinWin(1);
            Click("Dreamland");
            Click("ImageBeginners");
            RunUntil(() => GameManager.Instance.Slot != null);

            double before = users.User.CurrentBalance;
            int bet = users.CurrentBet;
            var spinReply = Reply("SpinSlot");
            Click("SpinButton");
            RunUntil(() => spinReply() != null && GameManager.Instance.BottomBar.TotalWonText.text.StartsWith("Line "));

            var spin = spinReply().Value;
            double won = spin.GetProperty("TotalWinAmount").GetDouble();
            var line = spin.GetProperty("LineWins")[0];
            Assert.True(won > 0);
            Assert.Equal(before - bet + won, spin.GetProperty("CurrentBalance").GetDouble());
            Assert.Equal("Line " + line.GetProperty("LineID").GetInt32() + " Wins " + line.GetProperty("WinAmount").GetDouble().ToString("N0"),
                GameManager.Instance.BottomBar.TotalWonText.text);
            RunUntil(() => users.User.CurrentBalance == spin.GetProperty("CurrentBalance").GetDouble());
        }
    }
}
