/*
 * Connects a web server's request thread to Unity's main thread. Handle receives a request path
 * and a response writer. Under the shared lock it queues closures that write the doctype, header
 * and sidebar, then a page chosen by the first path segment, then the closing tag, and finally
 * close the writer. Update runs on the main thread and swaps out the queue under the same lock. It
 * then runs the closures in order, so page content is produced and written only on that thread.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

namespace Assets.Scripts.WebServer
{
    public class HttpRequestHandlerBehaviour : MonoBehaviour
    {
        /// <summary>
        /// These values match the first segment after the leading slash, such as "scene" in
        /// "/scene".
        /// </summary>
        private const string MainPageCmd = "main";
        private const string SceneViewPageCmd = "scene";
        private const string AnalyticsPageCmd = "analytics";
        private const string ConsolePageCmd = "console";
        private const string GameDataPageCmd = "gamedata";
        private const string BugReportPageCmd = "bugreport";

        /// <summary>
        /// The closures read Pages when they run, so it must be assigned before queued actions
        /// execute.
        /// </summary>
        public WebPages Pages;
        
        private List<Action> _actionQueue = new List<Action>();
        private readonly object _queueLock = new object();

        private void Update()
        {
            if (null == _actionQueue || _actionQueue.Count <= 0)
            {
                return;
            }

            // The server's thread adds to the queue: this frame's actions are taken from it at once.
            List<Action> actions;
            // The lock covers only the swap, and the actions run after it is released, so Handle
            // is not held up while pages are generated.
            lock (_queueLock)
            {
                actions = _actionQueue;
                _actionQueue = new List<Action>();
            }

            for (int i = 0; i < actions.Count; ++i)
            {
                Action current = actions[i];
                // Each action is guarded on its own. If a page write fails, the later closing
                // action still runs and closes the response.
                try
                {
                    current();
                }
                catch (Exception ex)
                {
                    LogMessage.LogCaughtException("Action invoke failed. Reason:\n" + ex.Message, ex.StackTrace);
                }
            }
        }
        
        public void Handle(string requestUri, StreamWriter response)
        {
            // A request's actions go in whole, while Update is not taking them.
            lock (_queueLock)
            {
                try
                {
                    _actionQueue.Add(() =>
                    {
                        response.WriteLine("<!DOCTYPE html>");
                        response.WriteLine(Pages.GetHeader());
                        response.WriteLine(Pages.GetSideBar());
                    });
                
                    // A path without "/" gets only the header, the sidebar and the closing tag.
                    if (requestUri.Contains("/"))
                    {
                        // "/scene/x" splits into "", "scene" and "x", so the command is "scene".
                        // "/" gives an empty command and falls to the main page.
                        string[] parts = requestUri.Split(new[] { "/" }, StringSplitOptions.None);
                        string command = parts[1];
                        switch (command)
                        {
                            case MainPageCmd:
                                _actionQueue.Add(() =>
                                {
                                    response.WriteLine(Pages.GetMainPage());
                                });
                                break;
                        
                            case SceneViewPageCmd:
                                _actionQueue.Add(() =>
                                {
                                    response.WriteLine(Pages.GetSceneViewPage());
                        
                                });
                                break;
                        
                            case AnalyticsPageCmd:
                                _actionQueue.Add(() =>
                                {
                                    response.WriteLine(Pages.GetAnalyticsPage());
                                });
                                break;
                        
                            case ConsolePageCmd:
                                _actionQueue.Add(() =>
                                {
                                    response.WriteLine(Pages.GetConsolePage());
                                });
                                break;
                        
                            case GameDataPageCmd:
                                _actionQueue.Add(() =>
                                {
                                    response.WriteLine(Pages.GetGameDataPage());
                                });
                                break;
                        
                            case BugReportPageCmd:
                                _actionQueue.Add(() =>
                                {
                                    response.WriteLine(Pages.GetBugReportPage());
                                });
                                break;

                            default:
                                _actionQueue.Add(() =>
                                {
                                    response.WriteLine(Pages.GetMainPage());
                                });
                                break;
                        }
                    }
                
                    // The finally block closes the writer even if writing the closing tag throws.
                    _actionQueue.Add(() =>
                    {
                        try
                        {
                            response.WriteLine("</html>");
                        }
                        finally
                        {
                            response.Close();
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Failures while queueing are logged and not rethrown to the server thread.
                    LogMessage.LogCaughtException(ex.Message, ex.StackTrace);
                }
            }
        }
    }
}
