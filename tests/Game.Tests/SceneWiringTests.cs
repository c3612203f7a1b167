using System.Collections.Generic;
using System.Linq;
using Assets.Dialogs.Base.Scripts;
using Assets.Scripts;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // What scene 0 and its prefabs wire: the buttons, lights and texts that the jobs start from.
    public class SceneWiringTests : SceneTests
    {
        // J21, J7, J10: a new player's lobby has no back button; the tier chooser keeps High and Best (levels 5 and 10)
        // locked, and a failed request for the machine gives the lobby back; in the machine the fast button lights and the reels stop within fast mode's 1 s of the spin's reply.
        [Fact]
        public void LobbyTiersAndFastMode()
        {
            StartAsGuest();
            Assert.False(GameManager.Instance.TopBar.BackButton.activeInHierarchy);
            SpinTheDaysWheel();
            Click("Dreamland");
            RunUntil(() => GameObject.Find("HighButton") != null);
            Assert.False(GameObject.Find("HighButton").GetComponent<Button>().interactable);
            Assert.False(GameObject.Find("BestButton").GetComponent<Button>().interactable);
            // The machine's request failing (the server gone), the loader gives way to the lobby, whose tile opens it again.
            var settings = LocalSettingsManager.Instance;
            settings.LocalData.RemoteServerAddress = "http://127.0.0.1:1"; // a closed port
            settings.Save();
            Click("ImageBeginners");
            RunUntil(() => GameManager.Instance.LobbyCanvas.activeSelf && !GameManager.Instance.LoaderCanvas.activeSelf);
            settings.LocalData.RemoteServerAddress = Server;
            settings.Save();
            Click("Dreamland");
            Click("ImageBeginners");
            RunUntil(() => GameManager.Instance.Slot != null);

            var bar = GameManager.Instance.BottomBar;
            Assert.False(bar.FastButtonLight.activeSelf || bar.FreeSpin_FastButtonLight.activeSelf);
            Click("FastButton");
            Assert.True(bar.FastButtonLight.activeSelf);
            var spin = Reply("SpinSlot");
            Click("BottomBar/SpinButton");
            RunUntil(() => spin() != null);
            float replied = Time.time;
            RunUntil(() => GameManager.Instance.Slot.Reels.All(r => !r.IsSpinning));
            Assert.InRange(Time.time - replied, 0.9f, 1.5f);
        }

        // J31: the settings open after a dialog whose prefab can't be loaded; the sliders set the sound and music volumes, within
        // 0..1; rate-us opens the store page after its animation, support a mail to support.
        [Fact]
        public void SettingsVolumesRateUsAndSupport()
        {
            var opened = new List<string>();
            Application.LogCallback log = (text, stack, type) =>
            {
                if (text.StartsWith("Application.OpenURL: ")) opened.Add(text.Substring(21));
            };
            Application.logMessageReceived += log;
            StartAsGuest();
            SpinTheDaysWheel();
            DialogManager.Instance.ShowNewDialog(new GenericOpenDialogPayload(DialogPriority.Normal, "NoSuchDialog"));
            Click("SettingsButton");
            RunUntil(() => GameObject.Find("SoundVolume") != null && GameObject.Find("SoundVolume").GetComponent<Slider>().value == 1);
            GameObject.Find("SoundVolume").GetComponent<Slider>().value = 0.25f;
            GameObject.Find("MusicVolume").GetComponent<Slider>().value = 0.75f;
            Assert.Equal(0.25f, GameManager.Instance.Sound.SoundVolume);
            Assert.Equal(0.75f, GameManager.Instance.Sound.MusicVolume);
            GameObject.Find("MusicVolume").GetComponent<Slider>().value = 1.5f;
            Assert.Equal(1f, GameManager.Instance.Sound.MusicVolume);

            Click("RateUsButton");
            Assert.Empty(opened);
            RunUntil(() => opened.Count == 1);
            Click("SupportButton");
            Application.logMessageReceived -= log;
            Assert.StartsWith("market://details?id=", opened[0]);
            Assert.StartsWith("mailto:", opened[1]);
        }

        // J2: a start with a saved Facebook id and no Facebook user shows the warning.
        [Fact]
        public void SavedFacebookIdWithoutAUserShowsTheWarning()
        {
            PlayerPrefs.SetString("socialNetworkUserId", "1");
            Scene0.Build();
            RunUntil(() => GameObject.Find("ErrorDialog(Clone)/Content") != null);
            Assert.Equal("Could not connect to Facebook", GameObject.Find("ErrorDialog(Clone)/Content").GetComponent<Text>().text);
        }
    }
}
