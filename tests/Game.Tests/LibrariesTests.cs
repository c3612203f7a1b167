using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.Scripts.Managers;
using Assets.Scripts.Network;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // ApiHandler's requests as the game makes them: a WWW download turned into a promise (RSG), its reply handled in
    // the chain and handed to the caller's Then, a failure handed to the caller's Catch. And the store's purchases
    // (Prime31) as BillingXpinatorManager makes them: only a paid one is reported to the server.
    [Collection("Engine")]
    public class LibrariesTests : IDisposable
    {
        private readonly HttpListener _server = new HttpListener();
        private string _query;
        private string _report;

        public LibrariesTests()
        {
            Engine.Reset();
            new GameObject("CoroutineHelper").AddComponent<CoroutineHelper>();

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server.Prefixes.Add(address + "/");
            _server.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            var settings = LocalSettingsManager.Instance.LocalData;
            settings.RemoteServerAddress = address;
            LocalSettingsManager.Instance.Save();
        }

        // Answers the daily bonus with a reply, never answers "Slow", and answers anything else with 404.
        private void Serve()
        {
            try
            {
                while (true)
                {
                    var context = _server.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    if (path.EndsWith("/Slow"))
                    {
                        continue;
                    }
                    if (path == "/" + ApiHandler.MOBILE_PAYMENT)
                    {
                        _report = context.Request.Url.Query;
                    }
                    else if (path == "/" + ApiHandler.PROCESS_DAILY_BONUS)
                    {
                        _query = context.Request.Url.Query;
                        byte[] reply = Encoding.UTF8.GetBytes("{\"ResultCode\":0,\"AmountWon\":250.5,\"Balance\":1250}");
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            _server.Close();
        }

        private static void RunUntil(Func<bool> done, int frames = 300)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                Engine.Step();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void ReplyReachesTheCallersThenAndAFailedOrLateRequestItsCatch()
        {
            ProcessDailyBonusJson bonus = null;
            ApiHandler.Get<ProcessDailyBonusJson>(ApiHandler.PROCESS_DAILY_BONUS, new ParamList { { "sessionid", "s1" } })
                .Then(result => bonus = result);
            RunUntil(() => bonus != null);
            Assert.NotNull(bonus);
            Assert.Equal(250.5, bonus.AmountWon);
            Assert.Equal(1250, bonus.Balance);
            Assert.Equal("?sessionid=s1", _query);

            bool handled = false;
            Exception failure = null;
            ApiHandler.Get<ProcessDailyBonusJson>("BestJackpot/Missing")
                .Then(result => handled = true)
                .Catch(ex => failure = ex);
            RunUntil(() => failure != null);
            Assert.False(handled);
            Assert.Contains("404", failure.Message);

            failure = null;
            ApiHandler.Get<ProcessDailyBonusJson>("BestJackpot/Slow", null, 2f)
                .Then(result => handled = true)
                .Catch(ex => failure = ex);
            Engine.Run(1.9f);
            Assert.Null(failure);
            Engine.Run(0.2f);
            Assert.IsType<TimeoutException>(failure);
            Assert.False(handled);
        }

        [Fact]
        public void PurchaseEndsUnpaidAndUnreportedUnlessTheTestLetsItThrough()
        {
            var billing = new GameObject("BillingXpinatorManager").AddComponent<BillingXpinatorManager>();
            billing.InitBilling();
            UserDataManager.Instance.SessionId = "s1";
            // The method the store dialog's buy buttons call.
            MethodInfo buy = typeof(BillingXpinatorManager).GetMethod("ClickedBuyPackage", BindingFlags.NonPublic | BindingFlags.Instance);

            buy.Invoke(billing, new object[] { "coins_1", 1000L });
            RunUntil(() => _report != null, 50);
            Assert.Null(_report);

            IAP.SucceedNextPurchase();
            buy.Invoke(billing, new object[] { "coins_1", 1000L });
            RunUntil(() => _report != null);
            Assert.Contains("paymentCode=coins_1", _report);
            Assert.Contains("sessionid=s1", _report);
            Assert.Matches("mobilePaymentId=[0-9a-f]{32}", _report);
        }
    }
}
