/*
 * Runs a local HttpListener on a free loopback port and points the game's saved server address at
 * it. It then checks that a typed ApiHandler.Get request reaches that listener with its parameters
 * as a query string, and that the parsed reply arrives in the caller's Then. The constructor
 * resets the engine and adds a CoroutineHelper before any request is made. The background Serve
 * loop records the query it received, and RunUntil steps the engine until the promise resolves.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Assets.Scripts.Managers;
using Assets.Scripts.Network;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // ApiHandler's requests as the game makes them: a WWW download turned into a promise (RSG), its reply handled in
    // the chain and handed to the caller's Then.
    [Collection("Engine")]
    public class LibrariesTests : IDisposable
    {
        private readonly HttpListener _server = new HttpListener();
        private string _query;

        public LibrariesTests()
        {
            Engine.Reset();
            new GameObject("CoroutineHelper").AddComponent<CoroutineHelper>();

            // Port 0 makes the system choose a free port, which is read back from LocalEndpoint;
            // the probe is then stopped so the HttpListener can bind the same port.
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

        // Answers the daily bonus with a reply, and anything else with 404.
        private void Serve()
        {
            try
            {
                while (true)
                {
                    // GetContext blocks until a request arrives; once Dispose closes the listener
                    // it throws, and the catches below end the thread quietly.
                    var context = _server.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    if (path == "/" + ApiHandler.PROCESS_DAILY_BONUS)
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

        private static void RunUntil(Func<bool> done, int frames = 1000)
        {
            // Stops as soon as done holds or after frames steps, about 10 s at the default of 1000
            // with the 10 ms sleep; running out does not fail, so callers assert afterwards.
            for (int i = 0; i < frames && !done(); i++)
            {
                Engine.Step();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void ReplyReachesTheCallersThen()
        {
            ProcessDailyBonusJson bonus = null;
            ApiHandler.Get<ProcessDailyBonusJson>(ApiHandler.PROCESS_DAILY_BONUS, new ParamList { { "sessionid", "s1" } })
                .Then(result => bonus = result);
            RunUntil(() => bonus != null);
            Assert.NotNull(bonus);
            Assert.Equal(250.5, bonus.AmountWon);
            Assert.Equal(1250, bonus.Balance);
            // Only one parameter was sent, so the query is exactly that one pair.
            Assert.Equal("?sessionid=s1", _query);
        }
    }
}
