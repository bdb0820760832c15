/*
 * Builds each scene the game loads, in code rather than from scene files, by creating the objects
 * and components that the scripts look up by name and filling the inspector fields they read.
 * Register maps scene names to builder methods, and Engine calls the matching builder when that
 * scene loads. Intro creates the GameController with its tuning values and the car stats. MainMenu
 * builds the whole menu canvas: it creates each panel, assigns it to a MainMenuUIController field,
 * and wires its buttons, toggles and input fields to controller methods through Build.Tap,
 * Build.Close and listeners. The small helpers return the objects they create, so the builders can
 * store them on the controllers.
 */
using System.Collections.Generic;
using Kino;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZombDrive.Start
{
    /// <summary>
    /// The scenes the scripts load, built in their plainest form: the objects, components and
    /// inspector values that the scripts read or find by name, with blank placeholders for art and
    /// sound, and the buttons wired to the handlers they call.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Each name is paired with a delegate, and nothing is built until Engine loads that name;
        /// Program loads "Intro" first.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Intro", Intro);
            Engine.RegisterScene("IntroMenu", IntroMenu);
            Engine.RegisterScene("MainMenu", MainMenu);
            // The lambdas delay Drive.Scene until load time. The chapter and the free mode share
            // one builder and differ only in the flag passed.
            Engine.RegisterScene("ZombRunChapter1", () => Drive.Scene(true));
            Engine.RegisterScene("ZombRunFreeMode1", () => Drive.Scene(false));
        }

        /// <summary>
        /// All four main stats start at 100 plus the bonus, so car1 starts at 100 and car6 at 200.
        /// Adrenaline is fixed at 5 and 1 for every car. The same prices dictionary instance goes
        /// to all five stats.
        /// </summary>
        static CarStats Car(string id, int bonus)
        {
            // Only car6 keeps these prices; GameController.InitializeUpgradePrices sets car1 to car5.
            Dictionary<int, int> prices = new Dictionary<int, int>();
            // Level 1 costs nothing and each price is the square of (level - 1) in thousands:
            // level 2 is 1000, level 3 is 4000 and level 15 is 14 * 14 * 1000 = 196000.
            for (int level = 1; level <= 15; level++) prices[level] = (level - 1) * (level - 1) * 1000;
            return new CarStats
            {
                carId = id,
                fuelStats = new FuelStats(100 + bonus, 4, 20, prices),
                shieldStats = new ShieldStats(100 + bonus, 20, prices),
                tireStats = new TireStats(100 + bonus, 1, 20, prices),
                engineStats = new EngineStats(100 + bonus, 1, 20, 10f, 2f, prices),
                adrenalineStats = new AdrenalineStats(5, 1, prices),
            };
        }

        /// <summary>
        /// The GameController is created in the first scene loaded, and the values below are the
        /// ones it reads from the inspector.
        /// </summary>
        static void Intro()
        {
            GameController game = new GameObject("GameController").AddComponent<GameController>();
            game.periodicSaveGameIntervalSeconds = 30;
            game.giftAmountMin = 300;
            game.giftAmountMax = 700;
            game.giftTimeIfNotDoubled = 30;
            // The server address comes from the ZOMBDRIVE_SERVER setting, and the second argument
            // is the value used when that setting is absent.
            game.serverUrl = Build.Setting("ZOMBDRIVE_SERVER", "http://127.0.0.1:5080");
            // Adds six cars, car1 to car6, with bonuses of 0, 20, 40, 60, 80 and 100 from (i - 1)
            // * 20. For car4 that gives base stats of 160.
            for (int i = 1; i <= 6; i++) game.carStatsSettings.Add(Car("car" + i, (i - 1) * 20));
            // Each obstacle type has three damage values, one each for shield, engine and tires.
            // Some are zero, so that obstacle leaves that part untouched.
            game.shieldDamageFromTree = 10; game.engineDamageFromTree = 5; game.tireDamageFromTree = 5;
            game.shieldDamageFromRock = 15; game.engineDamageFromRock = 5; game.tireDamageFromRock = 10;
            game.shieldDamageFromBarrel = 20; game.engineDamageFromBarrel = 10; game.tireDamageFromBarrel = 0;
            game.shieldDamageFromBarrelBlue = 20; game.engineDamageFromBarrelBlue = 5; game.tireDamageFromBarrelBlue = 5;
            game.shieldDamageFromBarrelGreen = 20; game.engineDamageFromBarrelGreen = 0; game.tireDamageFromBarrelGreen = 10;
            game.shieldDamageFromCone = 5; game.engineDamageFromCone = 0; game.tireDamageFromCone = 10;
            game.shieldDamageFromRoadBlocker1 = 25; game.engineDamageFromRoadBlocker1 = 10; game.tireDamageFromRoadBlocker1 = 5;
            game.shieldDamageFromRoadBlocker2 = 30; game.engineDamageFromRoadBlocker2 = 10; game.tireDamageFromRoadBlocker2 = 10;

            Transform canvas = Build.Node(null, "IntroCanvas").transform;
            // The intro controller sits on the canvas object itself, and its glitch effect and
            // logo sound are children of it.
            IntroUIController intro = canvas.gameObject.AddComponent<IntroUIController>();
            intro.analogGlitch = Build.Add<AnalogGlitch>(canvas, "Camera");
            // The glitch component starts disabled.
            intro.analogGlitch.enabled = false;
            AudioSFX logoSound = Build.Add<AudioSFX>(canvas, "LogoSound");
            // The AudioSource goes onto the LogoSound object before PlaySound is added, so both
            // components share that object with the AudioSFX.
            logoSound.gameObject.AddComponent<AudioSource>();
            intro.logoPlaySound = logoSound.gameObject.AddComponent<PlaySound>();
            // The clip is a placeholder named LogoSound with a length of 2 seconds.
            intro.logoPlaySound.clip = new AudioClip("LogoSound", 2f);
            intro.logoPlaySound.audioSFX = logoSound;
        }

        /// <summary>
        /// IntroMenu and MainMenu both use this to build their loading panel. It always adds a
        /// GraphicLoadingPanel and a TipsText label, and the panel is created with the false flag.
        /// </summary>
        static GameObject LoadingPanel(Transform canvas)
        {
            GameObject panel = Build.Node(canvas, "LoadingPanel", false);
            panel.AddComponent<GraphicLoadingPanel>();
            Build.Label(panel.transform, "TipsText");
            return panel;
        }

        /// <summary>
        /// One AsyncPanelLoader is shared: the same instance holds the loading panel and is handed
        /// to the intro menu controller.
        /// </summary>
        static void IntroMenu()
        {
            Transform canvas = Build.Node(null, "IntroMenuCanvas").transform;
            AsyncPanelLoader loader = canvas.gameObject.AddComponent<AsyncPanelLoader>();
            loader.loadingPanel = LoadingPanel(canvas);
            canvas.gameObject.AddComponent<IntroMenuUIController>().asyncPanelLoader = loader;
        }

        /// <summary>
        /// Label names are passed to Build.Label exactly as given, including slash paths such as
        /// "PricePanel/PriceText". With no labels, only the empty panel node is made.
        /// </summary>
        static GameObject Panel(Transform canvas, string name, params string[] labels)
        {
            GameObject panel = Build.Node(canvas, name, false);
            foreach (string label in labels) Build.Label(panel.transform, label);
            return panel;
        }

        /// <summary>
        /// The button calls OpenUpgradePanel with the given type string, such as "engine" or
        /// "fuelTank". The child names under it are the ones the menu script finds.
        /// </summary>
        static Button Upgrade(MainMenuUIController menu, Transform garage, string name, string upgradeType)
        {
            Button button = Build.Tap(garage, name, () => menu.OpenUpgradePanel(upgradeType));
            Build.Node(button.transform, "UpgradedPanel", false);
            Build.Add<Image>(button.transform, "CostPanel");
            Build.Label(button.transform, "CostPanel/Text");
            Build.Node(button.transform, "UpgradeFirstPanel", false);
            Build.Label(button.transform, "LevelImage/Text");
            return button;
        }

        /// <summary>
        /// Subscribes the handler to the toggle's value changes. The new value is not passed to it,
        /// because the handler is a parameterless UnityAction.
        /// </summary>
        static Toggle Toggle(Transform panel, string name, UnityEngine.Events.UnityAction onChange)
        {
            Toggle toggle = Build.Add<Toggle>(panel, name);
            toggle.onValueChanged.AddListener(onChange);
            return toggle;
        }

        /// <summary>
        /// Rows are built through Build.Prefab instead of Build.Node, as templates with a
        /// RectTransform. The controller keeps them as item templates in fields such as
        /// achievementItem.
        /// </summary>
        static GameObject Row(string name, params string[] labels)
        {
            GameObject row = Build.Prefab(name, typeof(RectTransform));
            foreach (string label in labels) Build.Label(row.transform, label);
            return row;
        }

        /// <summary>
        /// The EventSystem is created first so that the buttons and toggles below have an event
        /// system in the scene.
        /// </summary>
        static void MainMenu()
        {
            new GameObject("EventSystem", typeof(EventSystem));
            Transform canvas = Build.Node(null, "Canvas").transform;
            MainMenuUIController menu = canvas.gameObject.AddComponent<MainMenuUIController>();
            canvas.gameObject.AddComponent<AsyncPanelLoader>().loadingPanel = LoadingPanel(canvas);
            // The managers created here get a back-reference to the menu controller. The FBManager
            // is kept in a local variable because the login button further down is wired to it.
            FBManager fbManager = canvas.gameObject.AddComponent<FBManager>();
            fbManager.mainMenuUIController = menu;
            menu.iapManager = canvas.gameObject.AddComponent<IAPManager>();
            menu.iapManager.mainMenuUIController = menu;
            menu.unityAdsManager = canvas.gameObject.AddComponent<UnityAdsManager>();
            menu.unityAdsManager.mainMenuUIController = menu;
            menu.mainMenuAudio = Build.Add<AudioController>(canvas, "MainMenuAudio");
            menu.mainMenuAudioSFX = Build.Add<AudioSFX>(canvas, "MainMenuAudioSFX");
            menu.garageAudioSFX = Build.Add<AudioSFX>(canvas, "GarageAudioSFX");
            // Each of the three audio objects gets its own AudioSource next to its audio
            // component.
            foreach (Component audio in new Component[] { menu.mainMenuAudio, menu.mainMenuAudioSFX, menu.garageAudioSFX }) audio.gameObject.AddComponent<AudioSource>();

            Transform top = Build.Node(canvas, "TopBar").transform;
            menu.moneyCountText = Build.Label(top, "MoneyCountText", "0");
            menu.moneyShopButton = Build.Tap(top, "MoneyShopButton", menu.OpenGetZombBucksPanel).gameObject;
            menu.zombookButton = Build.Tap(top, "ZombookButton", menu.OpenFBPanel).gameObject;
            // The achievement badge and its Text label are children of the zombook button, not of
            // the top bar.
            menu.achievementCountImage = Build.Node(menu.zombookButton.transform, "AchievementCountImage", false);
            Build.Label(menu.achievementCountImage.transform, "Text");
            menu.giftButton = Build.Tap(top, "GiftButton", menu.ShowGiftPanel).gameObject;
            menu.giftButtonImageVibrateElement = Build.Add<VibrateElement>(menu.giftButton.transform, "Image");
            menu.giftButtonImageVibrateElement.enabled = false;
            menu.giftTimerText = Build.Label(menu.giftButton.transform, "TimerText", "GIFTS");
            menu.freeZombBucksButton = Build.Tap(top, "FreeZombBucksButton", menu.OpenRandomFreeZombBucksPanel).gameObject;
            menu.backToMainMenuButton = Build.Tap(top, "BackToMainMenuButton", menu.OpenMainMenuPanel).gameObject;

            menu.menuPanel = Build.Node(canvas, "MenuPanel");
            Transform menuPanel = menu.menuPanel.transform;
            ChaptersSlider chapters = Build.Add<ChaptersSlider>(menuPanel, "ChaptersSlider");
            chapters.mainMenuUIController = menu;
            chapters.positionChangeCallback = "MenuSliderValueChange";
            // The content transform must be set before the loop, because the chapter items are
            // parented under it.
            chapters.contentRectTransform = Build.Node(chapters.transform, "Content").GetComponent<RectTransform>();
            menu.chaptersSlider = chapters.gameObject;
            // The array length matches the two chapter names and the loop bound.
            menu.chapterItems = new ChapterItem[2];
            string[] chapterNames = { "ZombRunChapter1", "ZombRunFreeMode1" };
            for (int i = 0; i < 2; i++)
            {
                // Copied into a variable inside the loop because the for variable i is shared by
                // all iterations. A lambda that read chapterNames[i] would see i == 2 once the
                // loop ends and throw.
                string chapterName = chapterNames[i];
                ChapterItem item = Build.Add<ChapterItem>(chapters.contentRectTransform, i == 0 ? "Chapter1Item" : "FreeModeItem");
                item.chapterName = chapterName;
                item.chapterType = i == 0 ? ChapterItem.ChapterType.Chapter : ChapterItem.ChapterType.FreeMode;
                // Items are placed 900 units apart along x: the chapter at 0 and free mode at 900.
                item.GetComponent<RectTransform>().anchoredPosition = new Vector2(900f * i, 0f);
                item.gameObject.AddComponent<Button>().onClick.AddListener(() => menu.OpenGaragePanel(chapterName));
                Build.Node(item.transform, "LockedImage");
                menu.chapterItems[i] = item;
            }
            Build.Tap(menuPanel, "OptionsButton", menu.OpenOptionsPanel);
            Build.Tap(menuPanel, "CreditsButton", menu.OpenCreditsPanel);
            Build.Tap(menuPanel, "SaleButton", menu.OpenSalePanel);
            // The quit button, and the development button further down, show their panels directly
            // through SetActive(true) instead of through a controller method.
            Build.Tap(menuPanel, "QuitButton", () => menu.quitPanel.SetActive(true));
            Build.Tap(menuPanel, "FollowUsButton", () => menu.OpenURL("https://example.com/zombdrive"));
            menu.helpLinesScrollViewContent = Build.Node(menuPanel, "TipsScrollView/Content").transform;
            // A template with only a RectTransform and a Text component, kept on the controller as
            // the help-line text prefab.
            menu.helpLineTextPrefab = Build.Prefab("HelpLineText", typeof(RectTransform), typeof(Text));

            menu.garagePanel = Build.Node(canvas, "GaragePanel", false);
            Transform garage = menu.garagePanel.transform;
            CarsSlider cars = Build.Add<CarsSlider>(garage, "CarsSlider");
            cars.mainMenuUIController = menu;
            menu.carsSlider = cars.gameObject;
            // Prices are indexed by car position: car1 and car2 cost 0, and car6 costs 100000.
            int[] carPrices = { 0, 0, 5000, 15000, 40000, 100000 };
            menu.carItems = new CarItem[6];
            for (int i = 0; i < 6; i++)
            {
                // car is declared inside the loop body, so each click lambda captures its own
                // CarItem.
                CarItem car = Build.Add<CarItem>(cars.transform, "Content/Car" + (i + 1));
                car.carId = "car" + (i + 1);
                car.price = carPrices[i];
                // Only car1 is tied to a chapter name. The others get an empty string.
                car.carForChapterName = i == 0 ? "ZombRunChapter1" : string.Empty;
                car.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 300f);
                car.gameObject.AddComponent<Button>().onClick.AddListener(() => menu.ClickOnCar(car));
                Build.Node(car.transform, "LockedImage", false);
                Build.Label(car.transform, "PricePanel/Text");
                menu.carItems[i] = car;
            }
            // The play button is kept on the controller as a Button, not as a GameObject like the
            // top-bar buttons.
            menu.playButton = Build.Tap(garage, "PlayButton", menu.PlayChapter);
            Build.Tap(garage, "DevelopmentButton", () => menu.developmentPanel.SetActive(true));
            menu.engineUpgradeButton = Upgrade(menu, garage, "EngineUpgradeButton", "engine");
            menu.tireUpgradeButton = Upgrade(menu, garage, "TireUpgradeButton", "tires");
            menu.adrenalineTimeUpgradeButton = Upgrade(menu, garage, "AdrenalineTimeUpgradeButton", "adrenalineTime");
            menu.shieldUpgradeButton = Upgrade(menu, garage, "ShieldUpgradeButton", "shield");
            menu.fuelTankUpgradeButton = Upgrade(menu, garage, "FuelTankUpgradeButton", "fuelTank");

            // The upgrade panel's four labels include a slash path for the price text.
            menu.upgradePanel = Panel(canvas, "UpgradePanel", "Title", "StageText", "PricePanel/PriceText", "DescriptionText");
            Build.Add<Image>(menu.upgradePanel.transform, "PartImage");
            // Build.Close is called after the panel's own buttons are added.
            Build.Tap(menu.upgradePanel.transform, "UpgradeButton", menu.OpenUpgradedPanel);
            Build.Close(menu.upgradePanel);
            // The upgraded panel gets no close button from Build.Close here.
            menu.upgradedPanel = Panel(canvas, "UpgradedPanel", "StageText");
            Build.Add<Image>(menu.upgradedPanel.transform, "PartImage");

            menu.optionsPanel = Panel(canvas, "OptionsPanel");
            menu.musicToggle = Toggle(menu.optionsPanel.transform, "MusicToggle", menu.ToggleMusic);
            menu.sfxToggle = Toggle(menu.optionsPanel.transform, "SfxToggle", menu.ToggleSfx);
            menu.vibrationsToggle = Toggle(menu.optionsPanel.transform, "VibrationsToggle", menu.ToggleVibrations);
            menu.notificationsToggle = Toggle(menu.optionsPanel.transform, "NotificationsToggle", menu.ToggleNotifications);
            Build.Close(menu.optionsPanel);
            menu.creditsPanel = Panel(canvas, "CreditsPanel");
            Build.Close(menu.creditsPanel);
            menu.quitPanel = Panel(canvas, "QuitPanel");
            Build.Tap(menu.quitPanel.transform, "YesButton", menu.QuitGame);
            // With a button name given, Build.Close uses "NoButton" for the quit panel and
            // "OkButton" for the message panel.
            Build.Close(menu.quitPanel, "NoButton");
            menu.messagePanel = Panel(canvas, "MessagePanel", "MessageText");
            Build.Close(menu.messagePanel, "OkButton");
            menu.paymentDeclinedPanel = Panel(canvas, "PaymentDeclinedPanel");
            // The declined panel's text is set at build time, while the message panel's text is
            // left blank.
            Build.Label(menu.paymentDeclinedPanel.transform, "MessageText", "YOUR PAYMENT IS DECLINED");
            Build.Tap(menu.paymentDeclinedPanel.transform, "GetZombBucksButton", menu.OpenGetZombBucksPanel);
            Build.Close(menu.paymentDeclinedPanel);

            menu.getZombBucksPanel = Panel(canvas, "GetZombBucksPanel");
            // Each row pairs a button name with an IAPManager product constant, so this table
            // holds six products.
            string[,] products =
            {
                { "DoubleZombBucksButton", IAPManager.productDoubleZombBucks }, { "ZombBucks20000Button", IAPManager.productZombBucks20000 },
                { "ZombBucks50000Button", IAPManager.productZombBucks50000 }, { "ZombBucks150000Button", IAPManager.productZombBucks150000 },
                { "ZombBucks400000Button", IAPManager.productZombBucks400000 }, { "ZombBucks1000000Button", IAPManager.productZombBucks1000000 },
            };
            for (int i = 0; i < products.GetLength(0); i++)
            {
                // Copied per iteration for the same capture reason as the chapter loop, so each
                // buy button passes its own product id.
                string productId = products[i, 1];
                Build.Tap(menu.getZombBucksPanel.transform, products[i, 0], () => menu.BuyProduct(productId));
            }
            menu.restorePurchasesButton = Build.Tap(menu.getZombBucksPanel.transform, "RestorePurchasesButton", menu.RestorePurchases).gameObject;
            Build.Tap(menu.getZombBucksPanel.transform, "CloseButton", menu.CloseGetZombBucksPanel);
            menu.salePanel = Panel(canvas, "SalePanel");
            Build.Node(menu.salePanel.transform, "SaleItemsGrid");
            Build.Close(menu.salePanel);

            // The gift panels form a chain: the gift panel offers double or collect, the doubled
            // panel offers double again or collect, and the doubled-again panel only offers
            // collect. Each has its own timer label on the controller.
            menu.giftPanel = Panel(canvas, "GiftPanel", "Image/Text");
            Build.Tap(menu.giftPanel.transform, "ActionButton", menu.DoubleGift);
            Build.Tap(menu.giftPanel.transform, "CollectButton", menu.CollectGift);
            menu.giftPanelTimerText = Build.Label(menu.giftPanel.transform, "TimerText");
            menu.giftDoubledPanel = Panel(canvas, "GiftDoubledPanel", "Image/Text");
            Build.Tap(menu.giftDoubledPanel.transform, "DoubleAgainButton", menu.DoubleAgainGift);
            Build.Tap(menu.giftDoubledPanel.transform, "CollectButton", menu.CollectDoubledGift);
            menu.doubledGiftPanelTimerText = Build.Label(menu.giftDoubledPanel.transform, "TimerText");
            menu.giftDoubledAgainPanel = Panel(canvas, "GiftDoubledAgainPanel", "Image/Text");
            Build.Tap(menu.giftDoubledAgainPanel.transform, "CollectButton", menu.CollectDoubledAgainGift);
            menu.doubledAgainGiftPanelTimerText = Build.Label(menu.giftDoubledAgainPanel.transform, "TimerText");

            menu.dailyRewardPanel = Panel(canvas, "DailyRewardPanel");
            // Builds seven day slots. Each has a "DayNOff" label and a "DayNOn" node with text,
            // image, price, claim label and a DailyRewardAlternator; day 3, for example, gives
            // "Day3Off" and "Day3On".
            for (int day = 1; day <= 7; day++)
            {
                Build.Label(menu.dailyRewardPanel.transform, "Day" + day + "Off", "DAY " + day);
                Transform on = Build.Node(menu.dailyRewardPanel.transform, "Day" + day + "On", false).transform;
                Build.Label(on, "Text", "DAY " + day);
                Build.Node(on, "Image");
                Build.Label(on, "PriceText");
                Build.Label(on, "ClaimNowText", "CLAIM NOW");
                on.gameObject.AddComponent<DailyRewardAlternator>();
            }
            Build.Tap(menu.dailyRewardPanel.transform, "ReceiveButton", menu.ReceiveDailyReward);
            // The received panel reads its reward text and price from two labels under "Reward".
            menu.dailyRewardReceivedPanel = Panel(canvas, "DailyRewardReceivedPanel", "Reward/Text", "Reward/PriceText");

            menu.FBPanel = Panel(canvas, "FBPanel");
            Transform fbPanel = menu.FBPanel.transform;
            Build.Tap(fbPanel, "LoginButton", fbManager.Login);
            menu.FBFullName = Build.Label(fbPanel, "FBFullName");
            // The name input and the save and cancel buttons are created with the false flag,
            // while the change button is not.
            menu.playerNameInput = Build.Add<InputField>(fbPanel, "PlayerNameInput", false).gameObject;
            menu.changePlayerNameButton = Build.Tap(fbPanel, "ChangePlayerNameButton", menu.ChangePlayerNameButtonPress).gameObject;
            menu.savePlayerNameButton = Build.Tap(fbPanel, "SavePlayerNameButton", menu.SavePlayerNameButtonPress, false).gameObject;
            menu.cancelPlayerNameButton = Build.Tap(fbPanel, "CancelPlayerNameButton", menu.CancelPlayerNameButtonPress, false).gameObject;
            menu.FBProfilePicture = Build.Add<RawImage>(fbPanel, "FBProfilePicture").gameObject;
            // Each row pairs a label name under StatsPanel with the player field name given to
            // that label's CountFBStatsText.
            string[,] stats = { { "TotalDistanceText", "TotalDistanceDriven" }, { "AchievementsText", "AchievementsGot" }, { "ZombiesHitText", "ZombiesHit" }, { "CarsText", "CarsUnlocked" }, { "ZombBucksText", "ZombBucks" }, { "GiftsText", "GiftsReceived" } };
            for (int i = 0; i < stats.GetLength(0); i++) Build.Label(fbPanel, "StatsPanel/" + stats[i, 0]).gameObject.AddComponent<CountFBStatsText>().playerField = stats[i, 1];
            Build.Tap(fbPanel, "AchievementsTabButton", menu.ShowAchievementsPanel);
            Build.Tap(fbPanel, "LeaderboardsTabButton", menu.ShowLeaderboardsPanel);
            Build.Tap(fbPanel, "CloseButton", menu.CloseFBPanel);
            menu.achievementsPanel = Build.Node(fbPanel, "AchievementsPanel", false);
            menu.achievementsScrollRectContentTransform = Build.Node(menu.achievementsPanel.transform, "ScrollView/Content").transform;
            Build.Tap(menu.achievementsPanel.transform, "CollectedAchievementsButton", menu.ShowCollectedAchievementsPanel);
            // The collected-achievements container is kept as a Transform, not a GameObject.
            menu.collectedAchievementsPanel = Build.Node(menu.achievementsPanel.transform, "CollectedAchievements/Content").transform;
            menu.leaderboardsPanel = Build.Node(fbPanel, "LeaderboardsPanel", false);
            menu.leaderboardsChaptersPanel = Build.Node(menu.leaderboardsPanel.transform, "LeaderboardsChaptersPanel");
            // Only one chapter button exists under the leaderboard chapters panel.
            Build.Tap(menu.leaderboardsChaptersPanel.transform, "Chapter1Button", menu.SelectLeaderboardsChapter);
            menu.leaderboardsStatsPanel = Build.Node(menu.leaderboardsPanel.transform, "LeaderboardsStatsPanel", false);
            Build.Tap(menu.leaderboardsStatsPanel.transform, "DistanceButton", menu.ShowDistanceDrivenLeaderboards);
            Build.Tap(menu.leaderboardsStatsPanel.transform, "ZombiesButton", menu.ShowZombiesKilledLeaderboards);
            menu.leaderboardsScrollRectContentTransform = Build.Node(menu.leaderboardsStatsPanel.transform, "ScrollView/Content").transform;

            menu.developmentPanel = Panel(canvas, "DevelopmentPanel");
            DevelopmentPanelController development = menu.developmentPanel.AddComponent<DevelopmentPanelController>();
            Transform devPanel = menu.developmentPanel.transform;
            // A local function that captures devPanel. It subscribes each handler to onEndEdit, so
            // the handler runs when editing ends.
            InputField Field(string name, UnityEngine.Events.UnityAction onEndEdit)
            {
                InputField field = Build.Add<InputField>(devPanel, name);
                field.onEndEdit.AddListener(onEndEdit);
                return field;
            }
            development.engineUpgradeLevelInputField = Field("EngineUpgradeLevelInputField", development.EngineUpgradeLevelInputFieldValueChanged);
            development.tireUpgradeLevelInputField = Field("TireUpgradeLevelInputField", development.TireUpgradeLevelInputFieldValueChanged);
            development.adrenalineTimeUpgradeLevelInputField = Field("AdrenalineTimeUpgradeLevelInputField", development.AdrenalineTimeUpgradeLevelInputFieldValueChanged);
            development.shieldUpgradeLevelInputField = Field("ShieldUpgradeLevelInputField", development.ShieldUpgradeLevelInputFieldValueChanged);
            development.fuelTankUpgradeLevelInputField = Field("FuelTankUpgradeLevelInputField", development.FuelTankUpgradeLevelInputFieldValueChanged);
            development.playerStartPositionInputField = Field("PlayerStartPositionInputField", development.PlayerStartPositionInputFieldValueChanged);
            development.playerInitialHealthInputField = Field("PlayerInitialHealthInputField", development.PlayerInitialHealthInputFieldValueChanged);
            development.moneyForZombieKillInputField = Field("MoneyForZombieKillInputField", development.MoneyForZombieKillInputFieldValueChanged);
            development.damageFromRockInputField = Field("DamageFromRockInputField", development.DamageFromRockInputFieldValueChanged);
            development.damageFromBarrelInputField = Field("DamageFromBarrelInputField", development.DamageFromBarrelInputFieldValueChanged);
            development.damageFromTreeInputField = Field("DamageFromTreeInputField", development.DamageFromTreeInputFieldValueChanged);
            // The development panel also has two plain buttons besides the input fields.
            Build.Tap(devPanel, "ClearAchievementsButton", development.ClearAchievements);
            Build.Tap(devPanel, "SetFirstTimePlayButton", development.SetFirstTimePlay);
            Build.Close(menu.developmentPanel);

            menu.achievementItem = Row("AchievementItem", "Text", "RewardText");
            // The achievement row template carries the Achievement component and a CollectButton.
            menu.achievementItem.AddComponent<Achievement>();
            Build.Add<Button>(menu.achievementItem.transform, "CollectButton");
            menu.leaderboardsDistanceDrivenItem = Row("LeaderboardsDistanceDrivenItem", "PlayerName", "StatsPanel/Text");
            menu.leaderboardsZombiesKilledItem = Row("LeaderboardsZombiesKilledItem", "PlayerName", "StatsPanel/Text");
            // Both leaderboard row templates get a ProfileImage child.
            foreach (GameObject row in new[] { menu.leaderboardsDistanceDrivenItem, menu.leaderboardsZombiesKilledItem }) Build.Add<RawImage>(row.transform, "ProfileImage");
            menu.collectedAchievementItem = Row("CollectedAchievementItem", "Text");
            Build.Add<Image>(menu.collectedAchievementItem.transform, "Image");
            menu.saleItemPanel = Row("SaleItemPanel", "CoutText", "PriceText");
            Build.Add<Image>(menu.saleItemPanel.transform, "ItemImage");
            menu.movingBGImage = Build.Add<Image>(canvas, "MovingBGImage");
            // Build.Fill(menu) runs last, after every field and listener above has been set.
            Build.Fill(menu);

            // The Facebook SDK's example pay menu, as the SDK's example scene would hold it.
            Build.Node(null, "FacebookPayMenu").AddComponent(typeof(GameController).Assembly.GetType("Facebook.Unity.Example.Pay"));
        }
    }
}
