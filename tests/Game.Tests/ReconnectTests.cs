/*
 * Starts scene 0 with the server address on a closed port so that login fails, then restores the
 * shared test server and retries. It checks that the retry leads to the lobby with the user's
 * balance.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Helpers;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ReconnectTests : SceneTests
    {
        // J32: a failed login offers Retry alone; its Retry hides it and, with the server answering again, reloads scene 0 once: one login more, no
        // exception, and the lobby with the user's balance.
        [Fact]
        public void RetryReloadsSceneOnce()
        {
            // Collects exceptions and guest-login state messages, so any duplicate login or error
            // during the reload shows up in the final comparison.
            var logs = new List<string>();
            Application.LogCallback log = (text, stack, type) =>
            {
                if (type == LogType.Exception || text.StartsWith("### LoginState: GuestLogin")) logs.Add(text);
            };
            Application.logMessageReceived += log;
            // Every scene load rebuilds scene 0, so the reload that Retry starts runs the same
            // setup.
            Engine.SceneBuilder = index => Scene0.Build();
            var settings = LocalSettingsManager.Instance;
            settings.LocalData.RemoteServerAddress = "http://127.0.0.1:1"; // a closed port
            settings.Save();
            Scene0.Build();
            RunUntil(() => GameObject.Find("PositiveSingleButton") != null);
            Assert.Null(GameObject.Find("NegativeButton"));
            // The server address is restored before Retry, so the reload's login reaches it.
            settings.LocalData.RemoteServerAddress = Server;
            settings.Save();
            // probe catches the first user-info request after Retry, and info the next one, whose
            // balance the label must show.
            var probe = Reply("GetBrandUserInfo");
            Click("PositiveSingleButton");
            Assert.Null(GameObject.Find("PositiveSingleButton"));
            RunUntil(() => probe() != null);
            var info = Reply("GetBrandUserInfo");
            RunUntil(() => info() != null);
            // The label is compared against the helper's own formatting of the balance.
            var balance = StringFormatHelper.FormatMoneyOverThreshold(info().Value.GetProperty("CurrentBalance").GetInt64());
            RunUntil(() => GameObject.Find("CurrentBalance") != null && GameObject.Find("CurrentBalance").GetComponent<Text>().text == balance);
            // Two more seconds let any further reload or exception reach the log before it is
            // checked.
            Wait(2);
            Application.logMessageReceived -= log;
            Assert.Equal(new[] { "### LoginState: GuestLogin", "### LoginState: GuestLogin" }, logs);
        }
    }
}
