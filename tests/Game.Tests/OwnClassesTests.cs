using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Assets.Scripts;
using Assets.Scripts.Bindings;
using Assets.Scripts.Common.Analytics;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.Infra;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using Assets.Scripts.MessengerPayloads;
using Assets.Scripts.WebServer;
using BRIRENEX.Common.Core;
using BRIRENEX.Common.Messaging;
using BRIRENEX.Common.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The project's own managers and components, driven through the first commit's code that uses them.
    [Collection("Engine")]
    public class OwnClassesTests
    {
        const string MachineReply = @"{""ResultCode"":0,""MachineId"":1,""MachineName"":""Dreamland"",""MaxPaylines"":20,
            ""ReelSymbols"":{""0"":[1,2,3,4,5,6,7,8,9,10]},""WildOrdinal"":9,""ScatterOrdinal"":10,""JackpotOrdinal"":11,
            ""PayLines"":[],""JackpotsData"":[],""MissionData"":[],""EventItemState"":0}";

        static IMessenger Bus { get { return Singleton<IMessenger, Messenger>.Default; } }

        [Fact]
        public void ReelLandsOnTheServerPositionShowingTheCellsTheResultReads()
        {
            Engine.Reset();
            var machine = JsonMapper.Default.ToObject<MachineInfoJson>(MachineReply);
            var strip = machine.ReelSymbols["0"].Select((ordinal, j) => new ReelCellData
            {
                Position = j,
                Ordinal = ordinal,
                Size = new Vector2(150, 150),
                Image = Sprite.Create(new Texture2D(150, 150) { name = "Dreamland_" + ordinal }, new Rect(0, 0, 150, 150), Vector2.zero)
            }).ToList();
            var reelObject = new GameObject("Reel", typeof(RectTransform));
            reelObject.GetComponent<RectTransform>().sizeDelta = new Vector2(150, 450);
            var reel = reelObject.AddComponent<SlotReel>();
            reel.Init(strip);
            var stops = 0;
            reel.OnSpinEnd += () => stops++;

            reel.Spin();
            Engine.Run(1f);
            Assert.True(reel.IsSpinning);
            reel.QuickStop(8);
            reel.QuickStop(8); // a second stop (the Stop button after the staggered stop) is ignored

            var info = JsonMapper.Default.ToObject<SpinResultInfoJson>(@"{""ResultCode"":0,""ReelsPositions"":[8],""LineWins"":[],
                ""TotalWinAmount"":0,""GlobalJackpots"":[],""JackpotsData"":[],""MissionData"":[]}");
            var result = new SpinResultGenerator(machine).CreateSpinResultFromJson(info, 0);
            var shown = Enumerable.Range(0, 3).Select(row => reel.GetImageAtIndex(row).sprite.name);
            Assert.Equal(result.Reels[0].Cells.Skip(1).Take(3).Select(c => c.SymbolName), shown);
            Assert.Equal(new[] { "Dreamland_9", "Dreamland_10", "Dreamland_1" }, shown);
            Assert.Equal(new[] { 9, 10, 1 }, reel.GetCells().Where(c => c.IsVisible).Select(c => c.Data.Ordinal));
            Assert.Equal(1, stops);
            Assert.False(reel.IsSpinning);
        }

        [Fact]
        public void BundleLoadingEndsInTheLobbysFinishedMessageAndOpeningAMachineWaitsForItsSprites()
        {
            Engine.Reset();
            var loaderObject = new GameObject("Loader", typeof(RectTransform));
            loaderObject.AddComponent<CanvasGroup>();
            var maskLoader = loaderObject.AddComponent<MaskLoader>();
            maskLoader.Mask = new GameObject("Mask", typeof(RectTransform)).GetComponent<RectTransform>();
            maskLoader.PercentageText = new GameObject("Percentage").AddComponent<Text>();
            maskLoader.LoadingText = new GameObject("LoadingText").AddComponent<Text>();
            maskLoader.LoadingTextsArray = new List<string> { "Loading" };
            var finished = new List<bool>();
            System.Action<AssetBunblesFinishedLoadingPayload> onFinished = p => finished.Add(p.AfterWaiting);
            Bus.Subscribe(onFinished);
            InitMachinePayload opened = null;
            System.Action<InitMachinePayload> onOpened = p => opened = p;
            Bus.Subscribe(onOpened);
            try
            {
                maskLoader.StartCoroutine(AssetLoader.Instance.Init());
                Engine.Run(0.5f);
                Assert.Equal(new[] { false }, finished);
                Engine.Run(1f);
                Assert.Equal(new[] { false, true }, finished);
                Assert.True(AssetLoader.Instance.IsInitiated);
                Assert.Equal(1f, maskLoader.Value);
                Assert.Contains("dreamland", AssetLoader.Instance.LoadedMachines.Keys);

                var machine = JsonMapper.Default.ToObject<MachineInfoJson>(MachineReply);
                var payload = new InitMachinePayload(machine, 1);
                maskLoader.StartCoroutine(GenericSingleton<MachinesManager>.Instance.LoadMachinesVisualDataFromJson(machine, payload));
                Assert.Null(opened);
                Engine.Run(1f);
                Assert.Same(payload, opened);
                var visuals = GenericSingleton<MachinesManager>.Instance.MachineVisualsFromJson["Dreamland"];
                Assert.Equal("Dreamland_7", visuals.GetSymbolSprite("Dreamland_7").name);
            }
            finally
            {
                Bus.Unsubscribe(onFinished);
                Bus.Unsubscribe(onOpened);
            }
        }

        [Fact]
        public void BalanceBarShowsTheBalanceSetAndAdded()
        {
            Engine.Reset();
            var bar = new GameObject("Balance");
            var text = bar.AddComponent<Text>();
            bar.AddComponent<TextAnimatorComp>();
            bar.AddComponent<BindableCurrency>().BindTo = "CurrentBalance";
            Engine.Step();

            GenericSingleton<MoneySyncManager>.Instance.SetBalance(1000);
            Engine.Run(0.5f);
            Assert.Equal("1,000", text.text);
            GenericSingleton<MoneySyncManager>.Instance.AddBalance(250L);
            Engine.Run(0.5f);
            Assert.Equal("1,250", text.text);
            Assert.Equal(1250d, GenericSingleton<UserDataManager>.Instance.User.CurrentBalance);
        }

        [Fact]
        public void AdminWebServerAnswersOnLoopbackWithTheRequestedPage()
        {
            Engine.Reset();
            var port = FreePort();
            var serverObject = new GameObject("WebServer");
            serverObject.AddComponent<HttpRequestHandlerBehaviour>().Pages = serverObject.AddComponent<WebPages>();
            var server = serverObject.AddComponent<ServerBehaviour>();
            server.Port = port;
            AppSessionProperties.Instance.SessionSpinCount = 3;
            server.StartServer();
            try
            {
                var request = new HttpClient().GetStringAsync("http://127.0.0.1:" + port + "/analytics");
                for (int frame = 0; frame < 300 && !request.IsCompleted; frame++)
                {
                    Engine.Step();
                    System.Threading.Thread.Sleep(10);
                }
                var page = request.Result;
                Assert.StartsWith("<!DOCTYPE html>", page);
                Assert.Contains("href=\"/console\"", page);
                Assert.Contains("Session spins: 3", page);
                Assert.EndsWith("</html>", page.TrimEnd());
            }
            finally
            {
                Object.DestroyImmediate(serverObject);
            }
        }

        [Fact]
        public void MissionsFromTheServerAreShownAndClearedByTheMissionsBar()
        {
            Engine.Reset();
            new GameObject("Missions").AddComponent<MissionsDisplayController>();
            Engine.Step();

            var missions = GenericSingleton<MissionsManager>.Instance;
            missions.UpdateMissions(new[] { new MissionDataJson { TextTitle = "Win {x} coins", GoalValue = 5000, Value = 1200 } }, 0);
            var shown = Object.FindObjectOfType<MissionDIsplay>();
            Assert.Equal(new[] { "Win 5,000 coins", "1,200/5,000" }, shown.GetComponentsInChildren<Text>().Select(t => t.text));

            missions.UpdateMissions(new MissionDataJson[0], 0);
            Engine.Step();
            Assert.Null(Object.FindObjectOfType<MissionDIsplay>());
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
