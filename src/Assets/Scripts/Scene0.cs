/*
 * Builds the first scene from code: every root starts inactive, components are added and wired
 * while nothing has awoken, and only the final Prefabs.Activate call brings the scene to life.
 * Build first hands Prefab to Prefabs.Builder, then creates ten roots, fills in the lobby, main
 * screen, bars and managers, sets a few private fields by reflection, and activates. Prefab
 * completes each dialog or machine prefab according to the components it carries, adding named
 * children, listeners, sprite lists and counters. Add goes through Prefabs.AddComponent, and the
 * references used right after an Add, such as lobby.MachinesHolder, are already filled when it
 * returns.
 */
namespace Assets.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Assets.Dialogs.DailyBonusDialog.Scripts;
    using Assets.Dialogs.DynamicDialog.Scripts;
    using Assets.Dialogs.ErrorDialog.Scripts;
    using Assets.Dialogs.FBLoginDialog.Scripts;
    using Assets.Dialogs.FreeSpinsDialog.Scripts;
    using Assets.Dialogs.HourlyBonusDialog.Scripts;
    using Assets.Dialogs.JackpotPreGameDialog.Scripts;
    using Assets.Dialogs.JackpotWinDialog.Scripts;
    using Assets.Dialogs.PaytableDialog.Scripts;
    using Assets.Dialogs.PurchaseDialog.Scripts;
    using Assets.Dialogs.QuitGameDialog.Scripts;
    using Assets.Dialogs.SettingsDialog.Scripts;

    using Assets.Scripts.Bindings;
    using Assets.Scripts.Common.Tools;
    using Assets.Scripts.Events;
    using Assets.Scripts.Managers;
    using Assets.Scripts.WebServer;

    using UnityEngine;
    using UnityEngine.Audio;
    using UnityEngine.UI;

    /// <summary>
    /// The first scene, whose scene file is not here: the objects that the code finds by name, tag
    /// or type, and the references it reads. The engine fills every other reference of a component
    /// with a child named after the field, as for any scene.
    /// </summary>
    public static class Scene0
    {
        public static void Build()
        {
            // Prefab becomes Prefabs.Builder before any root exists, ahead of every Add below.
            Prefabs.Builder = Prefab;
            // The code below reaches the roots by index, 0 CoroutineHelper through 9
            // AdminSettings, so their order matters. The second argument gives the UI roots a
            // RectTransform.
            var roots = new[]
            {
                Root("CoroutineHelper", false), Root("Managers", false), Root("SoundManager", false),
                Root("LoaderCanvas", true), Root("LobbyCanvas", true), Root("MainSceneObjectsHolder", true),
                Root("TopBarObject", true), Root("JackpotsBar", true), Root("ManagerCanvas", true), Root("AdminSettings", false)
            };
            Add<CoroutineHelper>(roots[0]);
            // Tagged so that the code can also find the ManagerCanvas root by tag.
            roots[8].tag = "ManagerCanvas";

            // SoundManager registers its children by name, one AudioSource a SoundType.
            var sound = Add<SoundManager>(roots[2]);
            sound.AudioMixer = Resources.Load<AudioMixer>("Sounds/MasterMixer");
            // The names come from the enum, so a new SoundType gets its AudioSource child with no
            // change here.
            foreach (var type in Enum.GetNames(typeof(SoundManager.SoundType)))
            {
                Child(roots[2], type, false).AddComponent<AudioSource>();
            }

            Add<CanvasGroup>(roots[3]);
            // LoadingTextsArray is replaced with these three strings rather than added to.
            Add<MaskLoader>(roots[3]).LoadingTextsArray = new List<string> { "Loading the machines...", "Polishing the reels...", "Counting the coins..." };

            // One lobby tile for each machine of the RollerInfos; a tile is a Button with a LockedMachine child.
            var lobby = Add<LobbyManager>(roots[4]);
            // LoadAll returns every MachineRollerInfo under Resources/RollerInfos, so each roller
            // asset gets its own tile under lobby.MachinesHolder, named after the roller.
            foreach (var roller in Resources.LoadAll<MachineRollerInfo>("RollerInfos"))
            {
                var tile = Child(lobby.MachinesHolder, roller.Name, true);
                Add<Button>(tile);
                // Added with plain AddComponent; the machine's name, id and PressedImage are set
                // by hand just below, and the id is the roller's Id as a string.
                var machine = tile.AddComponent<LobbyMachine>();
                machine.MachineName = roller.Name;
                machine.MachineId = roller.Id.ToString();
                machine.PressedImage = Child(tile, "PressedImage", false);
                Add<LockedMachine>(Child(tile, "LockedMachine", true));
            }

            // The hourly bonus button is another reference read straight after Add<LobbyManager>.
            lobby.CollectHourlyBonusButton.onClick.AddListener(lobby.OnHourlyBonusClicked);
            // Range(1, 5) gives 1 to 5, so the sliders are TimerBonusSlider1 through
            // TimerBonusSlider5 on the lobby canvas.
            lobby.TimerBonuSliders = Enumerable.Range(1, 5).Select(i => Child(roots[4], "TimerBonusSlider" + i, true)).ToArray();
            Add<Button>(Child(roots[4], "GiftsButton", true)).onClick.AddListener(lobby.OnGiftsClicked);
            // The cheat buttons sit under a Cheats child with a CheatsControllerBase, and each
            // calls a lobby handler.
            var cheats = Child(roots[4], "Cheats", true);
            Add<CheatsControllerBase>(cheats);
            Add<Button>(Child(cheats, "DailySpin", true)).onClick.AddListener(lobby.OnDailySpin);
            Add<Button>(Child(cheats, "LevelUp", true)).onClick.AddListener(lobby.OnLevelUpClick);
            // WinJackpot and NextSpinWin pass a fixed argument of 1.
            Add<Button>(Child(cheats, "WinJackpot", true)).onClick.AddListener(() => lobby.OnWinJackpot(1));
            Add<Button>(Child(cheats, "NextSpinWin", true)).onClick.AddListener(() => lobby.OnNextSpinWin(1));
            Add<Button>(Child(cheats, "StrengthGame", true)).onClick.AddListener(lobby.OnTestStrengthGame);
            Add<Button>(Child(cheats, "JackpotGame", true)).onClick.AddListener(lobby.OnJackpotGame);

            // The machine's Animator is on its parent, MainCanvas.
            var mainCanvas = Child(roots[5], "MainCanvas", true);
            mainCanvas.AddComponent<Animator>();
            // BottomBar lives under MainSceneObjectsHolder, beside MainCanvas.
            var bottomBar = Add<BottomBarManager>(Child(roots[5], "BottomBar", true));

            // SpinButton, StopButton, MaxBetButton, PaytableButton and the BetSelector's plus and
            // minus buttons are all read right after Add.
            bottomBar.SpinButton.onClick.AddListener(bottomBar.OnSpinButtonClick);
            bottomBar.StopButton.onClick.AddListener(bottomBar.OnStopButtonPress);
            bottomBar.MaxBetButton.onClick.AddListener(bottomBar.OnMaxBetClick);
            bottomBar.PaytableButton.onClick.AddListener(bottomBar.OnPaytabelButtonPressed);
            bottomBar.BetSelector.ButtonPlus.onClick.AddListener(bottomBar.BetSelector.IncrementBet);
            bottomBar.BetSelector.ButtonMinus.onClick.AddListener(bottomBar.BetSelector.DecrementBet);
            Add<Button>(Child(bottomBar.gameObject, "FastButton", true)).onClick.AddListener(bottomBar.OnPressedFast);
            // The free-spin fast-button light starts off.
            bottomBar.FreeSpin_FastButtonLight.SetActive(false);

            var topBar = Add<TopBarManager>(roots[6]);
            // The Button goes onto the BackButton object itself, which then starts hidden.
            Add<Button>(topBar.BackButton).onClick.AddListener(topBar.OnGotoLobby);
            topBar.BackButton.SetActive(false);
            Add<Button>(topBar.CoinsButton).onClick.AddListener(topBar.OnBuyPress);
            Add<Button>(Child(roots[6], "SettingsButton", true)).onClick.AddListener(topBar.OnSettingsPress);
            // Each label shows the model value named by BindTo: the balance as currency and the
            // level as text.
            Label(roots[6], "CurrentBalance").AddComponent<BindableCurrency>().BindTo = "CurrentBalance";
            Label(roots[6], "Level").AddComponent<BindableText>().BindTo = "Level";
            // Besides the Text and TextAnimatorComp that Label adds, the progress label carries a
            // Slider and a BindableSlider bound to LevelProgressPercentage.
            var progress = Label(roots[6], "LevelProgressPercentage");
            progress.AddComponent<Slider>();
            progress.AddComponent<BindableSlider>().BindTo = "LevelProgressPercentage";
            // The four jackpot labels sit on the JackpotsBar root and are bound as Jackpot/Mini,
            // Jackpot/Minor, Jackpot/Major and Jackpot/Best.
            foreach (var jackpot in new[] { "Mini", "Minor", "Major", "Best" })
            {
                Label(roots[7], jackpot).AddComponent<BindableCurrency>().BindTo = "Jackpot/" + jackpot;
            }

            // GameManager is added with plain AddComponent, and every reference it needs is
            // assigned below, the canvases by root index.
            var game = roots[1].AddComponent<GameManager>();
            game.MainSceneObjectsHolder = roots[5];
            game.MainCanvas = mainCanvas;
            game.LobbyCanvas = roots[4];
            game.LoaderCanvas = roots[3];
            game.ManagerCanvas = roots[8];
            game.JackpotsBar = roots[7];
            game.TopBarObject = roots[6];
            // Its root stays inactive at the end, since Activate gets only the first nine roots.
            game.AdminSettings = Add<AdminSettingsManager>(roots[9]);
            // The web server components go on the object that AdminSettingsManager holds in
            // WebServerPrefab.
            Add<HttpRequestHandlerBehaviour>(game.AdminSettings.WebServerPrefab);
            Add<ServerBehaviour>(game.AdminSettings.WebServerPrefab);
            // The event dispatcher and the animation listener share the Managers root with
            // GameManager.
            game.Events = roots[1].AddComponent<UnityEventDispatcher>();
            game.Sound = sound;
            game.TopBar = topBar;
            game.BottomBar = bottomBar;
            game.AnimListener = roots[1].AddComponent<AnimationListener>();
            // ErrorManager keeps its object across scene loads: an object of its own.
            var errors = Root("ErrorManager", false);
            Add<ErrorManager>(errors);
            // These managers are all added by Type on the Managers root, in this order.
            foreach (var type in new[] { typeof(HardwareInputManager), typeof(JackpotManager), typeof(MachineTiersController),
                typeof(BillingXpinatorManager), typeof(FacebookManager), typeof(CoinShower), typeof(MissionsDisplayController), typeof(LoginManager) })
            {
                Prefabs.AddComponent(roots[1], type);
            }
            // The missions show on the machine's screen.
            typeof(MissionsDisplayController).GetField("missionsContainer", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(roots[1].GetComponent<MissionsDisplayController>(), Child(roots[5], "Missions", true).transform);

            // Every object awakes once the scene is complete and active; the admin settings wait for the first machine.
            Prefabs.Activate(new[] { errors }.Concat(roots.Take(9)));
        }

        // What prefabs need beyond their class's references: the names the code finds, a machine's
        // reels, and the buttons' OnClicks.
        private static void Prefab(GameObject prefab)
        {
            // Every check below is by component, so one prefab can match several blocks, and a
            // prefab that matches none is left as it is.
            var chooser = prefab.GetComponent<ChooseRollerDialog>();
            if (chooser != null)
            {
                // Both level bars get a LevelReqText child, the Beginners image gets its own
                // Button, and High and Best start non-interactable.
                Child(chooser.HighLevelReqBar, "LevelReqText", true).AddComponent<Text>();
                Child(chooser.BestLevelReqBar, "LevelReqText", true).AddComponent<Text>();
                chooser.ImageBeginners.gameObject.AddComponent<Button>().onClick.AddListener(chooser.PressedBegginer);
                chooser.HighButton.onClick.AddListener(chooser.PressedHigh);
                chooser.BestButton.onClick.AddListener(chooser.PressedBest);
                chooser.HighButton.interactable = false;
                chooser.BestButton.interactable = false;
            }
            var jackpotGame = prefab.GetComponent<JackpotGameDialog>();
            if (jackpotGame != null)
            {
                // One wheel a round, each in a holder that SwapSibling brings to the front.
                jackpotGame.wheels = Enumerable.Range(1, 3).Select(i => Add<WheelBehavior>(Child(Child(prefab, "Round" + i, true), "Wheel", true))).ToArray();
                jackpotGame.SpinButton.onClick.AddListener(jackpotGame.PressedSpin);
            }
            // Runs after the jackpot game block, so the wheels just added there are set up too;
            // the true argument includes inactive children.
            foreach (var wheel in prefab.GetComponentsInChildren<WheelBehavior>(true))
            {
                // Each wheel's slice object gets an Image and a JackpotWheelSlice, and the wheel
                // gets one white slice color and three empty animation curves.
                wheel.slice.AddComponent<Image>();
                Add<JackpotWheelSlice>(wheel.slice);
                wheel.sliceColors = new[] { Color.white };
                wheel.animationCurves = new[] { new AnimationCurve(), new AnimationCurve(), new AnimationCurve() };
            }
            var discoWheel = prefab.GetComponent<DiscoWheelGameDialog>();
            if (discoWheel != null)
            {
                Add<Button>(Child(prefab, "OuterSpinButton", true)).onClick.AddListener(discoWheel.OuterWheelSpin);
                Add<Button>(Child(prefab, "InnerSpinButton", true)).onClick.AddListener(discoWheel.InnerWheelSpin);
            }
            var discoWin = prefab.GetComponent<DiscoWheelGameWinDialog>();
            if (discoWin != null)
            {
                // The total counts up from the "0" that Initialize writes in it.
                var total = (Text)typeof(DiscoWheelGameWinDialog).GetField("textTotalWin", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(discoWin);
                typeof(DiscoWheelGameWinDialog).GetField("textAnimatorTotalWin", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(discoWin, total.gameObject.AddComponent<TextAnimatorComp>());
                Add<Button>(Child(prefab, "CollectButton", true)).onClick.AddListener(discoWin.OnCollectButtonPress);
            }
            var dailySpin = prefab.GetComponent<DailySpinDialog>();
            if (dailySpin != null)
            {
                // The daily spin, wheel win, big win and strength win totals likewise count up
                // through a TextAnimatorComp on their text.
                dailySpin.TotalWinText.gameObject.AddComponent<TextAnimatorComp>();
                dailySpin.SpinButton.onClick.AddListener(dailySpin.PressedSpin);
            }
            var wheelWin = prefab.GetComponent<JackpotGameWinDialog>();
            if (wheelWin != null)
            {
                wheelWin.coinsAmountText.gameObject.AddComponent<TextAnimatorComp>();
            }
            var bigWin = prefab.GetComponent<BigWinDialog>();
            if (bigWin != null)
            {
                bigWin.AmounText.gameObject.AddComponent<TextAnimatorComp>();
            }
            if (prefab.GetComponent<JackpotWinDialog>() != null)
            {
                // The jackpot win dialog's Tint child carries a ColorTinter.
                Add<ColorTinter>(Child(prefab, "Tint", true));
            }
            var strengthWin = prefab.GetComponent<StrengthGameWinDialog>();
            if (strengthWin != null)
            {
                strengthWin.WinText.gameObject.AddComponent<TextAnimatorComp>();
                Add<Button>(Child(prefab, "CloseButton", true)).onClick.AddListener(strengthWin.OnCloseClicked);
            }
            var strength = prefab.GetComponent<StrengthGameDialog>();
            if (strength != null)
            {
                // Five values with their heights and three hammers, as the prizes and the cheat use; the red button strikes.
                strength.ValuesTexts = Enumerable.Range(1, 5).Select(i => Child(prefab, "Value" + i, true).AddComponent<Text>()).ToArray();
                // weightHeights starts as five zeros, one for each ValuesTexts entry.
                strength.weightHeights = new float[5];
                strength.StrikesHammerImages = Enumerable.Range(1, 3).Select(i => Child(prefab, "Hammer" + i, true).AddComponent<Image>()).ToArray();
                strength.RedButton.onClick.AddListener(strength.PlayerPressedButton);
                strength.totalWin.gameObject.AddComponent<TextAnimatorComp>();
                // The total win also shows the model value StrWinAmount through a
                // BindableCurrency.
                strength.totalWin.gameObject.AddComponent<BindableCurrency>().BindTo = "StrWinAmount";
            }
            var levelup = prefab.GetComponent<LevelupDialog>();
            if (levelup != null)
            {
                Add<Button>(Child(prefab, "PlayButton", true)).onClick.AddListener(levelup.OnPlayBonusGamePressed);
            }
            var paytable = prefab.GetComponent<PaytableDialog>();
            if (paytable != null)
            {
                // Two pages, Background_0 and Background_1; the close button goes by "Background".
                paytable.TotalPageCount = 2;
                Child(prefab, "Background", true);
                for (int i = 0; i < paytable.TotalPageCount; i++)
                {
                    Child(prefab, "Background_" + i, true).AddComponent<Image>();
                }
                paytable.ButtonFwd.onClick.AddListener(paytable.GoFwd);
                paytable.ButtonBack.onClick.AddListener(paytable.GoBack);
            }
            var freeSpins = prefab.GetComponent<FreeSpinsDialog>();
            if (freeSpins != null)
            {
                Add<Button>(Child(prefab, "StartButton", true)).onClick.AddListener(freeSpins.OnStartPressed);
            }
            var preGame = prefab.GetComponent<JackpotPreGameDialog>();
            if (preGame != null)
            {
                Add<Button>(Child(prefab, "StartButton", true)).onClick.AddListener(preGame.OnStartPressed);
            }
            var scatter = prefab.GetComponent<ScatterWinDialog>();
            if (scatter != null)
            {
                // Three lamps to pick (PickLamp_1..3), each calling the dialog on screen; the count-up amount.
                scatter.ImageButtons = Enumerable.Range(0, 3).Select(i =>
                {
                    // Select gives each lambda its own i, so Lamp1 to Lamp3 pass 0, 1 and 2 to
                    // pickBonus, and their Images fill ImageButtons in that order.
                    var lamp = Add<Button>(Child(prefab, "Lamp" + (i + 1), true));
                    lamp.onClick.AddListener(() => UnityEngine.Object.FindObjectOfType<ScatterWinDialog>().pickBonus(i));
                    return lamp.GetComponent<Image>();
                }).ToArray();
                scatter.AmounText.gameObject.AddComponent<TextAnimatorComp>();
            }
            if (prefab.GetComponent<DreamlandScatterDialog>() != null)
            {
                // Dreamland's scatter dialog gets an AudioSource on its own root.
                prefab.AddComponent<AudioSource>();
            }
            var quit = prefab.GetComponent<QuitGameDialog>();
            if (quit != null)
            {
                Add<Button>(Child(prefab, "YesButton", true)).onClick.AddListener(quit.OnYesButton);
                Add<Button>(Child(prefab, "NoButton", true)).onClick.AddListener(quit.OnNoButton);
            }
            var facebook = prefab.GetComponent<FBLoginDialog>();
            if (facebook != null)
            {
                facebook.SignInButton.onClick.AddListener(facebook.OnSignInPress);
                facebook.SkipButton.onClick.AddListener(facebook.OnSkipPress);
            }
            var hourly = prefab.GetComponent<HourlyBonusDialog>();
            if (hourly != null)
            {
                // The hourly bonus dialog's CollectButton calls OnClosePressed.
                Add<Button>(Child(prefab, "CollectButton", true)).onClick.AddListener(hourly.OnClosePressed);
            }
            var collect = prefab.GetComponent<BestCasinoCollectDialog>();
            if (collect != null)
            {
                Add<Button>(Child(prefab, "CollectButton", true)).onClick.AddListener(collect.DismissDialog);
            }
            var daily = prefab.GetComponent<DailyBonusDialog>();
            if (daily != null)
            {
                Add<Button>(Child(prefab, "ButtonClose", true)).onClick.AddListener(daily.OnClosePress);
                var infos = new List<DailyBonusElementInfo>();
                // Adds one DailyBonusElementInfo per State value, each with a reward number text;
                // only the Taken state has a check icon.
                foreach (DailyBonusElementInfo.State state in Enum.GetValues(typeof(DailyBonusElementInfo.State)))
                {
                    infos.Add(new DailyBonusElementInfo { ElementState = state, HasRewardNumText = true, HasCheckIcon = state == DailyBonusElementInfo.State.Taken });
                }
                // These three private lists are set by reflection, so a renamed field makes
                // GetField return null and the call throw.
                typeof(DailyBonusDialog).GetField("dailyInfos", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(daily, infos);
                typeof(DailyBonusDialog).GetField("backInfos", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(daily,
                    Enum.GetValues(typeof(DailyBonusElementInfo.BackColorType)).Cast<DailyBonusElementInfo.BackColorType>().Select(t => new BackSpriteInfo { BackType = t }).ToList());
                // Range(1, 9) gives nine reward icons, all named Coins and using the Coins sprite
                // from Resources.
                typeof(DailyBonusDialog).GetField("rewardIconInfos", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(daily,
                    Enumerable.Range(1, 9).Select(i => new RewardIconInfo { RewardName = "Coins", RewardSprite = Resources.Load<Sprite>("Coins") }).ToList());
            }
            var element = prefab.GetComponent<DailyBonusElement>();
            if (element != null)
            {
                // Find by a plain name looks only at direct children, so textDay, textDayNum,
                // textRewardName and buttonCollect must sit right under the element; a missing one
                // makes the line throw.
                foreach (var name in new[] { "textDay", "textDayNum", "textRewardName" })
                {
                    prefab.transform.Find(name).gameObject.AddComponent<Shadow>();
                }
                // buttonCollect must already carry a Button, or GetComponent gives null here.
                prefab.transform.Find("buttonCollect").GetComponent<Button>().onClick.AddListener(element.ButtonPressedCollect);
            }
            var settings = prefab.GetComponent<SettingsDialog>();
            if (settings != null)
            {
                settings.SoundVolume.onValueChanged.AddListener(settings.OnSoundChange);
                settings.MusicVolume.onValueChanged.AddListener(settings.OnMusicChange);
                settings.LoginFacebookButton.onClick.AddListener(settings.OnFacebookLoginPress);
                settings.TermsButton.onClick.AddListener(settings.OnTermsPress);
                settings.PrivacyButton.onClick.AddListener(settings.OnPrivacyPress);
                settings.RateUsButton.onClick.AddListener(settings.OnRateUsPress);
                Add<Button>(Child(prefab, "SupportButton", true)).onClick.AddListener(settings.OnSupportPress);
                Add<Button>(Child(prefab, "CloseButton", true)).onClick.AddListener(settings.DismissDialog);
            }
            var store = prefab.GetComponent<PurchaseDialog>();
            if (store != null)
            {
                // The store's items are its children, one a package; the first is the item template.
                Add<Button>(Child(prefab, "CloseButton", true)).onClick.AddListener(store.DismissDialog);
                // The template becomes Item1 under ContentHolder, and Item2 to Item6 follow, six
                // items in all.
                store.PurchaseItemPrefab.name = "Item1";
                store.PurchaseItemPrefab.transform.SetParent(store.ContentHolder.transform, false);
                for (int i = 2; i <= 6; i++)
                {
                    Add<PurchaseDialogItem>(Child(store.ContentHolder, "Item" + i, true));
                }
                // Every PurchaseDialogItem under ContentHolder, inactive ones included, gets
                // Coins1 to Coins6 as its coin sprites.
                foreach (var item in store.ContentHolder.GetComponentsInChildren<PurchaseDialogItem>(true))
                {
                    item.CoinsImages = Enumerable.Range(1, 6).Select(n => Resources.Load<Sprite>("Coins" + n)).ToArray();
                }
            }
            var error = prefab.GetComponent<ErrorDialog>();
            if (error != null)
            {
                // One button in the single layout, two in the dual one; Initialize activates one layout. The title
                // templates are assets beside the prefab, not in it.
                error.PositiveSingleButton.transform.SetParent(error.SingleButton.transform, false);
                error.PositiveButton.transform.SetParent(error.DualButton.transform, false);
                error.NegativeButton.transform.SetParent(error.DualButton.transform, false);
                error.SingleButton.SetActive(false);
                error.DualButton.SetActive(false);
                error.WarningPrefab.transform.SetParent(prefab.transform.parent, false);
                error.ErrorPrefab.transform.SetParent(prefab.transform.parent, false);
                // Both positive buttons retry, and only the dual layout offers cancel.
                error.PositiveSingleButton.onClick.AddListener(error.OnRetryPressed);
                error.PositiveButton.onClick.AddListener(error.OnRetryPressed);
                error.NegativeButton.onClick.AddListener(error.OnCancelPressed);
            }
            var banner = prefab.GetComponent<DynamicDialog>();
            if (banner != null)
            {
                // closeButton must be a direct child of the banner prefab that already carries a
                // Button.
                prefab.transform.Find("closeButton").GetComponent<Button>().onClick.AddListener(banner.DismissDialog);
            }
            var slot = prefab.GetComponent<SlotManager>();
            if (slot != null)
            {
                // Range(1, 5) gives Reel1 to Reel5, each with a SlotReel, in that order in Reels.
                slot.Reels = Enumerable.Range(1, 5).Select(i => Child(prefab, "Reel" + i, true).AddComponent<SlotReel>()).ToArray();
                // Dreamland's scatter is its own wheel, and its jackpot a row of cups under a bar.
                if (prefab.name.StartsWith("Dreamland"))
                {
                    slot.ScaterType = ScaterType.Custom;
                    Child(prefab, "Bar", true);
                    // The cups are Cup1 to Cup5, in that order in Cups.
                    Add<DreamlandBehaviour>(prefab).Cups = Enumerable.Range(1, 5).Select(i => Child(prefab, "Cup" + i, true)).ToArray();
                }
                // Disco's jackpots are ten lights a row (Mini yellow, Mega pink; sprites pink off/on, yellow off/on),
                // and a released one shows its bar until Collect.
                if (prefab.name.StartsWith("Disco"))
                {
                    var queens = Add<DiscoQueensBehavior>(prefab);
                    queens.Images = new[] { "PinkOff", "PinkOn", "YellowOff", "YellowOn" }.Select(n => Resources.Load<Sprite>(n)).ToArray();
                    foreach (var holder in new[] { queens.YellowlightsHolder, queens.PinklightsHolder })
                    {
                        // Each holder gets Light1 to Light10, each with an Image.
                        for (int i = 1; i <= 10; i++)
                        {
                            Child(holder, "Light" + i, true).AddComponent<Image>();
                        }
                    }
                    Add<DiscoVisuals>(prefab);
                    // The JackpotBar child holds the DiscoJackpotBackground, and its CollectButton
                    // calls Collect.
                    var bar = Add<DiscoJackpotBackground>(Child(prefab, "JackpotBar", true));
                    Add<Button>(Child(bar.gameObject, "CollectButton", true)).onClick.AddListener(bar.Collect);
                }
            }
        }

        private static GameObject Root(string name, bool ui)
        {
            // Created inactive, so components added to the root and its children do not Awake
            // until the root is activated. The ui flag adds a RectTransform for canvas objects.
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.SetActive(false);
            return go;
        }

        private static GameObject Child(GameObject parent, string name, bool ui)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // worldPositionStays false keeps the child's local position, rotation and scale under
            // the parent. The child is active itself but stays inactive while its root is.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        private static T Add<T>(GameObject go) where T : Component
        {
            // Uses the same Prefabs.AddComponent path as the managers added by Type in Build, with
            // the result cast back to T.
            return (T)Prefabs.AddComponent(go, typeof(T));
        }

        // A label that shows a model value: its Text, counted up by a TextAnimatorComp.
        private static GameObject Label(GameObject parent, string name)
        {
            var label = Child(parent, name, true);
            label.AddComponent<Text>();
            label.AddComponent<TextAnimatorComp>();
            return label;
        }
    }
}
