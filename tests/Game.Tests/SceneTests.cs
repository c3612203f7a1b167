using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Assets.Scripts;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Messaging;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The base of the tests that play the game: scene 0 as the player builds it, against the server stand-in started
    // once on a free loopback port, with a PlayerPrefs file and a device id (so a new user) of each test's own.
    [Collection("Engine")]
    public abstract class SceneTests : IDisposable
    {
        protected static readonly string Server = StartServer();
        private static readonly System.Collections.IList Handlers = (System.Collections.IList)typeof(Messenger)
            .GetField("_subscriptions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Messenger.Default);
        private readonly int _handlers = Handlers.Count;
        private readonly string _sharedPrefs = PlayerPrefs.FilePath;
        private readonly System.Collections.Generic.List<Application.LogCallback> _replies = new System.Collections.Generic.List<Application.LogCallback>();

        protected SceneTests()
        {
            Engine.Reset();
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid() + ".txt");
            SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
            // The user's data outlives a test's scene (a static singleton): the bet starts at the least, as at a start.
            GenericSingleton<UserDataManager>.Instance.CurrentBetIndex = 0;
            // Nobody is signed in to Facebook at a start.
            typeof(AccessToken).GetProperty("CurrentAccessToken").SetValue(null, null);
            var settings = LocalSettingsManager.Instance;
            settings.LocalData.RemoteServerAddress = Server;
            settings.Save();
        }

        // The scene's objects go with the next test's Engine.Reset; their handlers on the message bus go here.
        public void Dispose()
        {
            _replies.ForEach(r => Application.logMessageReceived -= r);
            File.Delete(PlayerPrefs.FilePath);
            PlayerPrefs.FilePath = _sharedPrefs;
            RemoveHandlers();
        }

        private void RemoveHandlers()
        {
            while (Handlers.Count > _handlers)
            {
                Handlers.RemoveAt(_handlers);
            }
        }

        // Points the game at a server stand-in of the test's own, on the usual data file changed by edit.
        protected static void UseServer(Action<JsonNode> edit)
        {
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServerData.json")));
            edit(data);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, data.ToJsonString());
            var settings = LocalSettingsManager.Instance;
            settings.LocalData.RemoteServerAddress = StartServer("--data", file);
            settings.Save();
            File.Delete(file);
        }

        private static string StartServer(params string[] args)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => GameServer.Program.Main(new[] { "--port", port.ToString(), "--seed", "1" }.Concat(args).ToArray())) { IsBackground = true }.Start();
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
        protected static void RunUntil(Func<bool> done, int frames = 1000)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                Engine.Step();
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        // Runs the frames of that much game time.
        protected static void Wait(float seconds)
        {
            for (float t = 0; t < seconds; t += Engine.FrameTime)
            {
                Engine.Step();
                Thread.Sleep(5);
            }
        }

        // The reply of the next request to that endpoint, as the client logs it.
        protected Func<JsonElement?> Reply(string endpoint)
        {
            string reply = null;
            Application.LogCallback replies = (text, stack, type) =>
            {
                if (reply == null && text.StartsWith("URL: ") && text.Contains(endpoint)) reply = text.Substring(text.IndexOf("Request result: ") + 16);
            };
            _replies.Add(replies);
            Application.logMessageReceived += replies;
            return () => reply == null ? (JsonElement?)null : JsonDocument.Parse(reply).RootElement;
        }

        // The text of the active label of that name or path (null while there is none).
        protected static string Shown(string name)
        {
            var label = GameObject.Find(name);
            return label == null ? null : label.GetComponent<Text>().text;
        }

        // Waits for the active object of that name or path (as the player's click finds it) to have an interactable
        // Button, then clicks it, as a user does: on a frame drawn (after the Start of what has just appeared).
        protected static void Click(string name)
        {
            Engine.Step();
            RunUntil(() => GameObject.Find(name) != null && GameObject.Find(name).GetComponent<Button>() != null
                && GameObject.Find(name).GetComponent<Button>().interactable);
            GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
            Engine.Step();
        }

        // Scene 0 built, the guest's login finished and the loader gone: the lobby (a new user's opens with the
        // daily wheel, which the caller spins or leaves).
        protected static void StartAsGuest()
        {
            bool finished = false;
            Messenger.Default.Subscribe<LoginManager.LoginFinishedPayload>(p => finished = true);
            Scene0.Build();
            RunUntil(() => finished);
            RunUntil(() => !GameManager.Instance.LoaderCanvas.activeSelf);
        }

        // The new user's wheel of the day, which the lobby opens with, spun (again after each ticket) and collected.
        protected static void SpinTheDaysWheel()
        {
            Click("DailySpinDialog(Clone)/SpinButton");
            RunUntil(() => GameObject.Find("JackpotGameWinDialog(Clone)/CollectButton") != null, 3000);
            Click("CollectButton");
            RunUntil(() => GameObject.Find("DailySpinDialog(Clone)") == null);
        }

        // A guest's hourly bonus asks to sign in to Facebook: signed in as a new test user of the Facebook stand-in.
        protected static void SignInToFacebookFromTheHourlyBonus()
        {
            string id = Environment.GetEnvironmentVariable(FB.TestUserIdVariable), token = Environment.GetEnvironmentVariable(FB.TestUserTokenVariable);
            try
            {
                Environment.SetEnvironmentVariable(FB.TestUserIdVariable, "fb" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable(FB.TestUserTokenVariable, "token");
                Click("CollectHourlyBonusButton");
                Click("FB_Log_In_1(Clone)/SignInButton");
                RunUntil(() => GameObject.Find("FB_Log_In_1(Clone)") == null && !GameManager.Instance.LoaderCanvas.activeSelf);
            }
            finally
            {
                Environment.SetEnvironmentVariable(FB.TestUserIdVariable, id);
                Environment.SetEnvironmentVariable(FB.TestUserTokenVariable, token);
            }
        }

        // The machine of that name opened from the lobby at the Beginner tier.
        protected static void OpenMachine(string name)
        {
            Click(name);
            Click("ImageBeginners");
            RunUntil(() => GameManager.Instance.Slot != null && GameManager.Instance.Slot.gameObject.activeInHierarchy);
        }

        // Disco, open from level 2 (the LevelUp cheat, told by a first spin at the least bet), whose first spin the
        // NextSpinWin cheat of that win type makes.
        protected static void OpenDisco(int winType)
        {
            Click("Cheats/LevelUp");
            OpenMachine("Dreamland");
            Click("SpinButton");
            Click("StrengthGameWinDialog(Clone)/CloseButton");
            Click("BackButton");
            Object.FindObjectOfType<LobbyManager>().OnNextSpinWin(winType);
            OpenMachine("Disco");
        }

        // The coins a reply's daily wheels (DailyWheel) land on.
        protected static double WheelWin(JsonElement reply)
        {
            return reply.GetProperty("DailyWheel").EnumerateArray()
                .Sum(w => w.GetProperty("AvailableElements")[w.GetProperty("SelectedIndex").GetInt32()].GetProperty("Value").GetDouble());
        }

        // A second start of the game, as the app's next launch: a new scene 0 with the PlayerPrefs saved so far.
        protected void Restart()
        {
            Engine.Reset();
            RemoveHandlers();
            StartAsGuest();
        }
    }
}
