/*
 * Builds an in-game admin overlay on the main canvas at Start. It starts a web server if a network
 * connection is found, adds HIDE and ADMIN buttons, shows a coloured FPS counter, records every
 * Unity log message into ConsoleLogs and clears any spin cheat. Opening the admin panel stops the
 * SyncManager timer, and closing it starts the timer again. Other code sets a reel result through
 * CheatSpinResult; HasSpinCheat reports it until ResetSpinCheatResult clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.Infra;
using Assets.Scripts.WebServer;
using BRIRENEX.Common.Tasks.Timeout;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers
{
    public class AdminSettingsManager : MonoBehaviour
    {
        public GameObject AdminPanelPrefab;
        public GameObject WebServerPrefab;
        /// <summary>
        /// Null when InitWebServer found no connection, so callers must check it before use.
        /// </summary>
        public ServerBehaviour WebServer
        {
            get
            {
                return _webServer;
            }
        }
        public GameObject AdminPanel
        {
            get
            {
                return _adminPanel;
            }
        }

        private ServerBehaviour _webServer;
        private GameObject _adminPanel;

        private Button _hideAdmin;
        private Button _adminSwitch;

        private int _frameCount;
        private double _deltaTime;
        private double _fps;
        /// <summary>
        /// Averaging windows per second; 2 gives windows of 1/2 = 0.5 s.
        /// </summary>
        private const double FPSUpdateRate = 2;

		/// <summary>
		/// Cleared while HIDE is in effect. The counter keeps updating and colouring but writes
		/// empty text.
		/// </summary>
		private bool _showFPS = true;
        /// <summary>
        /// From InitConsoleLogRecorder on, HandleConsoleLogMessage appends every Unity log message
        /// here; this class only ever adds entries.
        /// </summary>
        public List<ConsoleLogMessage> ConsoleLogs;

        /// <summary>
        /// Counts as a cheat only when it holds exactly three symbols; see HasSpinCheat.
        /// </summary>
        public List<string> ReelSymbolCheat;

        protected void Start()
        {
            InitWebServer();
            GenerateAdminPanel();
            GenerateFPSCounter();
            InitConsoleLogRecorder();
            ResetSpinCheatResult();
        }

        /// <summary>
        /// With no connection the server prefab is never created and _webServer stays null.
        /// </summary>
        private void InitWebServer()
        {
            if (!NetworkConnection.CheckConnection())
            {
                return;
            }
            GameObject webserverObj = Instantiate(WebServerPrefab);

            _webServer = webserverObj.GetComponent<ServerBehaviour>();
            _webServer.StartServer();
        }

        private void GenerateAdminPanel()
        {
            //Instantiate panel
            _adminPanel = Instantiate(AdminPanelPrefab);
            _adminPanel.transform.SetParent(GameManager.Instance.MainCanvas.transform, false);

            //Instantiate hide button
            _hideAdmin = AdvancedLayout.Instance.CreateButtonObject("HIDE", () => {
                // HIDE hides both buttons and the FPS text, then a 4-second UnityTimer brings all
                // three back. The admin panel itself is left as it is.
                _hideAdmin.gameObject.SetActive(false);
                _adminSwitch.gameObject.SetActive(false);
				_showFPS = false;
                UnityTimer adminComeBack = UnityTimer.CreateTimer(() => {
                    _hideAdmin.gameObject.SetActive(true);
                    _adminSwitch.gameObject.SetActive(true);
					_showFPS = true;
                },
                   new TimeSpan(0, 0, 0, 4), false, false);
            adminComeBack.StartTimer();
            }, GameManager.Instance.MainCanvas.gameObject);
            RectTransform hideAdminRectTransform = _hideAdmin.GetComponent<RectTransform>();
            // HIDE sits 100 units above ADMIN, both at x 340 on the main canvas.
            hideAdminRectTransform.sizeDelta = new Vector2(100, 40);
            hideAdminRectTransform.anchoredPosition = new Vector2(340, 100);


            //Instantiate show admin button
            _adminSwitch = AdvancedLayout.Instance.CreateButtonObject("ADMIN", () => {
                // The panel's new active state decides the timer call: stopped while the panel is
                // open, started when it closes.
                _adminPanel.SetActive(!_adminPanel.activeSelf);
                if (_adminPanel.activeSelf)
                {
                    GenericSingleton<SyncManager>.Instance.StopTimer();
                }
                else
                {
                    GenericSingleton<SyncManager>.Instance.StartTimer();
                }
            }, GameManager.Instance.MainCanvas.gameObject);
            RectTransform adminSwitchRectTransform = _adminSwitch.GetComponent<RectTransform>();
            adminSwitchRectTransform.anchoredPosition = new Vector2(340, 0);
        }

        private void GenerateFPSCounter()
        {
            Text fpsTextObject = AdvancedLayout.Instance.CreateTextObject("FPS Counter", GameManager.Instance.MainCanvas.gameObject, TextAnchor.MiddleLeft);
            RectTransform adminSwitchRectTransform = fpsTextObject.GetComponent<RectTransform>();
            adminSwitchRectTransform.anchoredPosition = new Vector2(-340, -210);
            // The coroutine runs once per frame until this object is destroyed or deactivated.
            StartCoroutine(ShowFPS(fpsTextObject));
        }

        private void InitConsoleLogRecorder()
        {
            ConsoleLogs = new List<ConsoleLogMessage>();
            // From here on every Unity log message, including those sent through LogMessage, is
            // appended to ConsoleLogs.
            Application.logMessageReceived += HandleConsoleLogMessage;
        }

        /// <summary>
        /// The type parameter here is UnityEngine.LogType, which Application.logMessageReceived
        /// requires.
        /// </summary>
        void HandleConsoleLogMessage(string message, string stackTrace, LogType type)
        {
           ConsoleLogs.Add(new ConsoleLogMessage(message, stackTrace, type));
        }

        /// <summary>
        /// Counts frames and elapsed time and recomputes the average only once more than 0.5 s has
        /// gathered. Between updates it returns the last value, which stays 0 until the first
        /// window ends.
        /// </summary>
        double GetCurrentFPS()
        {
            _frameCount++;
            _deltaTime += Time.deltaTime;
            // Keeping the remainder instead of zeroing carries any overshoot (less than a window)
            // into the next window. 31 frames over 0.52 s gives about 59.6 FPS and leaves 0.02 s.
            if (_deltaTime > 1 / FPSUpdateRate)
            {
                _fps = _frameCount/_deltaTime;
                _frameCount = 0;
                _deltaTime %= (1 / FPSUpdateRate);
            }
            return _fps;
        }

        IEnumerator ShowFPS(Text fpsTextObject)
        {
            while (true)
            {
                // The cast truncates, so 24.9 becomes 24 and shows red.
                int fps = (int)GetCurrentFPS();
                fpsTextObject.text = String.Empty;
                if(_showFPS)
                {
                    fpsTextObject.text = "FPS: " + fps;
                }
                fpsTextObject.color = Color.green;

                // Colour bands: 35 and above green, 25 to 34 yellow, below 25 red. The red check
                // comes last, so it wins; the initial 0 reading shows red.
                if (fps < 35)
                {
                    fpsTextObject.color = Color.yellow;
                }

                if (fps < 25)
                {
                    fpsTextObject.color = Color.red;
                }

                // Waits for the end of each rendered frame, so GetCurrentFPS runs exactly once per
                // frame, as its frame count assumes.
                yield return new WaitForEndOfFrame();
            }
        }

        public void ResetSpinCheatResult()
        {
            ReelSymbolCheat = null;
        }
        /// <summary>
        /// Stores the caller's list reference, so later changes to that list change the cheat too.
        /// </summary>
        public void CheatSpinResult(List<string> reelSymbols)
        {
            ReelSymbolCheat = reelSymbols;
        }
        public bool HasSpinCheat()
        {
            // Null, or a list of any length other than three, means no cheat.
            return ReelSymbolCheat != null && ReelSymbolCheat.Count == 3;
        }
    }
}
