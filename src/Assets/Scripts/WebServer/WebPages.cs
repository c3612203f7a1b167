/*
 * Builds the admin pages as HTML strings from live game state. Each page method reads singletons
 * or the active scene, and Page, AppendObject and ConsoleText shape the text before Encode escapes
 * it. Nothing is cached, so every call shows the state at that moment. The page methods return
 * only a body element; GetHeader and GetSideBar supply the head and navigation separately.
 */
using System.Net;
using System.Text;
using Assets.Scripts.Common.Analytics;
using Assets.Scripts.Infra;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.WebServer
{
    /// <summary>
    /// The admin web server's pages, read from the running game.
    /// </summary>
    public class WebPages : MonoBehaviour
    {
        public string GetHeader()
        {
            return "<head><meta charset=\"utf-8\"><title>Admin</title></head>";
        }

        public string GetSideBar()
        {
            return "<nav><a href=\"/main\">Main</a> | <a href=\"/scene\">Scene</a> | <a href=\"/analytics\">Analytics</a> | " +
                   "<a href=\"/console\">Console</a> | <a href=\"/gamedata\">Game data</a> | <a href=\"/bugreport\">Bug report</a></nav>";
        }

        public string GetMainPage()
        {
            var userData = GenericSingleton<UserDataManager>.Instance;
            // A null CurrentMachine is shown as lobby instead of a machine name.
            var machine = GenericSingleton<MachinesManager>.Instance.CurrentMachine;
            return Page("Main",
                "Version: " + Application.version,
                "Session: " + userData.SessionId,
                "Level: " + userData.User.Level,
                "Balance: " + userData.User.CurrentBalance,
                "XP: " + userData.User.CurrentXP,
                "Machine: " + (machine != null ? machine.MachineName : "lobby"));
        }

        /// <summary>
        /// The scene's objects, root by root, one a line, indented by depth.
        /// </summary>
        public string GetSceneViewPage()
        {
            var text = new StringBuilder();
            // Only the active scene is walked, so objects in other loaded scenes, including
            // DontDestroyOnLoad ones, are not listed.
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                AppendObject(text, root.transform, 0);
            }
            // The whole tree is encoded at once, so names containing < or & show literally inside
            // the pre block.
            return "<body><h1>Scene</h1><pre>" + Encode(text.ToString()) + "</pre></body>";
        }

        public string GetAnalyticsPage()
        {
            var session = AppSessionProperties.Instance;
            return Page("Analytics",
                "Session spins: " + session.SessionSpinCount,
                "Session credits spent: " + session.SessionCreditsSpent,
                "Session credits won: " + session.SessionCreditsWon,
                "Session credits bought: " + session.SessionCreditsBought,
                "Session purchases: " + session.SessionPurchaseCount,
                "Session bonus collected: " + session.SessionBonusCollectedSum);
        }

        public string GetConsolePage()
        {
            // Passing false lists every logged message; GetBugReportPage passes true to list
            // errors only.
            return "<body><h1>Console</h1><pre>" + Encode(ConsoleText(false)) + "</pre></body>";
        }

        public string GetGameDataPage()
        {
            return "<body><h1>Game data</h1><pre>" + Encode(GenericSingleton<LocalSettingsManager>.Instance.LocalData.ToString()) + "</pre></body>";
        }

        /// <summary>
        /// The errors and exceptions logged so far, with their stack traces, ready to paste.
        /// </summary>
        public string GetBugReportPage()
        {
            return "<body><h1>Bug report</h1><pre>" + Encode("Version: " + Application.version + "\n" + ConsoleText(true)) + "</pre></body>";
        }

        private static string ConsoleText(bool errorsOnly)
        {
            var text = new StringBuilder();
            // With no GameManager or no admin settings, the text stays empty and the page shows an
            // empty pre block.
            var admin = GameManager.Instance != null ? GameManager.Instance.AdminSettings : null;
            if (admin != null && admin.ConsoleLogs != null)
            {
                foreach (var log in admin.ConsoleLogs)
                {
                    // Only Error and Exception count as errors. Warnings, asserts and plain logs
                    // are left out of the bug report, and on the console page they appear without
                    // a stack trace.
                    var isError = log.Type == LogType.Error || log.Type == LogType.Exception;
                    if (errorsOnly && !isError)
                    {
                        continue;
                    }
                    // For example, an exception entry prints as [Exception] followed by its
                    // message, with its stack trace on the lines after it.
                    text.AppendLine(string.Format("[{0}] {1}", log.Type, log.Message));
                    if (isError)
                    {
                        text.AppendLine(log.StackTrace);
                    }
                }
            }
            return text.ToString();
        }

        private static void AppendObject(StringBuilder text, Transform item, int depth)
        {
            // Indentation is two spaces per level: a root has none and its grandchild has four.
            // activeSelf tags only objects switched off themselves, so children of an inactive
            // parent get no tag.
            text.Append(' ', depth * 2).AppendLine(item.name + (item.gameObject.activeSelf ? string.Empty : " (inactive)"));
            foreach (Transform child in item)
            {
                AppendObject(text, child, depth + 1);
            }
        }

        private static string Page(string title, params string[] lines)
        {
            // Each line becomes its own encoded paragraph, in the order the lines are given.
            var body = new StringBuilder("<body><h1>" + title + "</h1>");
            foreach (var line in lines)
            {
                body.Append("<p>" + Encode(line) + "</p>");
            }
            return body.Append("</body>").ToString();
        }

        private static string Encode(string text)
        {
            // HtmlEncode escapes <, >, & and quotes, so logged text shows as text rather than as
            // markup.
            return WebUtility.HtmlEncode(text);
        }
    }
}
