/*
 * Runs the main menu and garage screens of the game. It switches between the menu and garage
 * panels, keeps the animated ZombBucks counter, the gift countdown and the daily reward in step
 * with player data, and handles car purchases and part upgrades. Nearly all persistent state lives
 * on GameController.instance: this component reads it, changes balances and levels there, and
 * calls SaveGame after gift, reward, upgrade and setting changes. Timers come from Invoke and
 * InvokeRepeating: the gift countdown runs every second, the money count-up every 0.05 s, and some
 * panels close themselves after one second. Server-backed lists (achievements, leaderboards, sale
 * offers, player name) are fetched in coroutines that destroy their old rows and rebuild them from
 * the JSON reply. Gift and daily-reward grants run inside GameController.GetServerTime callbacks,
 * so they use the server-derived localTimeFromServerTime rather than the device clock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System;

namespace ZombDrive
{
    /// <summary>
    /// Expects GameController.instance to exist before Start and every inspector reference to be
    /// assigned. Children of panels and buttons are reached by fixed names through transform.Find,
    /// so renaming a child in the scene breaks the lookup that uses it.
    /// </summary>
    public class MainMenuUIController : MonoBehaviour
    {
        /// <summary>
        /// Rows spawned by ShowSalePanel. They are destroyed and the list is cleared at the start
        /// of each refresh, so old offers never stack under new ones.
        /// </summary>
        private List<GameObject> saleItemGameObjects = new List<GameObject>();
        /// <summary>
        /// Rows built by ShowAchievementsPanelCoroutine, emptied before each request is sent.
        /// </summary>
        private List<GameObject> achievementItemGameObjects = new List<GameObject>();
        /// <summary>
        /// Shared by both leaderboard coroutines, so switching between the distance board and the
        /// zombie board replaces the rows instead of appending to them.
        /// </summary>
        private List<GameObject> leaderboardItemGameObjects = new List<GameObject>();
        /// <summary>
        /// Rows built by ShowCollectedAchievementsPanelCoroutine, emptied before each request is
        /// sent.
        /// </summary>
        private List<GameObject> collectedAchievementItemGameObjects = new List<GameObject>();

        /// <summary>
        /// Plays the rewarded ads started by DoubleGift, DoubleAgainGift and
        /// OpenRandomFreeZombBucksPanel.
        /// </summary>
        public UnityAdsManager unityAdsManager;

        public GameObject menuPanel;
        public GameObject garagePanel;
        public GameObject optionsPanel;
        public GameObject freeZombBucksInvitePanel;
        public GameObject freeZombBucksFollowUsPanel;
        public GameObject freeZombBucksSharePanel;
        public GameObject giftPanel;
        public GameObject giftDoubledPanel;
        public GameObject giftDoubledAgainPanel;
        public GameObject paymentDeclinedPanel;
        public GameObject getZombBucksPanel;
        public GameObject dailyRewardPanel;
        public GameObject dailyRewardReceivedPanel;
        public GameObject salePanel;
        public GameObject upgradePanel;
        public GameObject upgradedPanel;
        public GameObject messagePanel;
        public GameObject FBPanel;
        public GameObject carsSlider;
        public GameObject chaptersSlider;
        public GameObject creditsPanel;
        public GameObject[] achievementGameObjects;
        public GameObject achievementCountImage;
        public GameObject achievementItem;
        public GameObject leaderboardsDistanceDrivenItem;
        public GameObject leaderboardsZombiesKilledItem;
        public GameObject collectedAchievementItem;
        public GameObject achievementsPanel;
        public GameObject leaderboardsPanel;
        public Transform achievementsScrollRectContentTransform;
        public Transform leaderboardsScrollRectContentTransform;
        public Transform collectedAchievementsPanel;
        public GameObject developmentPanel;
        public Text FBFullName;
        public GameObject playerNameInput;
        public GameObject FBProfilePicture;
        public Button playButton;
        /// <summary>
        /// Parent and prefab for the tip lines, which Start creates once, one per string in
        /// GameController.instance.tipsTexts.
        /// </summary>
        public Transform helpLinesScrollViewContent;
        public GameObject helpLineTextPrefab;
        public GameObject restorePurchasesButton;
        public GameObject moneyShopButton;
        public GameObject zombookButton;
        public GameObject giftButton;
        public GameObject freeZombBucksButton;
        public GameObject backToMainMenuButton;
        public GameObject saleItemPanel;
        public Image movingBGImage;
        public GameObject staticBG;
        public Text moneyCountText;
        public Text giftTimerText;
        /// <summary>
        /// Enabled when the gift becomes ready, so the gift button shakes. ShowGiftPanel disables
        /// it again and zeroes its rotation, so the button doesn't stay tilted at whatever angle
        /// the shake left it.
        /// </summary>
        public VibrateElement giftButtonImageVibrateElement;
        public Text giftPanelTimerText;
        public Text doubledGiftPanelTimerText;
        public Text doubledAgainGiftPanelTimerText;
        public Sprite menuPanelMovingBG;
        public Sprite garagePanelMovingBG;

        /// <summary>
        /// Set by OpenUpgradePanel and read by OpenUpgradedPanel. It must be engine, tires,
        /// adrenalineTime, shield or fuelTank; any other value matches no branch, and the purchase
        /// step then shows the declined panel.
        /// </summary>
        private string activeUpgradeType;
        /// <summary>
        /// Becomes true once the server-time check confirms the gift time has passed. While it is
        /// true, GiftCounter alternates the button label instead of counting down.
        /// </summary>
        private bool giftReady = false;
        /// <summary>
        /// The children named UpgradedPanel under each of the five upgrade buttons. They are cached
        /// in Start, and each is shown when its part is at its maximum level.
        /// </summary>
        private GameObject engineUpgradedPanel;
        private GameObject tireUpgradedPanel;
        private GameObject adrenalineTimeUpgradedPanel;
        private GameObject shieldUpgradedPanel;
        private GameObject fuelTankUpgradedPanel;

        /// <summary>
        /// Stops DailyRewards from opening the reward panel more than once while this component
        /// exists, even though CloseFBPanel calls it again.
        /// </summary>
        private bool dailyRewardShown = false;

        public Sprite engineSprite;
        public Sprite tireSprite;
        public Sprite adrenalineTimeSprite;
        public Sprite shieldSprite;
        public Sprite fuelTankSprite;
        public Sprite moneySprite;
        public Sprite carSprite;

        public Button engineUpgradeButton;
        public Button tireUpgradeButton;
        public Button adrenalineTimeUpgradeButton;
        public Button shieldUpgradeButton;
        public Button fuelTankUpgradeButton;

        public Toggle musicToggle;
        public Toggle sfxToggle;
        public Toggle vibrationsToggle;
        public Toggle notificationsToggle;

        public AudioController mainMenuAudio;

        public ChapterItem[] chapterItems;
        public CarItem[] carItems;

        public AudioClip mainMenuAudioClip;
        public AudioClip garageAudioClip;
        public AudioClip garageAudioClipFXBG;

        public GameObject quitPanel;

        public Sprite drivenDistanceImage;
        public Sprite zombiesHitImage;
        public Sprite giftsReceivedImage;

        /// <summary>
        /// The balance the count-up animation starts from, copied from
        /// GameController.instance.oldMoneyCountText at the start of each SetMoneyCountText.
        /// </summary>
        private int oldMoneyCountText;
        public AudioSFX mainMenuAudioSFX;
        public AudioClip billCounterClip;
        public AudioClip cachCheckoutClip;
        /// <summary>
        /// This flag and moneyStartedLerpingTime drive the three-second count-up in
        /// SetMoneyCountTextCounter.
        /// </summary>
        private bool moneyIsLerping = false;
        private float moneyStartedLerpingTime;
        public AudioSFX garageAudioSFX;
        /// <summary>
        /// NonSerialized keeps this field out of the inspector and out of serialized scene data, so
        /// it starts false on every load. OpenGetZombBucksPanel refuses to open the shop until it
        /// becomes true.
        /// </summary>
        [System.NonSerialized] public bool purchasesInitialized = false;
        public IAPManager iapManager;
        public GameObject leaderboardsChaptersPanel;
        public GameObject leaderboardsStatsPanel;

        public GameObject changePlayerNameButton;
        public GameObject savePlayerNameButton;
        public GameObject cancelPlayerNameButton;
                  
        /// <summary>
        /// Builds the first screen state. The order matters: the UpgradedPanel children must be
        /// cached before SetMoneyCountText runs, because that call ends in
        /// RefreshGarageUpgradeButtons, which toggles those panels.
        /// </summary>
        void Start()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                restorePurchasesButton.SetActive(false);
            }

            // The toggles are set from the saved settings here. AutoSetSoundMute applies them to
            // the audio sources later in Start.
            musicToggle.isOn = GameController.instance.musicOn;
            sfxToggle.isOn = GameController.instance.sfxOn;
            vibrationsToggle.isOn = GameController.instance.vibrationsOn;
            notificationsToggle.isOn = GameController.instance.notificationsOn;

            // Transform.Find returns null when a button has no child named UpgradedPanel, and
            // reading .gameObject on that null throws. Each upgrade button must therefore carry
            // that child.
            engineUpgradedPanel = engineUpgradeButton.gameObject.transform.Find("UpgradedPanel").gameObject;
            tireUpgradedPanel = tireUpgradeButton.gameObject.transform.Find("UpgradedPanel").gameObject;
            adrenalineTimeUpgradedPanel = adrenalineTimeUpgradeButton.gameObject.transform.Find("UpgradedPanel").gameObject;
            shieldUpgradedPanel = shieldUpgradeButton.gameObject.transform.Find("UpgradedPanel").gameObject;
            fuelTankUpgradedPanel = fuelTankUpgradeButton.gameObject.transform.Find("UpgradedPanel").gameObject;

            SetMoneyCountText();
            SetMenuCommonButtonsToMainMenuState();

            // Forces a canvas layout pass in the same frame, after the shared buttons have been
            // repositioned and before the sliders are placed.
            Canvas.ForceUpdateCanvases();

            movingBGImage.sprite = menuPanelMovingBG;

            // Calls GiftCounter at once and then once per second.
            InvokeRepeating("GiftCounter", 0f, 1f);

            // Starting car states: 1 is owned, 4 is locked behind the first chapter and 3 is
            // buyable (see ClickOnCar). car1 starts owned and car2 locked. When the garage opens,
            // SetCarItems replaces these states with ones based on what the player owns.
            foreach (Transform carTransform in carsSlider.transform.Find("Content"))
            {
                CarItem carItem = carTransform.gameObject.GetComponent<CarItem>();

                if (carItem.carId == "car1")
                {
                    carItem.SetState(1);
                }
                else if (carItem.carId == "car2")
                {
                    carItem.SetState(4);
                }
                else
                {
                    carItem.SetState(3);
                }
            }

            // Only requests server time. The reward panel appears from the callback, which may run
            // after the rest of Start has finished.
            DailyRewards();

            // The menu music plays at 0.3 volume and the garage music at 0.2 (see
            // OpenGaragePanel).
            mainMenuAudio.gameObject.GetComponent<AudioSource>().volume = 0.3f;

            // When returning to the garage, chapterEndToGarage sends the player to the
            // ZombRunFreeMode1 garage one time and clears itself; otherwise the garage of the last
            // active chapter reopens. OpenGaragePanel does nothing if the player lacks that
            // chapter.
            if (GameController.instance.defaultToGarage)
            {
                if (GameController.instance.chapterEndToGarage)
                {
                    GameController.instance.chapterEndToGarage = false;
                    OpenGaragePanel("ZombRunFreeMode1");
                }
                else
                {
                    OpenGaragePanel(GameController.instance.currentlyActiveChapterName);
                }
            }
            else
            {
                // Restores the chapter slider to the position saved on GameController.
                chaptersSlider.GetComponent<ChaptersSlider>().SetSelectedPosition(GameController.instance.menuSliderSelectedPosition);

                mainMenuAudio.PlaySoundByLoading(mainMenuAudioClip);
            }

            AutoSetSoundMute();
            SetChapterItems();

            // The flag is cleared before the shop opens, so the request is used only once.
            if (GameController.instance.openShopPanel)
            {
                GameController.instance.openShopPanel = false;
                OpenGetZombBucksPanel();
            }

            // Adds one text row per tip. The rows are never cleared, so repeated runs would add
            // duplicates; as a Unity Start callback this runs once per component.
            foreach (string tipsText in GameController.instance.tipsTexts)
            {
                GameObject tipItem = Instantiate(helpLineTextPrefab, helpLinesScrollViewContent);
                tipItem.GetComponent<Text>().text = tipsText;
            }
        }

        /// <summary>
        /// Marks each chapter item available when the player owns that chapter. Called from Start
        /// and each time the main menu panel reopens.
        /// </summary>
        public void SetChapterItems()
        {
            foreach (ChapterItem chapterItem in chapterItems)
            {
                chapterItem.SetAvailable(GameController.instance.HasChapter(chapterItem.chapterName));
            }
        }

        /// <summary>
        /// The panel opens only from the server-time callback, and only when it hasn't been shown
        /// yet, the player is logged in and GameController reports a ready reward.
        /// </summary>
        public void DailyRewards()
        {
            GameController.instance.GetServerTime((localTimeFromServerTime) =>
            {
                if (!dailyRewardShown && GameController.instance.IsLoggedIn() && GameController.instance.DailyRewardReady())
                {
                    // All seven Off markers are shown and all On markers hidden first, so a marker
                    // lit for an earlier day never stays on.
                    dailyRewardPanel.transform.Find("Day1Off").gameObject.SetActive(true);
                    dailyRewardPanel.transform.Find("Day2Off").gameObject.SetActive(true);
                    dailyRewardPanel.transform.Find("Day3Off").gameObject.SetActive(true);
                    dailyRewardPanel.transform.Find("Day4Off").gameObject.SetActive(true);
                    dailyRewardPanel.transform.Find("Day5Off").gameObject.SetActive(true);
                    dailyRewardPanel.transform.Find("Day6Off").gameObject.SetActive(true);
                    dailyRewardPanel.transform.Find("Day7Off").gameObject.SetActive(true);

                    dailyRewardPanel.transform.Find("Day1On").gameObject.SetActive(false);
                    dailyRewardPanel.transform.Find("Day2On").gameObject.SetActive(false);
                    dailyRewardPanel.transform.Find("Day3On").gameObject.SetActive(false);
                    dailyRewardPanel.transform.Find("Day4On").gameObject.SetActive(false);
                    dailyRewardPanel.transform.Find("Day5On").gameObject.SetActive(false);
                    dailyRewardPanel.transform.Find("Day6On").gameObject.SetActive(false);
                    dailyRewardPanel.transform.Find("Day7On").gameObject.SetActive(false);

                    dailyRewardPanel.SetActive(true);

                    // whichReward must be 1 to 7 to match a Day child, or the Find returns null
                    // and the next call throws. For example, 3 hides Day3Off, shows Day3On and
                    // writes GetDailyRewardAmount(3) into its PriceText.
                    int whichReward = GameController.instance.WhichDailyRewardIsReady();
                    int rewardToShow = GameController.instance.GetDailyRewardAmount(whichReward);

                    dailyRewardPanel.transform.Find("Day" + whichReward + "Off").gameObject.SetActive(false);
                    Transform dayOnTransform = dailyRewardPanel.transform.Find("Day" + whichReward + "On");
                    dayOnTransform.gameObject.SetActive(true);
                    dayOnTransform.Find("PriceText").GetComponent<Text>().text = rewardToShow.ToString();

                    dailyRewardShown = true;
                }
            });
        }

        /// <summary>
        /// Mutes the music source when musicOn is false and both sound-effect sources when sfxOn is
        /// false. Called at the end of Start and after the music or sfx toggle changes.
        /// </summary>
        public void AutoSetSoundMute()
        {
            mainMenuAudio.gameObject.GetComponent<AudioSource>().mute = !GameController.instance.musicOn;
            mainMenuAudioSFX.gameObject.GetComponent<AudioSource>().mute = !GameController.instance.sfxOn;
            garageAudioSFX.gameObject.GetComponent<AudioSource>().mute = !GameController.instance.sfxOn;
        }

        /// <summary>
        /// Unity reports the Android back button as Escape, so pressing back opens the quit
        /// confirmation instead of leaving at once.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                quitPanel.SetActive(true);
            }
        }

        /// <summary>
        /// Shows GameController's ad network error text in the shared message panel.
        /// </summary>
        public void ShowNetworkError()
        {
            messagePanel.transform.Find("MessageText").GetComponent<Text>().text = GameController.instance.adRewardNetworkErrorMessage;
            messagePanel.SetActive(true);
        }

        public void QuitGame()
        {
            GameController.instance.QuitGame();
        }

        /// <summary>
        /// The badge shows the uncollected count (3 uncollected shows "3") and is hidden when the
        /// count is 0.
        /// </summary>
        public void RefreshAcievementCountImage()
        {
            if (GameController.instance.GetUncollectedAchievementCount() > 0)
            {
                achievementCountImage.SetActive(true);
                achievementCountImage.transform.Find("Text").gameObject.GetComponent<Text>().text = Convert.ToString(GameController.instance.GetUncollectedAchievementCount());
            }
            else
            {
                achievementCountImage.SetActive(false);
            }
        }

        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// Only states 3 (buyable) and 4 (locked) have an effect. A purchase checks the balance
        /// first: a price of 5000 with 7000 ZombBucks leaves 2000, sets the car to state 1, adds it
        /// to the player and animates the drop. With too little money the declined panel opens.
        /// </summary>
        public void ClickOnCar(CarItem carItem)
        {
            if (carItem.state == 1)
            {
            }
            if (carItem.state == 2)
            {
            }
            if (carItem.state == 3) // buyable
            {
                if (GameController.instance.zombBucks >= carItem.price)
                {
                    GameController.instance.zombBucks -= carItem.price;

                    carItem.SetState(1);
                    GameController.instance.AddCarToPlayer(carItem);
                    SetMoneyCountText();
                    RefreshGarageUpgradeButtons();
                    // Re-evaluated because the bought car may be the one the slider has selected,
                    // which could not be played before.
                    playButton.interactable = GameController.instance.HasCar(GameController.instance.selectedCarId);
                }
                else
                {
                    paymentDeclinedPanel.SetActive(true);
                }
            }
            if (carItem.state == 4) // locked, but has to unlock the previous chapter first
            {
                ShowMessage("You have to complete the first chapter to unlock this car", 1);
            }
        }

        /// <summary>
        /// Runs every second through InvokeRepeating. While counting down, it uses the device clock
        /// only for the displayed time. Once the device clock says the time is up, readiness is
        /// confirmed against server time in GiftCounterCallback. Logged-out players just see GIFTS.
        /// </summary>
        void GiftCounter()
        {
            if (GameController.instance.IsLoggedIn())
            {
                if (!giftReady)
                {
                    // nextGiftReceiveDate is the text ShowGiftPanel writes in yyyy-MM-dd HH:mm:ss
                    // form, parsed back here.
                    DateTime giftReceiveDate = Convert.ToDateTime(GameController.instance.nextGiftReceiveDate);
                    DateTime localTime = DateTime.Now;

                    TimeSpan giftRemainingTime = giftReceiveDate.Subtract(localTime);

                    if (giftRemainingTime.TotalSeconds >= 0)
                    {
                        giftTimerText.text = giftRemainingTime.Minutes + "m " + giftRemainingTime.Seconds + "s";
                        giftPanelTimerText.text = "NEXT GIFT READY IN:\n" + giftRemainingTime.Minutes + "min " + giftRemainingTime.Seconds + "sec";
                        doubledGiftPanelTimerText.text = "NEXT GIFT READY IN:\n" + giftRemainingTime.Minutes + "min " + giftRemainingTime.Seconds + "sec";
                        doubledAgainGiftPanelTimerText.text = "NEXT GIFT READY IN:\n" + giftRemainingTime.Minutes + "min " + giftRemainingTime.Seconds + "sec";
                    }

                    // At exactly zero, both this block and the one above run. Each tick after the
                    // local deadline asks for server time again until the callback sets giftReady.
                    // For example, if the device clock runs 30 s ahead of the server, about 30
                    // requests are made before the gift becomes ready.
                    if (giftRemainingTime.TotalSeconds <= 0)
                    {
                        GameController.instance.GetServerTime((localTimeFromServerTime) => {
                            GiftCounterCallback();
                        });                        
                    }
                }
                else
                {
                    // Once the gift is ready, the label alternates between READY and COLLECT every
                    // second.
                    if (giftTimerText.text == "READY")
                        giftTimerText.text = "COLLECT";
                    else
                        giftTimerText.text = "READY";
                }
            }
            else
            {
                giftTimerText.text = "GIFTS";
            }
        }

        /// <summary>
        /// Runs the same remaining-time test as GiftCounter, but against the server-derived time,
        /// so readiness is decided by that time and not by the device clock.
        /// </summary>
        void GiftCounterCallback()
        {
            DateTime giftReceiveDate = Convert.ToDateTime(GameController.instance.nextGiftReceiveDate);
            DateTime localTime = GameController.instance.localTimeFromServerTime;

            TimeSpan giftRemainingTime = giftReceiveDate.Subtract(localTime);

            if (giftRemainingTime.TotalSeconds <= 0)
            {
                giftTimerText.text = "READY";
                giftReady = true;
                giftButtonImageVibrateElement.enabled = true;
            }
        }

        /// <summary>
        /// First re-enables the doubling button that DoubleGift disables. For a ready gift, the
        /// server-time callback stops the shake, fixes the reward at 500, moves the next gift time
        /// forward and clears giftReady before showing the panel. The countdown therefore restarts
        /// whether or not the player collects.
        /// </summary>
        public void ShowGiftPanel()
        {
            giftPanel.transform.Find("ActionButton").GetComponent<Button>().interactable = true;

            if (GameController.instance.IsLoggedIn())
            {
                if (giftReady)
                {
                    GameController.instance.GetServerTime((localTimeFromServerTime) => {

                        giftButtonImageVibrateElement.enabled = false;
                        giftButtonImageVibrateElement.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                        GameController.instance.randomCalculatedZombBucksRewardAmount = 500;
 
                        // Written in the format GiftCounter parses. For example, a server time of
                        // 12:00:00 with giftTimeIfNotDoubled 30 gives 12:30:00 on the same day.
                        GameController.instance.nextGiftReceiveDate = GameController.instance.localTimeFromServerTime.AddMinutes(GameController.instance.giftTimeIfNotDoubled).ToString("yyyy-MM-dd HH:mm:ss");
                        Debug.Log(" GameController.instance.nextGiftReceiveDate: " + GameController.instance.nextGiftReceiveDate);
                        giftReady = false;

                        giftPanel.SetActive(true);
                        giftPanel.transform.Find("Image/Text").GetComponent<Text>().text = Convert.ToString(GameController.instance.randomCalculatedZombBucksRewardAmount);
                    });
                }
                else
                {
                    ShowMessage("Gift will be ready soon, come back later!", 1);
                }
            }
            else
            {
                ShowMessage(GameController.instance.notLoggedInError, 1);
            }
        }

        /// <summary>
        /// Credits randomCalculatedZombBucksRewardAmount, counts one received gift and saves. All
        /// three gift panels close, whichever one was open.
        /// </summary>
        public void CollectGift()
        {
            giftPanel.SetActive(false);
            giftDoubledPanel.SetActive(false);
            giftDoubledAgainPanel.SetActive(false);
            GameController.instance.zombBucks += GameController.instance.randomCalculatedZombBucksRewardAmount;
            GameController.instance.giftsReceived += 1;
            GameController.instance.SaveGame();
            SetMoneyCountText();
        }

        /// <summary>
        /// Runs the same steps as CollectGift. The amount credited is whatever
        /// randomCalculatedZombBucksRewardAmount holds when this runs.
        /// </summary>
        public void CollectDoubledGift()
        {
            giftPanel.SetActive(false);
            giftDoubledPanel.SetActive(false);
            giftDoubledAgainPanel.SetActive(false);
            GameController.instance.zombBucks += GameController.instance.randomCalculatedZombBucksRewardAmount;
            GameController.instance.giftsReceived += 1;
            GameController.instance.SaveGame();
            SetMoneyCountText();
        }

        /// <summary>
        /// Runs the same steps as CollectGift, using the current value of
        /// randomCalculatedZombBucksRewardAmount.
        /// </summary>
        public void CollectDoubledAgainGift()
        {
            giftPanel.SetActive(false);
            giftDoubledPanel.SetActive(false);
            giftDoubledAgainPanel.SetActive(false);
            GameController.instance.zombBucks += GameController.instance.randomCalculatedZombBucksRewardAmount;
            GameController.instance.giftsReceived += 1;
            GameController.instance.SaveGame();
            SetMoneyCountText();
        }

        /// <summary>
        /// Closes the gift panels and disables the gift panel's action button before the ad starts,
        /// so that panel can't start a second doubling of the same gift. ShowGiftPanel re-enables
        /// the button for the next gift.
        /// </summary>
        public void DoubleGift()
        {
            giftPanel.SetActive(false);
            giftDoubledPanel.SetActive(false);
            giftDoubledAgainPanel.SetActive(false);
            giftPanel.transform.Find("ActionButton").GetComponent<Button>().interactable = false;
            unityAdsManager.ShowRewardedAdForDoubledGift();
        }

        /// <summary>
        /// Disables DoubleAgainButton on the doubled panel before the second ad starts.
        /// </summary>
        public void DoubleAgainGift()
        {
            giftPanel.SetActive(false);
            giftDoubledPanel.SetActive(false);
            giftDoubledAgainPanel.SetActive(false);
            giftDoubledPanel.transform.Find("DoubleAgainButton").GetComponent<Button>().interactable = false;
            unityAdsManager.ShowRewardedAdForDoubledAgainGift();
        }

        /// <summary>
        /// Credits the reward inside the server-time callback, so lastRewardReceivedDate holds
        /// server-derived time. The balance, date, received flag and day number are all set before
        /// SaveGame, and only then does the counter animate.
        /// </summary>
        public void ReceiveDailyReward()
        {
            GameController.instance.GetServerTime((localTimeFromServerTime) =>
            {
                // With no reward ready (a second tap, say), the panel closes and nothing is
                // credited.
                if (!GameController.instance.DailyRewardReady())
                {
                    dailyRewardPanel.SetActive(false);
                    return;
                }

                int whichReward = GameController.instance.WhichDailyRewardIsReady();
                int rewardToShow = GameController.instance.GetDailyRewardAmount(whichReward);

                dailyRewardReceivedPanel.transform.Find("Reward/Text").GetComponent<Text>().text = "ZOMB BUCKS";
                dailyRewardReceivedPanel.transform.Find("Reward/PriceText").GetComponent<Text>().text = rewardToShow.ToString();

                GameController.instance.zombBucks += rewardToShow;
                // Stored as text in the same format used for the gift date.
                GameController.instance.lastRewardReceivedDate = GameController.instance.localTimeFromServerTime.ToString("yyyy-MM-dd HH:mm:ss");
                GameController.instance.dailyRewardReceived = true;
                GameController.instance.lastRewardReceived = whichReward;
                GameController.instance.SaveGame();
                SetMoneyCountText();

                dailyRewardPanel.SetActive(false);
                dailyRewardReceivedPanel.SetActive(true);

                // The confirmation panel closes itself after one second.
                Invoke("CloseDailyRewardReceivedPanel", 1f);
            });
        }

        void CloseDailyRewardReceivedPanel()
        {
            dailyRewardReceivedPanel.SetActive(false);
        }

        /// <summary>
        /// Plays a sound and starts the count-up from the last shown balance to the current one:
        /// billCounterClip on an increase, cachCheckoutClip on a decrease, nothing when the balance
        /// is unchanged. The baseline on GameController moves to the new balance at once, so a
        /// second call during an animation starts from the target value, not from the number on
        /// screen.
        /// </summary>
        public void SetMoneyCountText()
        {
            oldMoneyCountText = GameController.instance.oldMoneyCountText;

            if (oldMoneyCountText < GameController.instance.zombBucks)
                mainMenuAudioSFX.PlaySound(billCounterClip);
            else if (oldMoneyCountText != GameController.instance.zombBucks)
                mainMenuAudioSFX.PlaySound(cachCheckoutClip);

            GameController.instance.oldMoneyCountText = GameController.instance.zombBucks;

            // Stops any running count-up before starting a new one, so two repeats never write the
            // text at the same time.
            CancelInvoke("SetMoneyCountTextCounter");

            moneyIsLerping = true;
            moneyStartedLerpingTime = Time.time;

            // Ticks every 0.05 s. The upgrade buttons are refreshed too, because whether each
            // upgrade is affordable depends on the balance.
            InvokeRepeating("SetMoneyCountTextCounter", 0.05f, 0.05f);

            RefreshGarageUpgradeButtons();
        }

        /// <summary>
        /// The shown value is Lerp(old, new, elapsed / 3), and Mathf.Lerp clamps t to 1. For
        /// example, with old 1000 and new 1600, 1.5 s in shows 1300, and at 3 s or later it shows
        /// 1600 and moneyIsLerping turns false. When the balance is unchanged the repeat cancels
        /// itself, but this tick still writes the value once.
        /// </summary>
        void SetMoneyCountTextCounter()
        {
            if (oldMoneyCountText == GameController.instance.zombBucks)
                CancelInvoke("SetMoneyCountTextCounter");

            if (moneyIsLerping)
            {
                float totalLerpTime = Time.time - moneyStartedLerpingTime;
                float lerpPercentage = totalLerpTime / 3;

                // The int cast drops the fraction, so 1299.9 shows as 1299.
                int actualMoneyValue = (int)Mathf.Lerp(oldMoneyCountText, GameController.instance.zombBucks, lerpPercentage);

                if (lerpPercentage >= 1)
                    moneyIsLerping = false;

                moneyCountText.text = Convert.ToString(actualMoneyValue);
            }
        }

        /// <summary>
        /// Activates the shared message panel and then sets its text.
        /// </summary>
        public void ShowMessage(string messageText, int type = 1)
        {
            messagePanel.SetActive(true);
            messagePanel.transform.Find("MessageText").GetComponent<Text>().text = messageText;
        }

        /// <summary>
        /// In chapter mode the car is car1 whatever the slider position. In free mode the slider
        /// position indexes carItems, so it must lie between 0 and carItems.Length - 1. Play is
        /// enabled only for a car the player owns.
        /// </summary>
        public void GarageSliderValueChange()
        {
            Debug.Log("GameController.instance.carsSliderSelectedPosition: " + GameController.instance.carsSliderSelectedPosition);

            if (GameController.instance.isChapterMode)
            {
                GameController.instance.selectedCarId = "car1";
            }
            else
            {
                GameController.instance.selectedCarId = carItems[GameController.instance.carsSliderSelectedPosition].carId;
            }

            RefreshGarageUpgradeButtons();

            playButton.interactable = GameController.instance.HasCar(GameController.instance.selectedCarId);

            Debug.Log("GameController.instance.selectedCarId: " + GameController.instance.selectedCarId);
        }

        public void MenuSliderValueChange()
        {
            Debug.Log("GameController.instance.menuSliderSelectedPosition: " + GameController.instance.menuSliderSelectedPosition);
        }

        /// <summary>
        /// Returns true when the active chapter name matches any chapter item of type Chapter. A
        /// name with no matching item, or one matching only items of other types, gives false.
        /// </summary>
        public bool IsChapterMode()
        {
            bool isChapterMode = false;

            foreach (ChapterItem chapterItem in chapterItems)
            {
                if (GameController.instance.currentlyActiveChapterName == chapterItem.chapterName && chapterItem.chapterType == ChapterItem.ChapterType.Chapter)
                {
                    isChapterMode = true;
                }
            }

            return isChapterMode;
        }

        /// <summary>
        /// Rebuilds the garage car strip. In chapter mode only the car tied to the active chapter
        /// is shown. In free mode every car is shown with a state based on ownership.
        /// </summary>
        public void SetCarItems()
        {
            if (IsChapterMode())
            {
                foreach (CarItem carItem in carItems)
                {
                    // The chapter's car is forced to state 1 and placed at the origin, and every
                    // other car is hidden; the slider then selects index 0.
                    if (carItem.carForChapterName == GameController.instance.currentlyActiveChapterName)
                    {
                        carItem.gameObject.SetActive(true);
                        carItem.SetState(1);
                        carItem.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    }
                    else
                    {
                        carItem.gameObject.SetActive(false);
                    }
                }

                carsSlider.GetComponent<CarsSlider>().SetSelectedPosition(0);
            }
            else
            {
                float posX = 0;
                foreach (CarItem carItem in carItems)
                {
                    carItem.gameObject.SetActive(true);

                    if (GameController.instance.HasCar(carItem.carId))
                    {
                        carItem.SetState(1);
                    }
                    else
                    {
                        // Unowned cars: car2 is locked (4), and car3 to car6 are buyable (3). An
                        // unowned car with any other id keeps its current state.
                        if (carItem.carId == "car2")
                        {
                            carItem.SetState(4);
                        }
                        if (carItem.carId == "car3")
                        {
                            carItem.SetState(3);
                        }
                        if (carItem.carId == "car4")
                        {
                            carItem.SetState(3);
                        }
                        if (carItem.carId == "car5")
                        {
                            carItem.SetState(3);
                        }
                        if (carItem.carId == "car6")
                        {
                            carItem.SetState(3);
                        }
                    }

                    carItem.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, 0);
                    // Each car sits its own width plus 300 to the right of the previous one. With
                    // 800-wide items, x is 0, 1100, 2200 and so on.
                    posX = posX + carItem.gameObject.GetComponent<RectTransform>().rect.width + 300;
                }

                Debug.Log("GameController.instance.carsSliderSelectedPosition: " + GameController.instance.carsSliderSelectedPosition);
                carsSlider.GetComponent<CarsSlider>().SetSelectedPosition(GameController.instance.carsSliderSelectedPosition);
            }
        }

        /// <summary>
        /// Does nothing unless the player owns the chapter. Otherwise it switches music,
        /// background, buttons and cars to the garage for that chapter, then enables Play and
        /// dragging as the mode allows.
        /// </summary>
        public void OpenGaragePanel(string chapterName)
        {
            if (!GameController.instance.HasChapter(chapterName))
                return;

            GameController.instance.inGarage = true;
            GameController.instance.currentlyActiveChapterName = chapterName;
            // Must come after currentlyActiveChapterName is set, and before
            // GarageSliderValueChange, which reads isChapterMode to pick the car.
            GameController.instance.isChapterMode = IsChapterMode();

            GarageSliderValueChange();

            mainMenuAudio.gameObject.GetComponent<AudioSource>().volume = 0.2f;

            mainMenuAudio.PlaySoundByLoading(garageAudioClip);
            garageAudioSFX.PlaySoundByLoading(garageAudioClipFXBG);

            movingBGImage.sprite = garagePanelMovingBG;

            SetMenuCommonButtonsToGarageState();

            staticBG.SetActive(false);
            // The car layout is rebuilt each time the garage opens.
            SetCarItems();

            menuPanel.SetActive(false);
            garagePanel.SetActive(true);

            playButton.interactable = GameController.instance.HasCar(GameController.instance.selectedCarId);
            // Dragging is turned off in chapter mode, where only one car is shown.
            carsSlider.GetComponent<CarsSlider>().allowDrag = !IsChapterMode();

            RefreshGarageUpgradeButtons();

            Debug.Log("OpenGaragePanel: GameController.instance.selectedCarId: " + GameController.instance.selectedCarId);
        }

        /// <summary>
        /// Reverses OpenGaragePanel: restores the chapter slider position, plays the menu music at
        /// 0.3 volume, stops the garage ambience and refreshes chapter availability.
        /// </summary>
        public void OpenMainMenuPanel()
        {
            chaptersSlider.GetComponent<ChaptersSlider>().SetSelectedPosition(GameController.instance.menuSliderSelectedPosition);

            GameController.instance.inGarage = false;
            SetChapterItems();

            mainMenuAudio.gameObject.GetComponent<AudioSource>().volume = 0.3f;

            mainMenuAudio.PlaySoundByLoading(mainMenuAudioClip);
            garageAudioSFX.gameObject.GetComponent<AudioSource>().Stop();

            movingBGImage.sprite = menuPanelMovingBG;

            SetMenuCommonButtonsToMainMenuState();

            staticBG.SetActive(true);

            menuPanel.SetActive(true);
            garagePanel.SetActive(false);
        }

        /// <summary>
        /// Fixed anchored positions for the shared top buttons. The money shop button is visible in
        /// the menu, so the other three sit 170 units further right than in the garage (720 against
        /// 550, 1130 against 960, 1520 against 1350).
        /// </summary>
        void SetMenuCommonButtonsToMainMenuState()
        {
            moneyShopButton.SetActive(true);

            zombookButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(720, -30);
            giftButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(1130, -30);
            freeZombBucksButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(1520, -30);

            backToMainMenuButton.SetActive(false);
        }

        void SetMenuCommonButtonsToGarageState()
        {
            moneyShopButton.SetActive(false);

            zombookButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(550, -30);
            giftButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(960, -30);
            freeZombBucksButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(1350, -30);

            backToMainMenuButton.SetActive(true);
        }

        /// <summary>
        /// Copies the selected car's saved part levels into GameController's working level fields.
        /// A car the player doesn't own gets level 1 for every part. Values are read by turning
        /// JSON fields into text and passing them to Convert.ToInt32, so they must be stored as
        /// plain numbers.
        /// </summary>
        private void SetActiveUpgradeLevels()
        {
            if (GameController.instance.HasCar(GameController.instance.selectedCarId))
            {
                GameController.instance.engineUpgradeLevel = Convert.ToInt32(GameController.instance.GetCarData(GameController.instance.selectedCarId).GetField("engineUpgradeLevel").ToString());
                GameController.instance.tireUpgradeLevel = Convert.ToInt32(GameController.instance.GetCarData(GameController.instance.selectedCarId).GetField("tireUpgradeLevel").ToString());
                GameController.instance.adrenalineTimeUpgradeLevel = Convert.ToInt32(GameController.instance.GetCarData(GameController.instance.selectedCarId).GetField("adrenalineTimeUpgradeLevel").ToString());
                GameController.instance.shieldUpgradeLevel = Convert.ToInt32(GameController.instance.GetCarData(GameController.instance.selectedCarId).GetField("shieldUpgradeLevel").ToString());
                GameController.instance.fuelTankUpgradeLevel = Convert.ToInt32(GameController.instance.GetCarData(GameController.instance.selectedCarId).GetField("fuelTankUpgradeLevel").ToString());
            }
            else
            {
                GameController.instance.engineUpgradeLevel = 1;
                GameController.instance.tireUpgradeLevel = 1;
                GameController.instance.adrenalineTimeUpgradeLevel = 1;
                GameController.instance.shieldUpgradeLevel = 1;
                GameController.instance.fuelTankUpgradeLevel = 1;
            }
        }

        /// <summary>
        /// Redraws all five upgrade buttons for the selected car. Level labels always show the
        /// current levels. Prices, colours, tips and maxed markers follow in the steps below.
        /// </summary>
        private void RefreshGarageUpgradeButtons()
        {
            SetActiveUpgradeLevels();

            // Every cost panel is reset to the affordable colour and every "upgraded" marker is
            // hidden first. The owned-car branch then dims the ones the player can't afford and
            // shows the markers of the maxed parts.
            engineUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color32(18, 87, 45, 255);
            tireUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color32(18, 87, 45, 255);
            adrenalineTimeUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color32(18, 87, 45, 255);
            shieldUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color32(18, 87, 45, 255);
            fuelTankUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color32(18, 87, 45, 255);

            engineUpgradedPanel.SetActive(false);
            tireUpgradedPanel.SetActive(false);
            adrenalineTimeUpgradedPanel.SetActive(false);
            shieldUpgradedPanel.SetActive(false);
            fuelTankUpgradedPanel.SetActive(false);

            if (GameController.instance.HasCar(GameController.instance.selectedCarId))
            {
                engineUpgradeButton.interactable = true;
                engineUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetEngineUpgradePrice(GameController.instance.engineUpgradeLevel + 1).ToString();
                // The price shown is for the next level. For example, an engine at level 2 shows
                // the level-3 price, and if that price is above the balance the cost panel turns
                // dark grey.
                if (GameController.instance.zombBucks < GameController.instance.GetEngineUpgradePrice(GameController.instance.engineUpgradeLevel + 1))
                {
                    engineUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                }
                else
                {
                    // The tip appears only when the part is affordable. Once marked shown it never
                    // returns, and OpenUpgradedPanel hides it after a purchase.
                    if (GameController.instance.HasToShowUpgradeTip("engine") && !GameController.instance.UpgradeTipShown("engine"))
                    {
                        GameController.instance.SetUpgradeTipShown("engine");
                        engineUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(true);
                    }
                }

                tireUpgradeButton.interactable = true;
                tireUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetTireUpgradePrice(GameController.instance.tireUpgradeLevel + 1).ToString();
                if (GameController.instance.zombBucks < GameController.instance.GetTireUpgradePrice(GameController.instance.tireUpgradeLevel + 1))
                {
                    tireUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                }
                else
                {
                    if (GameController.instance.HasToShowUpgradeTip("tires") && !GameController.instance.UpgradeTipShown("tires"))
                    {
                        GameController.instance.SetUpgradeTipShown("tires");
                        tireUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(true);
                    }
                }

                adrenalineTimeUpgradeButton.interactable = true;
                adrenalineTimeUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetAdrenalineUpgradePrice(GameController.instance.adrenalineTimeUpgradeLevel + 1).ToString();
                if (GameController.instance.zombBucks < GameController.instance.GetAdrenalineUpgradePrice(GameController.instance.adrenalineTimeUpgradeLevel + 1))
                {
                    adrenalineTimeUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                }
                else
                {
                    if (GameController.instance.HasToShowUpgradeTip("adrenalineTime") && !GameController.instance.UpgradeTipShown("adrenalineTime"))
                    {
                        GameController.instance.SetUpgradeTipShown("adrenalineTime");
                        adrenalineTimeUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(true);
                    }
                }

                shieldUpgradeButton.interactable = true;
                shieldUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetShieldUpgradePrice(GameController.instance.shieldUpgradeLevel + 1).ToString();
                if (GameController.instance.zombBucks < GameController.instance.GetShieldUpgradePrice(GameController.instance.shieldUpgradeLevel + 1))
                {
                    shieldUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                }
                else
                {
                    if (GameController.instance.HasToShowUpgradeTip("shield") && !GameController.instance.UpgradeTipShown("shield"))
                    {
                        GameController.instance.SetUpgradeTipShown("shield");
                        shieldUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(true);
                    }
                }

                fuelTankUpgradeButton.interactable = true;
                fuelTankUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetFuelUpgradePrice(GameController.instance.fuelTankUpgradeLevel + 1).ToString();
                if (GameController.instance.zombBucks < GameController.instance.GetFuelUpgradePrice(GameController.instance.fuelTankUpgradeLevel + 1))
                {
                    fuelTankUpgradeButton.gameObject.transform.Find("CostPanel").gameObject.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                }
                else
                {
                    if (GameController.instance.HasToShowUpgradeTip("fuelTank") && !GameController.instance.UpgradeTipShown("fuelTank"))
                    {
                        GameController.instance.SetUpgradeTipShown("fuelTank");
                        fuelTankUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(true);
                    }
                }

                // Maxed parts show their UpgradedPanel over the button; the cost text above is
                // still written.
                engineUpgradedPanel.SetActive(GameController.instance.HasMaxEngineUpgradeLevel());
                tireUpgradedPanel.SetActive(GameController.instance.HasMaxTireUpgradeLevel());
                adrenalineTimeUpgradedPanel.SetActive(GameController.instance.HasMaxAdrenalineTimeUpgradeLevel());
                shieldUpgradedPanel.SetActive(GameController.instance.HasMaxShieldUpgradeLevel());
                fuelTankUpgradedPanel.SetActive(GameController.instance.HasMaxFuelTankUpgradeLevel());
            }
            else
            {
                // For a car the player doesn't own, the buttons are disabled.
                // SetActiveUpgradeLevels has set every level to 1, so each cost label shows that
                // part's level-2 price.
                engineUpgradeButton.interactable = false;
                tireUpgradeButton.interactable = false;
                adrenalineTimeUpgradeButton.interactable = false;
                shieldUpgradeButton.interactable = false;
                fuelTankUpgradeButton.interactable = false;

                engineUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetEngineUpgradePrice(GameController.instance.tireUpgradeLevel + 1).ToString();
                tireUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetTireUpgradePrice(GameController.instance.tireUpgradeLevel + 1).ToString();
                adrenalineTimeUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetAdrenalineUpgradePrice(GameController.instance.tireUpgradeLevel + 1).ToString();
                shieldUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetShieldUpgradePrice(GameController.instance.tireUpgradeLevel + 1).ToString();
                fuelTankUpgradeButton.gameObject.transform.Find("CostPanel/Text").GetComponent<Text>().text = GameController.instance.GetFuelUpgradePrice(GameController.instance.tireUpgradeLevel + 1).ToString();
            }

            // Written for owned and unowned cars alike; an unowned car shows 1 for every part.
            engineUpgradeButton.gameObject.transform.Find("LevelImage/Text").GetComponent<Text>().text = GameController.instance.engineUpgradeLevel.ToString();
            tireUpgradeButton.gameObject.transform.Find("LevelImage/Text").GetComponent<Text>().text = GameController.instance.tireUpgradeLevel.ToString();
            adrenalineTimeUpgradeButton.gameObject.transform.Find("LevelImage/Text").GetComponent<Text>().text = GameController.instance.adrenalineTimeUpgradeLevel.ToString();
            shieldUpgradeButton.gameObject.transform.Find("LevelImage/Text").GetComponent<Text>().text = GameController.instance.shieldUpgradeLevel.ToString();
            fuelTankUpgradeButton.gameObject.transform.Find("LevelImage/Text").GetComponent<Text>().text = GameController.instance.fuelTankUpgradeLevel.ToString();
        }

        /// <summary>
        /// Started by name, so StopCoroutine called with the same string could stop it.
        /// </summary>
        public void ShowCollectedAchievementsPanel()
        {
            StartCoroutine("ShowCollectedAchievementsPanelCoroutine");
        }

        /// <summary>
        /// Does nothing when the saved achievements string is empty. Otherwise it posts the player
        /// id together with the keys whose saved value is true, and draws one row per item
        /// returned. On a request error it only logs, and the old rows are already gone.
        /// </summary>
        IEnumerator ShowCollectedAchievementsPanelCoroutine()
        {
            if (GameController.instance.achievements.Length != 0)
            {
                foreach (GameObject collectedAchievementItemGameObject in collectedAchievementItemGameObjects)
                {
                    Destroy(collectedAchievementItemGameObject);
                }
                collectedAchievementItemGameObjects.Clear();

                JSONObject jsonData = new JSONObject();
                jsonData.AddField("fbUserId", FBManager.GetFBUserId());

                JSONObject collectedAchievementsArr = new JSONObject(JSONObject.Type.ARRAY);
                jsonData.AddField("collectedAchievements", collectedAchievementsArr);

                Debug.Log("GameController.instance.achievements: " + GameController.instance.achievements);

                JSONObject achievementsJsonData = new JSONObject(GameController.instance.achievements);
                foreach (string key in achievementsJsonData.keys)
                {
                    // A JSON boolean true turns into the text true, so only keys set to true are
                    // sent.
                    if (achievementsJsonData.GetField(key).ToString() == "true")
                    {
                        collectedAchievementsArr.Add(key);
                    }
                }

                WWWForm form = new WWWForm();

                form.AddField("json", jsonData.ToString());

                UnityWebRequest www = UnityWebRequest.Post(GameController.instance.serverUrl + "/api/get-player-achievements/" + GameController.instance.serverAPIKey, form);
                yield return www.Send();

                if (www.isError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    JSONObject j = JSONObject.Create(www.downloadHandler.text);

                    for (int i = 0; i < j.Count; i++)
                    {
                        GameObject collectedAchievementItemGameObject = Instantiate(collectedAchievementItem, collectedAchievementsPanel, false);

                        // Quotes are stripped because ToString on a JSON string keeps them.
                        // distance and zombies_hit get their own icons, and every other type gets
                        // the gifts icon.
                        switch (j[i].GetField("type").ToString().Replace("\"", string.Empty))
                        {
                            case "distance":
                                collectedAchievementItemGameObject.transform.Find("Image").GetComponent<Image>().sprite = drivenDistanceImage;
                                break;
                            case "zombies_hit":
                                collectedAchievementItemGameObject.transform.Find("Image").GetComponent<Image>().sprite = zombiesHitImage;
                                break;
                            default:
                                collectedAchievementItemGameObject.transform.Find("Image").GetComponent<Image>().sprite = giftsReceivedImage;
                                break;
                        }

                        // trigger_rule is shown as raw JSON text.
                        collectedAchievementItemGameObject.transform.Find("Text").GetComponent<Text>().text = j[i].GetField("trigger_rule").ToString();

                        collectedAchievementItemGameObjects.Add(collectedAchievementItemGameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Leaderboards load only for logged-in players; the panel opens either way.
        /// </summary>
        public void OpenFBPanel()
        {
            if (GameController.instance.IsLoggedIn())
            {
                ShowLeaderboardsPanel();
            }

            FBPanel.SetActive(true);
        }

        public void ShowAchievementsPanel()
        {
            achievementsPanel.SetActive(true);
            leaderboardsPanel.SetActive(false);

            StartCoroutine("ShowAchievementsPanelCoroutine");
        }

        /// <summary>
        /// Always starts on the chapter picker. SelectLeaderboardsChapter then switches to the
        /// stats view.
        /// </summary>
        public void ShowLeaderboardsPanel()
        {
            achievementsPanel.SetActive(false);
            leaderboardsPanel.SetActive(true);
            leaderboardsChaptersPanel.SetActive(true);
            leaderboardsStatsPanel.SetActive(false);
        }

        /// <summary>
        /// Once a chapter is chosen, the distance board loads by default.
        /// </summary>
        public void SelectLeaderboardsChapter()
        {
            leaderboardsChaptersPanel.SetActive(false);
            leaderboardsStatsPanel.SetActive(true);

            StartCoroutine("ShowDistanceDrivenLeaderboardsCoroutine");
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so this refresh does nothing while the
        /// stats text is inactive.
        /// </summary>
        public void RefreshFBStatsZombBucksText()
        {
            GameObject animatedText = GameObject.Find("FBPanel/StatsPanel/ZombBucksText");

            if (animatedText)
            {
                CountFBStatsText countFBStatsText = GameObject.Find("FBPanel/StatsPanel/ZombBucksText").GetComponent<CountFBStatsText>();
                countFBStatsText.Refresh();
            }
        }

        public void ShowDistanceDrivenLeaderboards()
        {
            StartCoroutine("ShowDistanceDrivenLeaderboardsCoroutine");
        }

        public void ShowZombiesKilledLeaderboards()
        {
            StartCoroutine("ShowZombiesKilledLeaderboardsCoroutine");
        }

        /// <summary>
        /// Lists the achievements still to be collected, built from the server's full list.
        /// </summary>
        IEnumerator ShowAchievementsPanelCoroutine()
        {
            foreach (GameObject achievementItemGameObject in achievementItemGameObjects)
            {
                Destroy(achievementItemGameObject);
            }
            achievementItemGameObjects.Clear();

            // The old rows are destroyed before the request is sent, so the list stays empty while
            // waiting and stays empty on an error.
            UnityWebRequest www = UnityWebRequest.Get(GameController.instance.serverUrl + "/api/get-achievements/" + GameController.instance.serverAPIKey);
            yield return www.Send();

            if (www.isError)
            {
                Debug.Log(www.error);
            }
            else
            {
                JSONObject j = JSONObject.Create(www.downloadHandler.text);
                List<string> types = new List<string>();

                for (int i = 0; i < j.Count; i++)
                {
                    var type = j[i].GetField("type").ToString().Replace("\"", string.Empty);
                    var id = Convert.ToInt32(j[i].GetField("id").ToString());

                    // Achievements already collected are skipped entirely.
                    string collected = GameController.instance.AchievementCollected(id);
                    if (collected == "true")
                        continue;

                    // Only the first uncollected achievement of each type, in the server's order,
                    // is listed. For example, if distance ids 4 and then 9 are both uncollected,
                    // only 4 shows, and 9 appears once 4 is collected.
                    if (!types.Contains(type))
                    {
                        types.Add(type);
                    }
                    else
                    {
                        continue;
                    }

                    GameObject achievementItemGameObject = Instantiate(achievementItem);
                    Achievement achievementItemGameObjectAchievement = achievementItemGameObject.GetComponent<Achievement>();

                    achievementItemGameObjectAchievement.achievementId = id;

                    // HasAchievement decides whether the row can be collected now; otherwise the
                    // row shows but can't be collected.
                    if (GameController.instance.HasAchievement(achievementItemGameObjectAchievement.achievementId))
                    {
                        achievementItemGameObjectAchievement.SetAbleToCollect(true);
                    }
                    else
                    {
                        achievementItemGameObjectAchievement.SetAbleToCollect(false);
                    }
                    achievementItemGameObjectAchievement.type = type;

                    switch (achievementItemGameObjectAchievement.type)
                    {
                        case "distance":
                            achievementItemGameObjectAchievement.achievementText = "DRIVE " + j[i].GetField("trigger_rule") + " MILES";
                            break;
                        case "zombies_hit":
                            achievementItemGameObjectAchievement.achievementText = "HIT " + j[i].GetField("trigger_rule") + " ZOMBIES";
                            break;
                        case "money_earned":
                            achievementItemGameObjectAchievement.achievementText = "EARN " + j[i].GetField("trigger_rule") + " ZOMB BUCKS";
                            break;
                        case "fuel_tank_upgrade":
                            achievementItemGameObjectAchievement.achievementText = "UPGRADE FUEL TANK TO " + j[i].GetField("trigger_rule") + " LEVEL";
                            break;
                        case "armor_upgrade":
                            achievementItemGameObjectAchievement.achievementText = "UPGRADE ARMOR TO " + j[i].GetField("trigger_rule") + " LEVEL";
                            break;
                        case "tire_upgrade":
                            achievementItemGameObjectAchievement.achievementText = "UPGRADE TIRES TO " + j[i].GetField("trigger_rule") + " LEVEL";
                            break;
                        case "adrenaline_time_upgrade":
                            achievementItemGameObjectAchievement.achievementText = "UPGRADE ADRENALINE TO " + j[i].GetField("trigger_rule") + " LEVEL";
                            break;
                        case "engine_upgrade":
                            achievementItemGameObjectAchievement.achievementText = "UPGRADE ENGINE TO " + j[i].GetField("trigger_rule") + " LEVEL";
                            break;
                        case "gift":
                            achievementItemGameObjectAchievement.achievementText = "COLLECT " + j[i].GetField("trigger_rule") + " GIFTS";
                            break;
                        case "invite":
                            achievementItemGameObjectAchievement.achievementText = "INVITE " + j[i].GetField("trigger_rule") + " FRIENDS";
                            break;
                        case "unlock":
                            // For the unlock type, trigger_rule acts as a code. The values 1, 2
                            // and 3 pick fixed texts, and any other value falls back to the points
                            // text.
                            if (j[i].GetField("trigger_rule").ToString() == "1")
                            {
                                achievementItemGameObjectAchievement.achievementText = "UNLOCK SPECIAL VEHICLE";
                            }
                            else if (j[i].GetField("trigger_rule").ToString() == "2")
                            {
                                achievementItemGameObjectAchievement.achievementText = "UNLOCK NEW STORY";
                            }
                            else if (j[i].GetField("trigger_rule").ToString() == "3")
                            {
                                achievementItemGameObjectAchievement.achievementText = "UNLOCK UNLOCK ALL CARS IN CRAZY GAMER MODE";
                            }
                            else
                            {
                                achievementItemGameObjectAchievement.achievementText = "GET " + j[i].GetField("trigger_rule") + " POINTS";
                            }
                            break;
                        default:
                            achievementItemGameObjectAchievement.achievementText = "GET " + j[i].GetField("trigger_rule") + " POINTS";
                            break;
                    }

                    // trigger_rule and reward_amount must be plain numbers. Convert.ToInt32 throws
                    // on any other text, which ends the coroutine and keeps only the rows built so
                    // far.
                    achievementItemGameObjectAchievement.achievementCondition = Convert.ToInt32(j[i].GetField("trigger_rule").ToString());
                    achievementItemGameObjectAchievement.rewardAmount = Convert.ToInt32(j[i].GetField("reward_amount").ToString());
                    // With worldPositionStays false, each row keeps the prefab's local layout
                    // inside the scroll content.
                    achievementItemGameObject.transform.SetParent(achievementsScrollRectContentTransform, false);
                    achievementItemGameObjects.Add(achievementItemGameObject);
                }
            }
        }

        /// <summary>
        /// Fetches the distance board and shows one row per entry, then starts a profile-picture
        /// load for each row.
        /// </summary>
        IEnumerator ShowDistanceDrivenLeaderboardsCoroutine()
        {
            UnityWebRequest www = UnityWebRequest.Get(GameController.instance.serverUrl + "/api/get-leaderboard-distance-driven-items/" + GameController.instance.serverAPIKey);
            yield return www.Send();

            // Cleared once the answer is here, so two waiting refreshes don't both add rows.
            foreach (GameObject leaderboardItemGameObject in leaderboardItemGameObjects)
            {
                Destroy(leaderboardItemGameObject);
            }
            leaderboardItemGameObjects.Clear();

            if (www.isError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // The reply is read as a JSON array; an empty array adds no rows.
                JSONObject j = JSONObject.Create(www.downloadHandler.text);

                for (int i = 0; i < j.Count; i++)
                {
                    GameObject leaderboardItemGameObject = Instantiate(leaderboardsDistanceDrivenItem);

                    var fullName = j[i].GetField("full_name").ToString().Replace("\"", string.Empty);
                    var playerName = j[i].GetField("player_name").ToString().Replace("\"", string.Empty);
                    var fbUserId = j[i].GetField("fb_user_id").ToString().Replace("\"", string.Empty);

                    // A non-empty custom player name is shown in place of the full name.
                    leaderboardItemGameObject.transform.Find("PlayerName").GetComponent<Text>().text = playerName.Length > 0 ? playerName : fullName;
                    leaderboardItemGameObject.transform.Find("StatsPanel/Text").GetComponent<Text>().text = j[i].GetField("last_distance_driven_in_zrfm1").ToString();
                    leaderboardItemGameObject.transform.SetParent(leaderboardsScrollRectContentTransform, false);

                    leaderboardItemGameObjects.Add(leaderboardItemGameObject);
                    // Each row's profile picture loads in its own coroutine. If the row is
                    // destroyed by a refresh before the image arrives, the image is dropped.
                    StartCoroutine(GetFBProfileImage(leaderboardItemGameObject, fbUserId));
                }
            }
        }

        /// <summary>
        /// Loads the user's public picture from the Facebook Graph API. The row check relies on
        /// Unity's bool conversion, which is false for destroyed objects.
        /// </summary>
        IEnumerator GetFBProfileImage(GameObject leaderboardItemGO, string fbUserId)
        {
            WWW www = new WWW("https://graph.facebook.com/" + fbUserId + "/picture");
            yield return www;

            if (leaderboardItemGO)
            {
                leaderboardItemGO.transform.Find("ProfileImage").GetComponent<RawImage>().texture = www.texture;
            }
        }

        /// <summary>
        /// Same flow as the distance board, but with the zombies-killed endpoint and prefab,
        /// showing zombies_hit_in_zrfm1.
        /// </summary>
        IEnumerator ShowZombiesKilledLeaderboardsCoroutine()
        {
            UnityWebRequest www = UnityWebRequest.Get(GameController.instance.serverUrl + "/api/get-leaderboard-zombies-killed-items/" + GameController.instance.serverAPIKey);
            yield return www.Send();

            // Cleared once the answer is here, so two waiting refreshes don't both add rows.
            foreach (GameObject leaderboardItemGameObject in leaderboardItemGameObjects)
            {
                Destroy(leaderboardItemGameObject);
            }
            leaderboardItemGameObjects.Clear();

            if (www.isError)
            {
                Debug.Log(www.error);
            }
            else
            {
                JSONObject j = JSONObject.Create(www.downloadHandler.text);

                for (int i = 0; i < j.Count; i++)
                {
                    GameObject leaderboardItemGameObject = Instantiate(leaderboardsZombiesKilledItem);

                    var fullName = j[i].GetField("full_name").ToString().Replace("\"", string.Empty);
                    var playerName = j[i].GetField("player_name").ToString().Replace("\"", string.Empty);
                    var fbUserId = j[i].GetField("fb_user_id").ToString().Replace("\"", string.Empty);

                    leaderboardItemGameObject.transform.Find("PlayerName").GetComponent<Text>().text = playerName.Length > 0 ? playerName : fullName;
                    leaderboardItemGameObject.transform.Find("StatsPanel/Text").GetComponent<Text>().text = j[i].GetField("zombies_hit_in_zrfm1").ToString();
                    leaderboardItemGameObject.transform.SetParent(leaderboardsScrollRectContentTransform, false);

                    leaderboardItemGameObjects.Add(leaderboardItemGameObject);
                    StartCoroutine(GetFBProfileImage(leaderboardItemGameObject, fbUserId));
                }
            }
        }

        public void OpenOptionsPanel()
        {
            optionsPanel.SetActive(true);
        }

        /// <summary>
        /// Closes the declined panel first, so opening the shop from that panel doesn't leave it
        /// showing underneath.
        /// </summary>
        public void OpenGetZombBucksPanel()
        {
            paymentDeclinedPanel.SetActive(false);
            if (purchasesInitialized)
            {
                getZombBucksPanel.SetActive(true);
            }
            else
            {
                ShowMessage("Sorry, but the shop currently isn't available", 1);
            }
        }

        /// <summary>
        /// Fills the confirm panel for the next level of the chosen part and remembers the type for
        /// OpenUpgradedPanel. For example, a shield at level 4 shows STAGE 5 and the level-5 price.
        /// For an unknown type the panel opens with whatever text it already held.
        /// </summary>
        public void OpenUpgradePanel(string upgradeType)
        {
            activeUpgradeType = upgradeType;
            if (upgradeType == "engine")
            {
                upgradePanel.transform.Find("Title").GetComponent<Text>().text = "UPGRADE ENGINE";
                upgradePanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + (GameController.instance.engineUpgradeLevel + 1);
                upgradePanel.transform.Find("PricePanel/PriceText").GetComponent<Text>().text = Convert.ToString(GameController.instance.GetEngineUpgradePrice(GameController.instance.engineUpgradeLevel + 1));
                upgradePanel.transform.Find("DescriptionText").GetComponent<Text>().text = "INCREASE MONEY MULTIPLIER FASTER, STRENGTHEN THE ENGINE AND IMPROVE FUEL EFFICIENCY";
                upgradePanel.transform.Find("PartImage").GetComponent<Image>().sprite = engineSprite;
            }
            if (upgradeType == "tires")
            {
                upgradePanel.transform.Find("Title").GetComponent<Text>().text = "UPGRADE TIRES";
                upgradePanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + (GameController.instance.tireUpgradeLevel + 1);
                upgradePanel.transform.Find("PricePanel/PriceText").GetComponent<Text>().text = Convert.ToString(GameController.instance.GetTireUpgradePrice(GameController.instance.tireUpgradeLevel + 1));
                upgradePanel.transform.Find("DescriptionText").GetComponent<Text>().text = "IMPROVE TIRE DURABILITY";
                upgradePanel.transform.Find("PartImage").GetComponent<Image>().sprite = tireSprite;
            }
            if (upgradeType == "adrenalineTime")
            {
                upgradePanel.transform.Find("Title").GetComponent<Text>().text = "UPGRADE ADRENALINE TIME";
                upgradePanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + (GameController.instance.adrenalineTimeUpgradeLevel + 1);
                upgradePanel.transform.Find("PricePanel/PriceText").GetComponent<Text>().text = Convert.ToString(GameController.instance.GetAdrenalineUpgradePrice(GameController.instance.adrenalineTimeUpgradeLevel + 1));
                upgradePanel.transform.Find("DescriptionText").GetComponent<Text>().text = "INCREASE ADRENALINE TIME";
                upgradePanel.transform.Find("PartImage").GetComponent<Image>().sprite = adrenalineTimeSprite;

            }
            if (upgradeType == "shield")
            {
                upgradePanel.transform.Find("Title").GetComponent<Text>().text = "UPGRADE SHIELD";
                upgradePanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + (GameController.instance.shieldUpgradeLevel + 1);
                upgradePanel.transform.Find("PricePanel/PriceText").GetComponent<Text>().text = Convert.ToString(GameController.instance.GetShieldUpgradePrice(GameController.instance.shieldUpgradeLevel + 1));
                upgradePanel.transform.Find("DescriptionText").GetComponent<Text>().text = "STRENGTHEN THE SHIELD";
                upgradePanel.transform.Find("PartImage").GetComponent<Image>().sprite = shieldSprite;
            }
            if (upgradeType == "fuelTank")
            {
                upgradePanel.transform.Find("Title").GetComponent<Text>().text = "UPGRADE FUEL TANK";
                upgradePanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + (GameController.instance.fuelTankUpgradeLevel + 1);
                upgradePanel.transform.Find("PricePanel/PriceText").GetComponent<Text>().text = Convert.ToString(GameController.instance.GetFuelUpgradePrice(GameController.instance.fuelTankUpgradeLevel + 1));
                upgradePanel.transform.Find("DescriptionText").GetComponent<Text>().text = "INCREASE FUEL TANK CAPACITY";
                upgradePanel.transform.Find("PartImage").GetComponent<Image>().sprite = fuelTankSprite;
            }

            upgradePanel.SetActive(true);
        }

        /// <summary>
        /// Charges the next level's price when the balance covers it. With a price of 3000 and 5000
        /// ZombBucks, the balance becomes 2000, the level rises by one and the new level is stored
        /// on the car through SetCarData. Success shows the upgraded panel for one second; a
        /// shortfall shows the declined panel instead. SaveGame runs in both cases.
        /// </summary>
        public void OpenUpgradedPanel()
        {
            bool isUpgrated = false;

            if (activeUpgradeType == "engine")
            {
                int upgradePrice = GameController.instance.GetEngineUpgradePrice(GameController.instance.engineUpgradeLevel + 1);
                if (upgradePrice <= GameController.instance.zombBucks)
                {
                    engineUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(false);
                    GameController.instance.zombBucks -= upgradePrice;
                    GameController.instance.engineUpgradeLevel += 1;
                    GameController.instance.SetCarData(GameController.instance.selectedCarId, "engineUpgradeLevel", GameController.instance.engineUpgradeLevel);
                    isUpgrated = true;
                }

                // After a shortfall this still writes the current level, but the upgraded panel
                // isn't opened.
                upgradedPanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + GameController.instance.engineUpgradeLevel;
                upgradedPanel.transform.Find("PartImage").GetComponent<Image>().sprite = engineSprite;
            }
            if (activeUpgradeType == "tires")
            {
                int upgradePrice = GameController.instance.GetTireUpgradePrice(GameController.instance.tireUpgradeLevel + 1);
                if (upgradePrice <= GameController.instance.zombBucks)
                {
                    tireUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(false);
                    GameController.instance.zombBucks -= upgradePrice;
                    GameController.instance.tireUpgradeLevel += 1;
                    GameController.instance.SetCarData(GameController.instance.selectedCarId, "tireUpgradeLevel", GameController.instance.tireUpgradeLevel);
                    isUpgrated = true;
                }

                upgradedPanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + GameController.instance.tireUpgradeLevel;
                upgradedPanel.transform.Find("PartImage").GetComponent<Image>().sprite = tireSprite;
            }
            if (activeUpgradeType == "adrenalineTime")
            {
                int upgradePrice = GameController.instance.GetAdrenalineUpgradePrice(GameController.instance.adrenalineTimeUpgradeLevel + 1);
                if (upgradePrice <= GameController.instance.zombBucks)
                {
                    adrenalineTimeUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(false);
                    GameController.instance.zombBucks -= upgradePrice;
                    GameController.instance.adrenalineTimeUpgradeLevel += 1;
                    GameController.instance.SetCarData(GameController.instance.selectedCarId, "adrenalineTimeUpgradeLevel", GameController.instance.adrenalineTimeUpgradeLevel);
                    isUpgrated = true;
                }

                upgradedPanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + GameController.instance.adrenalineTimeUpgradeLevel;
                upgradedPanel.transform.Find("PartImage").GetComponent<Image>().sprite = adrenalineTimeSprite;
            }
            if (activeUpgradeType == "shield")
            {
                int upgradePrice = GameController.instance.GetShieldUpgradePrice(GameController.instance.shieldUpgradeLevel + 1);
                if (upgradePrice <= GameController.instance.zombBucks)
                {
                    shieldUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(false);
                    GameController.instance.zombBucks -= upgradePrice;
                    GameController.instance.shieldUpgradeLevel += 1;
                    GameController.instance.SetCarData(GameController.instance.selectedCarId, "shieldUpgradeLevel", GameController.instance.shieldUpgradeLevel);
                    isUpgrated = true;
                }

                upgradedPanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + GameController.instance.shieldUpgradeLevel;
                upgradedPanel.transform.Find("PartImage").GetComponent<Image>().sprite = shieldSprite;
            }
            if (activeUpgradeType == "fuelTank")
            {
                int upgradePrice = GameController.instance.GetFuelUpgradePrice(GameController.instance.fuelTankUpgradeLevel + 1);
                if (upgradePrice <= GameController.instance.zombBucks)
                {
                    fuelTankUpgradeButton.gameObject.transform.Find("UpgradeFirstPanel").gameObject.SetActive(false);
                    GameController.instance.zombBucks -= upgradePrice;
                    GameController.instance.fuelTankUpgradeLevel += 1;
                    GameController.instance.SetCarData(GameController.instance.selectedCarId, "fuelTankUpgradeLevel", GameController.instance.fuelTankUpgradeLevel);
                    isUpgrated = true;
                }

                upgradedPanel.transform.Find("StageText").GetComponent<Text>().text = "STAGE " + GameController.instance.fuelTankUpgradeLevel;
                upgradedPanel.transform.Find("PartImage").GetComponent<Image>().sprite = fuelTankSprite;
            }

            upgradePanel.SetActive(false);

            if (isUpgrated)
            {
                upgradedPanel.SetActive(true);
                RefreshGarageUpgradeButtons();
                // The money counter updates only when this panel closes, so the drop animates
                // after the confirmation has been seen.
                Invoke("CloseUpgradedPanel", 1f);
            }
            else
            {
                paymentDeclinedPanel.SetActive(true);
            }

            GameController.instance.SaveGame();
        }

        private void CloseUpgradedPanel()
        {
            upgradedPanel.SetActive(false);
            SetMoneyCountText();
        }

        /// <summary>
        /// Leaves any name edit, refreshes the balance and retries the daily reward. DailyRewards
        /// shows it only if it hasn't been shown yet and the player is logged in.
        /// </summary>
        public void CloseFBPanel()
        {
            CancelPlayerNameButtonPress();
            FBPanel.SetActive(false);
            SetMoneyCountText();
            DailyRewards();
        }

        public void CloseGetZombBucksPanel()
        {
            getZombBucksPanel.SetActive(false);
            SetMoneyCountText();
        }

        public void OpenRandomFreeZombBucksPanel()
        {
            unityAdsManager.ShowFreeZombBucksRewardedAd();
        }

        /// <summary>
        /// A fixed reward of 750, credited and saved before the counter animates.
        /// </summary>
        public void CollectFreeZombBucks()
        {
            GameController.instance.zombBucks += 750;
            GameController.instance.SaveGame();
            SetMoneyCountText();
        }

        public void OpenSalePanel()
        {
            StartCoroutine("ShowSalePanel");
        }

        /// <summary>
        /// Fetches the offers for this player, rebuilds the sale grid and opens the panel. On a
        /// request error nothing opens, and the old rows are already gone.
        /// </summary>
        IEnumerator ShowSalePanel()
        {
            foreach (GameObject saleItemPanel in saleItemGameObjects)
            {
                Destroy(saleItemPanel);
            }
            saleItemGameObjects.Clear();

            JSONObject jsonData = new JSONObject();
            jsonData.AddField("fbUserId", FBManager.GetFBUserId());

            WWWForm form = new WWWForm();

            form.AddField("json", jsonData.ToString());

            UnityWebRequest www = UnityWebRequest.Post(GameController.instance.serverUrl + "/api/get-sale-data/" + GameController.instance.serverAPIKey, form);
            yield return www.Send();

            if (www.isError)
            {
                Debug.Log(www.error);
            }
            else
            {
                JSONObject j = JSONObject.Create(www.downloadHandler.text);

                for (int i = 0; i < j.Count; i++)
                {
                    GameObject saleItemPanelGO = Instantiate(saleItemPanel);

                    // quantity is appended as raw JSON text after the x.
                    saleItemPanelGO.transform.Find("CoutText").GetComponent<Text>().text = "x" + j[i].GetField("quantity");
                    saleItemPanelGO.transform.Find("PriceText").GetComponent<Text>().text = j[i].GetField("price").ToString().Replace("\"", string.Empty) + " $";

                    // Type 1 uses the money icon and type 2 the car icon; other types keep the
                    // prefab's icon.
                    if (j[i].GetField("type").ToString() == "1")
                    {
                        saleItemPanelGO.transform.Find("ItemImage").GetComponent<Image>().sprite = moneySprite;
                    }

                    if (j[i].GetField("type").ToString() == "2")
                    {
                        saleItemPanelGO.transform.Find("ItemImage").GetComponent<Image>().sprite = carSprite;
                    }                    

                    saleItemPanelGO.transform.SetParent(salePanel.transform.Find("SaleItemsGrid"), false);
                    saleItemGameObjects.Add(saleItemPanelGO);
                }

                salePanel.SetActive(true);
            }
        }

        public void OpenCreditsPanel()
        {
            creditsPanel.SetActive(true);
        }

        /// <summary>
        /// Each toggle writes its setting and saves at once. Music and sfx also reapply the mute
        /// state to the audio sources.
        /// </summary>
        public void ToggleMusic()
        {
            GameController.instance.musicOn = musicToggle.isOn;
            GameController.instance.SaveGame();
            AutoSetSoundMute();
        }
        public void ToggleSfx()
        {
            GameController.instance.sfxOn = sfxToggle.isOn;
            GameController.instance.SaveGame();
            AutoSetSoundMute();
        }
        public void ToggleVibrations()
        {
            GameController.instance.vibrationsOn = vibrationsToggle.isOn;
            GameController.instance.SaveGame();
        }
        public void ToggleNotifications()
        {
            GameController.instance.notificationsOn = notificationsToggle.isOn;
            GameController.instance.SaveGame();
        }

        /// <summary>
        /// Calls the IAPManager purchase for the matching product id; an id that matches none does
        /// nothing.
        /// </summary>
        public void BuyProduct(string productId)
        {
            if(productId == IAPManager.productDoubleZombBucks)
            {
                iapManager.BuyDoubleZombBucks();
            }

            if (productId == IAPManager.productZombBucks20000)
            {
                iapManager.BuyZombBucks20000();
            }
            
            if (productId == IAPManager.productZombBucks50000)
            {
                iapManager.BuyZombBucks50000();
            }

            if (productId == IAPManager.productZombBucks150000)
            {
                iapManager.BuyZombBucks150000();
            }

            if (productId == IAPManager.productZombBucks400000)
            {
                iapManager.BuyZombBucks400000();
            }

            if (productId == IAPManager.productZombBucks1000000)
            {
                iapManager.BuyZombBucks1000000();
            }
        }

        /// <summary>
        /// Reachable only where the restore button is shown, since Start hides it on Android.
        /// </summary>
        public void RestorePurchases()
        {
            iapManager.RestorePurchases();
        }

        /// <summary>
        /// Hides the car slider before the scene change starts.
        /// </summary>
        public void PlayChapter()
        {
            carsSlider.SetActive(false);
            GetComponent<AsyncPanelLoader>().GoToScene("");
        }

        /// <summary>
        /// Swaps the name label for the input field and Change for Save and Cancel. Cancel and Save
        /// swap them back.
        /// </summary>
        public void ChangePlayerNameButtonPress()
        {
            FBFullName.gameObject.SetActive(false);
            playerNameInput.SetActive(true);

            changePlayerNameButton.SetActive(false);
            savePlayerNameButton.SetActive(true);
            cancelPlayerNameButton.SetActive(true);
        }

        public void CancelPlayerNameButtonPress()
        {
            FBFullName.gameObject.SetActive(true);
            playerNameInput.SetActive(false);

            changePlayerNameButton.SetActive(true);
            savePlayerNameButton.SetActive(false);
            cancelPlayerNameButton.SetActive(false);
        }

        /// <summary>
        /// The editor closes before the request is sent. If the server doesn't answer saved,
        /// SavePlayerName reopens it.
        /// </summary>
        public void SavePlayerNameButtonPress()
        {
            FBFullName.gameObject.SetActive(true);
            playerNameInput.SetActive(false);

            changePlayerNameButton.SetActive(true);
            savePlayerNameButton.SetActive(false);
            cancelPlayerNameButton.SetActive(false);

            StartCoroutine("SavePlayerName");
        }

        /// <summary>
        /// Posts the player id and the typed name. A network error only logs, and the label keeps
        /// the old name.
        /// </summary>
        IEnumerator SavePlayerName()
        {
            JSONObject jsonData = new JSONObject();
            jsonData.AddField("fbUserId", FBManager.GetFBUserId());
            jsonData.AddField("playerName", playerNameInput.GetComponent<InputField>().text);

            WWWForm form = new WWWForm();

            form.AddField("json", jsonData.ToString());

            UnityWebRequest www = UnityWebRequest.Post(GameController.instance.serverUrl + "/api/save-player-name/" + GameController.instance.serverAPIKey, form);
            yield return www.Send();

            if (www.isError)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                // Any reply other than the exact text saved is treated as the name being taken. On
                // success the label shows the typed name, or the Facebook full name when the field
                // was empty.
                if (www.downloadHandler.text == "saved")
                {
                    FBFullName.text = (playerNameInput.GetComponent<InputField>().text.Length > 0 ? playerNameInput.GetComponent<InputField>().text : FBManager.GetFBFullName());
                }
                else
                {
                    ChangePlayerNameButtonPress();
                    ShowMessage("Sorry, this name is already taken", 1);
                }
            }
        }
    }
}
