/*
 * Tests the game's own code: JSON reading of spin results, the messenger buses, bound UI labels,
 * element scaling, dialogs, switches, counting text, slot symbol meshes, tournaments and the error
 * log. Only the JSON test runs outside WithEngine, whose constructor resets the engine before each
 * of its tests. Some objects are kept inactive while their fields are filled. Private members are
 * reached by reflection where a test needs them.
 */
using System;
using System.IO;
using System.Reflection;
using Asset.Scripts;
using Assets.Dialogs.Base.Scripts;
using Assets.GUIElements;
using Assets.Scripts;
using Assets.Scripts.Bindings;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Common.Tools;
using Assets.Scripts.Events;
using Assets.Scripts.JsonDataObjects;
using Assets.Scripts.Managers;
using BRIRENEX.Common.Helpers;
using BRIRENEX.Common.Logger;
using BRIRENEX.Common.Logger.Messages;
using BRIRENEX.Common.Messaging;
using BRIRENEX.Common.Modularity;
using BRIRENEX.Common.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// A reply without the level-up keys, and one where they are null or not a number, both
        /// read as an empty name and zero amounts rather than throwing.
        /// </summary>
        [Fact]
        public void JsonReplyWithoutOrWithUnreadableLevelUpKeysGivesTheirDefaults()
        {
            var absent = JsonMapper.Default.ToObject<SpinResultInfoJson>("{\"IsNewLevelReached\":false}");
            Assert.Equal("", absent.NewLevelName);
            Assert.Equal(0, absent.NewLevelNextLevelRequiredXP);

            var unreadable = JsonMapper.Default.ToObject<SpinResultInfoJson>(
                "{\"NewLevelName\":null,\"NewLevelNextLevelRequiredXP\":null,\"NewLevelReachedBonusAmount\":\"n/a\"}");
            Assert.Equal("", unreadable.NewLevelName);
            Assert.Equal(0, unreadable.NewLevelNextLevelRequiredXP);
            Assert.Equal(0f, unreadable.NewLevelReachedBonusAmount);
        }

        /// <summary>
        /// Registered under ILocalFolders by the error logger test to give it a temporary folder of
        /// its own.
        /// </summary>
        private class Folders : ILocalFolders
        {
            public string LocalFolder { get; set; }
        }

        /// <summary>
        /// xUnit runs the tests of one collection one after another, so tests sharing the engine
        /// don't overlap; it also makes a new instance per test, so Engine.Reset runs before every
        /// one.
        /// </summary>
        [Collection("Engine")]
        public class WithEngine
        {
            public WithEngine()
            {
                Engine.Reset();
            }

            /// <summary>
            /// Builds a parent called name with children name0, name1 and so on, each carrying a T;
            /// for example Holder&lt;Image&gt;("Yellow", 11) gives Yellow0 to Yellow10 under
            /// Yellow.
            /// </summary>
            private static GameObject Holder<T>(string name, int children) where T : Component
            {
                var holder = new GameObject(name);
                for (int i = 0; i < children; i++)
                {
                    new GameObject(name + i).AddComponent<T>().transform.SetParent(holder.transform);
                }
                return holder;
            }

            /// <summary>
            /// The Text is added before the TextAnimatorComp; the tests read the animated or bound
            /// value back from that Text.
            /// </summary>
            private static TextAnimatorComp JackpotText()
            {
                var text = new GameObject("JackpotText");
                text.AddComponent<Text>();
                return text.AddComponent<TextAnimatorComp>();
            }

            [Fact]
            public void ReleasedDiscoJackpotReachesTheDancersThroughOtherNamesOfTheBus()
            {
                var dancers = new GameObject("DiscoVisuals");
                // Kept inactive while the component is added and its fields set, so whatever runs
                // on activation finds LeftGirl, RightGirl and OverlayColor already filled.
                dancers.SetActive(false);
                var visuals = dancers.AddComponent<DiscoVisuals>();
                visuals.LeftGirl = Holder<SpriteRenderer>("LeftGirl", 2).transform;
                visuals.RightGirl = Holder<SpriteRenderer>("RightGirl", 2).transform;
                visuals.OverlayColor = Color.red;
                dancers.SetActive(true);

                var lights = new GameObject("DiscoQueens");
                // Same order for the lights: both holders of 11 images, the four sprites and both
                // jackpot texts are in place before SetActive(true).
                lights.SetActive(false);
                var queens = lights.AddComponent<DiscoQueensBehavior>();
                queens.YellowlightsHolder = Holder<Image>("Yellow", 11);
                queens.PinklightsHolder = Holder<Image>("Pink", 11);
                queens.Images = new Sprite[4];
                queens.PinkJackpoText = JackpotText();
                queens.YellowJackpoText = JackpotText();
                lights.SetActive(true);

                // As SlotManager sends a spin's jackpot data (MessengerProvider.Default); the queens listen
                // on Core.Singleton<IMessenger, Messenger>.Default and announce the win there, and the
                // dancers listen on Messenger.Default.
                MessengerProvider.Default.Publish(new MachineJackpotsDataUpdatePayload(new[]
                {
                    new MachineJackpotDataJson { JackpotName = "Mega", JackpotCurrentCount = 10, JackpotRequiredcollectables = 10, IsJackpotReleased = true, JackpotCurrentReward = 500 },
                    new MachineJackpotDataJson { JackpotName = "Mini", JackpotCurrentCount = 3, JackpotRequiredcollectables = 10, JackpotCurrentReward = 50 }
                }));

                // After the released Mega jackpot (10 of 10, IsJackpotReleased) only the right
                // girl's renderers take OverlayColor, red; the left girl's stay white.
                Assert.All(visuals.RightGirl.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(Color.red, r.color));
                Assert.All(visuals.LeftGirl.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(Color.white, r.color));

                UnityEngine.Object.DestroyImmediate(dancers);
                UnityEngine.Object.DestroyImmediate(lights);
            }

            // A model that answers a bindable's announcement at once: each label shows the value sent back.
            [Fact]
            public void BindablesShowTheValueSentInAnswerToTheirAnnouncement()
            {
                // Answers every BindablePayload with all three values at once, whichever bindable
                // sent it.
                Action<BindablePayload> reply = p =>
                {
                    Messenger.Default.Publish(new GUIUpdatePayload<double>("Balance", 1500));
                    Messenger.Default.Publish(new GUIUpdatePayload<string>("Level", "7"));
                    Messenger.Default.Publish(new GUIUpdatePayload<float>("Progress", 0.5f));
                };
                Messenger.Default.Subscribe(reply);
                // Built on JackpotText's object so BindableCurrency has a Text to write to.
                var balance = JackpotText().gameObject.AddComponent<BindableCurrency>();
                balance.BindTo = "Balance";
                var level = new GameObject("Level").AddComponent<BindableText>();
                level.BindTo = "Level";
                var progress = new GameObject("Progress").AddComponent<BindableSlider>();
                progress.BindTo = "Progress";
                // Ten engine steps give the bindables frames to send their announcements and take
                // the answers; the handler then comes off Messenger.Default so it no longer
                // answers.
                for (int i = 0; i < 10; i++) Engine.Step();
                Messenger.Default.Unsubscribe(reply);

                // 1500 sent as a double shows as "1,500", with a thousands separator.
                Assert.Equal("1,500", balance.GetComponent<Text>().text);
                Assert.Equal("7", level.GetComponent<Text>().text);
                Assert.Equal(0.5f, progress.GetComponent<Slider>().value);
            }

            // A narrow, tall element with a little less free width (190) than free height (200): the height, far the
            // tighter for the element's size, decides.
            [Fact]
            public void CanvasElementScalerFitsTheTighterAxis()
            {
                // With centred anchors, anchorMax minus anchorMin is 0, so the canvas rect is
                // exactly sizeDelta, 1920 by 1080, whatever the screen size.
                var canvas = new GameObject("MainCanvas", typeof(RectTransform));
                ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
                new GameObject("GameManager").AddComponent<GameManager>().MainCanvas = canvas;
                var element = new GameObject("Element", typeof(RectTransform));
                ((RectTransform)element.transform).sizeDelta = new Vector2(100, 400);
                ((RectTransform)element.transform).anchoredPosition = new Vector2(708, 40);
                var scaler = element.AddComponent<CanvasElementScaler>();
                scaler.TopBar = (RectTransform)new GameObject("TopBar", typeof(RectTransform)).transform;
                scaler.ApplyScale();
                Assert.Equal(1.5f, element.transform.localScale.y);
            }

            // A dialog manager placed in the scene, with its canvas group: a dialog that blocks raycasts switches that group.
            [Fact]
            public void DialogManagerPlacedInTheSceneSwitchesItsCanvasGroup()
            {
                var placed = new GameObject("DialogManager", typeof(RectTransform));
                var group = placed.AddComponent<CanvasGroup>();
                // Starts off, so the assert can only pass if showing the dialog switched it on.
                group.blocksRaycasts = false;
                placed.AddComponent<DialogManager>().ShowNewDialog(new GenericOpenDialogPayload(DialogPriority.Normal, "NoSuchDialog"));
                Assert.True(group.blocksRaycasts);
            }

            // A switch set on while it is on keeps its knob where it is.
            [Fact]
            public void UISwitchSetToItsOwnStateKeepsTheKnob()
            {
                var toggle = new GameObject("Switch").AddComponent<UISwitch>();
                toggle.Button = (RectTransform)new GameObject("Knob", typeof(RectTransform)).transform;
                // The knob starts at x 20; its x after the first call is the reference the second
                // call must leave untouched.
                toggle.Button.localPosition = new Vector3(20, 0);
                toggle.SetSwitchState(true);
                float on = toggle.Button.localPosition.x;
                toggle.SetSwitchState(true);
                Assert.Equal(on, toggle.Button.localPosition.x);
            }

            // Counting up over time ends on the target, with the default duration as with a fractional one.
            [Fact]
            public void OverTimeCountEndsOnTheTarget()
            {
                var count = JackpotText();
                count.AnimationType = TextAnimationType.OverTime;
                // Checked with no engine step in between, so with the default duration the text
                // must already read 100 when AnimateTo returns.
                count.AnimateTo(100);
                Assert.Equal("100", count.GetComponent<Text>().text);
                count.AnimateTo(200, 1.5f);
                // A hundred engine steps are what the 1.5-second count gets to finish in before
                // the text is read.
                for (int i = 0; i < 100; i++) Engine.Step();
                Assert.Equal("200", count.GetComponent<Text>().text);
            }

            // A symbol 130 below the reel's centre has its bottom corners drawn in (by 2.5) and up (by 5) in its mesh.
            [Fact]
            public void ASlotSymbolAwayFromTheCentreIsDistortedInItsMesh()
            {
                var symbol = new GameObject("Symbol", typeof(RectTransform)).AddComponent<SlotSymbolImage>();
                // The symbol is placed 130 below in its local position; the mesh starts with four
                // zero vertices, so each vertex after the call is exactly the offset applied to
                // it.
                symbol.rectTransform.localPosition = new Vector3(0, -130, 0);
                var mesh = new Mesh { vertices = new Vector3[4] };
                // OnPopulateMesh is not public, so it is called by reflection; the parameter list
                // picks the overload that takes a Mesh.
                typeof(SlotSymbolImage).GetMethod("OnPopulateMesh", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Mesh) }, null)
                    .Invoke(symbol, new object[] { mesh });
                Assert.Equal(new Vector3(2.5f, 5, 0), mesh.vertices[0]);
                Assert.Equal(new Vector3(-2.5f, 5, 0), mesh.vertices[3]);
                UnityEngine.Object.DestroyImmediate(symbol.gameObject);
            }

            // A tournament manager gone with its scene no longer shows or hides its tournaments on a bet change.
            [Fact]
            public void ADestroyedTournamentManagerNoLongerTakesBetChanges()
            {
                var holder = new GameObject("TournamentManager");
                // Inactive while the private _tournaments array is set by reflection, so the
                // manager's activation sees the tournament already in it.
                holder.SetActive(false);
                var manager = holder.AddComponent<TournamentManager>();
                var tournament = new GameObject("Tournament").AddComponent<BestVegasTournament>();
                tournament.BetMax = 1000;
                typeof(TournamentManager).GetField("_tournaments", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new[] { tournament });
                holder.SetActive(true);
                // Destroyed right after activation, before any bet change, so the dispatch below
                // reaches a manager already gone.
                UnityEngine.Object.DestroyImmediate(holder);

                // A bet of 100, under BetMax 1000; IsDisplayed staying false is what shows the
                // destroyed manager did not act on it.
                Events.DispatchBetChanged(100);
                Assert.False(tournament.IsDisplayed);
                UnityEngine.Object.DestroyImmediate(tournament.gameObject);
            }

            [Fact]
            public void ErrorLoggerKeepsOnlyExceptionEntries()
            {
                // A fresh folder named with a GUID, so runs don't share a log file.
                string folder = Path.Combine(Path.GetTempPath(), "errorlogger-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                IocManager.Default.Register<ILocalFolders>(new Folders { LocalFolder = folder });

                try
                {
                    var logger = new ErrorLogger();
                    Debug.Log("plain line");
                    Debug.LogWarning("a warning");
                    Debug.LogError("an error");
                    Debug.LogException(new InvalidOperationException("boom"));
                    logger.LogMessage(new ErrorMessage("Purchase", "handled failure", true));

                    string log = File.ReadAllText(logger.LogFilePath);
                    // The file holds a JSON array of entries; the exception's message is its type
                    // name and text, InvalidOperationException: boom, and its ErrorType is
                    // Exception.
                    Assert.StartsWith("[", log);
                    Assert.Contains("\"Message\":\"InvalidOperationException: boom\"", log);
                    Assert.Contains("\"ErrorType\":\"Exception\"", log);
                    Assert.Contains("\"IsErrorHandled\":true", log);
                    Assert.Contains("\"Message\":\"handled failure\"", log);
                    Assert.DoesNotContain("plain line", log);
                    Assert.DoesNotContain("a warning", log);
                    Assert.DoesNotContain("an error", log);
                    Assert.DoesNotContain("OperationType", log);

                    // Sent to the server: the log goes to a backup, which a successful upload deletes.
                    logger.SendLogToServer();
                    logger.DeleteErrorLogFile(false);
                    Assert.Empty(Directory.GetFiles(folder));
                }
                finally
                {
                    // Clears the log callback so later Debug calls don't reach this logger once
                    // its folder is deleted; being in finally, both steps run whether the asserts
                    // pass or fail.
                    Application.RegisterLogCallback(null);
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
