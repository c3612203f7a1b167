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
using Xunit;

namespace Game.Tests
{
    // The game against the server stand-in, started on a free loopback port; scene 0 as the player builds it.
    [Collection("Engine")]
    public class ServerTests
    {
        private static readonly string Server = StartServer();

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

        // Runs frames (each a few real milliseconds, for the replies to come in) until the condition holds.
        private static void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 1000 && !done(); i++)
            {
                Engine.Step();
                Thread.Sleep(2);
            }
            Assert.True(done());
        }

        [Fact]
        public void GuestLoginReachesItsEndWithTheServersBalanceAndLevel()
        {
            bool finished = false;
            string reply = null;
            Messenger.Default.Subscribe<LoginManager.LoginFinishedPayload>(p => finished = true);
            Application.LogCallback replies = (text, stack, type) =>
            {
                if (text.Contains("GetBrandUserInfo")) reply = text.Substring(text.IndexOf("Request result: ") + 16);
            };
            Application.logMessageReceived += replies;
            Scene0.Build();
            RunUntil(() => finished);
            Application.logMessageReceived -= replies;

            var users = GenericSingleton<UserDataManager>.Instance;
            var info = JsonDocument.Parse(reply).RootElement;
            Assert.Equal(info.GetProperty("CurrentBalance").GetDouble(), users.User.CurrentBalance);
            Assert.Equal(int.Parse(info.GetProperty("CurrentLevelName").GetString()), users.User.Level);

            // The lobby opens: the loader goes, the tiles of the machines open at this level are interactable.
            RunUntil(() => !GameManager.Instance.LoaderCanvas.activeSelf);
            Assert.True(GameObject.Find("Dreamland").GetComponent<UnityEngine.UI.Button>().interactable);
        }
    }
}
