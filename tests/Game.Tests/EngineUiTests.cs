using System.Collections.Generic;
using Assets.Dialogs.SettingsDialog.Scripts;
using Assets.Scripts.Managers;
using UnityEngine;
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
        public void SettingsRateUsOpensTheStorePageWhenItsAnimationEnds()
        {
            var game = Lobby();
            var urls = new List<string>();
            Application.LogCallback opened = (message, stack, type) =>
            {
                if (message.StartsWith("Application.OpenURL: ")) urls.Add(message);
            };
            Application.logMessageReceived += opened;
            game.TopBar.OnSettingsPress();
            Engine.Run(0.2f);
            var dialog = Object.FindObjectOfType<SettingsDialog>();
            Assert.Equal("Version: " + Application.version, dialog.VersionText.text);

            dialog.OnRateUsPress();
            Engine.Run(0.5f);
            Assert.Empty(urls);
            Engine.Run(1f);
            Application.logMessageReceived -= opened;
            Assert.Equal(new[] { "Application.OpenURL: market://details?id=" + Application.identifier }, urls);
        }
    }
}
