using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Assets.Dialogs.ErrorDialog.Scripts;
using Assets.Dialogs.QuitGameDialog.Scripts;
using Assets.Dialogs.SettingsDialog.Scripts;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The UI, web and asset parts of the engine stand-in, reached through the game's own classes.
    [Collection("Engine")]
    public class EngineUiTests
    {
        public EngineUiTests()
        {
            Engine.Reset();
        }

        // A local server that answers one GET with the bytes given.
        private static string Serve(byte[] body)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                var context = listener.GetContext();
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                listener.Stop();
            });
            return "http://127.0.0.1:" + port + "/";
        }

        private static void RunUntil(System.Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Engine.Step();
                Thread.Sleep(10);
            }
        }

        // The first scene's managers, built as the engine builds a scene: GameManager with its
        // references filled, in the lobby (loader and machine hidden), and the input manager.
        private static GameManager Lobby()
        {
            var scene = new GameObject("Scene", typeof(RectTransform));
            scene.SetActive(false);
            var game = (GameManager)Prefabs.AddComponent(scene, typeof(GameManager));
            game.ManagerCanvas.tag = "ManagerCanvas";
            game.LoaderCanvas.SetActive(false);
            game.MainSceneObjectsHolder.SetActive(false);
            scene.AddComponent<HardwareInputManager>();
            scene.AddComponent<ErrorManager>();
            scene.SetActive(true);
            Engine.Step();
            return game;
        }

        [Fact]
        public void EscapeInTheLobbyOpensTheQuitDialogWhoseYesQuits()
        {
            Lobby();
            Engine.Run(0.5f);
            Assert.Null(Object.FindObjectOfType<QuitGameDialog>());

            Input.PressKey(KeyCode.Escape);
            Engine.Run(0.2f);
            var dialog = Object.FindObjectOfType<QuitGameDialog>();
            Assert.Equal("ExitDialog(Clone)", dialog.name);

            Assert.False(Engine.QuitRequested);
            dialog.OnYesButton();
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void WarningOpensTheErrorDialogShowingItsMessageAndButtonTexts()
        {
            Lobby();
            ErrorManager.DisplayWarning("A newer version is out", positiveButtonText: "UPDATE", negativeButtonText: "Later");
            Engine.Run(0.2f);

            var dialog = Object.FindObjectOfType<ErrorDialog>();
            Assert.Equal("A newer version is out", dialog.Content.text);
            Assert.Equal("UPDATE", dialog.PositiveButton.GetComponentInChildren<Text>().text);
            Assert.Equal("Later", dialog.NegativeButton.GetComponentInChildren<Text>().text);
            Assert.Equal("WarningPrefab(Clone)", dialog.TitlePlaceholder.GetChild(0).name);
        }

        [Fact]
        public void SettingsRateUsOpensTheStorePageWhenItsAnimationEnds()
        {
            var game = Lobby();
            var urls = new List<string>();
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (message.StartsWith("Application.OpenURL: ")) urls.Add(message);
            };
            game.TopBar.OnSettingsPress();
            Engine.Run(0.2f);
            var dialog = Object.FindObjectOfType<SettingsDialog>();
            Assert.Equal("Version: " + Application.version, dialog.VersionText.text);

            dialog.OnRateUsPress();
            Engine.Run(0.5f);
            Assert.Empty(urls);
            Engine.Run(1f);
            Assert.Equal(new[] { "Application.OpenURL: market://details?id=" + Application.identifier }, urls);
        }

        [Fact]
        public void ImageDownloaderPutsTheDownloadedPictureOnTheImageAtItsSize()
        {
            // The head of a 256x64 PNG: the signature and the IHDR chunk.
            var png = new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 1, 0, 0, 0, 0, 64, 8, 6, 0, 0, 0 };
            var url = Serve(png);
            var banner = new GameObject("Banner");
            var downloader = banner.AddComponent<ImageDownloader>();
            var image = banner.AddComponent<Image>();

            downloader.StartCoroutine(downloader.DownloadImageEnumerator(url + "banner.png", image));
            Assert.Null(image.sprite);
            RunUntil(() => image.sprite != null);

            Assert.Equal(new Rect(0, 0, 256, 64), image.sprite.rect);
            Assert.Equal(256, image.sprite.texture.width);
        }
    }
}
