/*
 * Builds either drive scene entirely in code. Scene makes the level controller, player, cameras,
 * music, obstacle prefabs and their generator, the grounds, and the game, pause, game-over and
 * new-obstacle canvases, and wires each component's fields to the others. For chapter 1 it then
 * calls Chapter, which adds the chapter controller, tutorial panels and trigger boxes placed along
 * the road's z axis. Build.Fill gives art and sound fields their objects but skips fields that are
 * already set, so each component is wired before Fill is called on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace ZombDrive.Start
{
    /// <summary>
    /// The two drive scenes: the endless road of free mode, and chapter 1, the same road with the
    /// story's tutorial panels and road triggers. Obstacles and pickups are boxes.
    /// </summary>
    public static class Drive
    {
        /// <summary>
        /// The player starts at z = -60, and chapter 1's LevelEnd and SpecialZombie triggers sit at
        /// z = 1105; the chapter's other triggers lie between, from DirectionPath1 at -35 to
        /// FireParticles at 940.
        /// </summary>
        public const float PlayerStartZ = -60f, LevelEndZ = 1105f;

        /// <summary>
        /// A prefab that plays one sound and has removeUsingTime set; the touchable prefabs below
        /// hand it on as their touch effect.
        /// </summary>
        static GameObject Effect(string name, ZDGPlaySound.SoundToPlay sound)
        {
            GameObject effect = Build.Prefab(name);
            effect.AddComponent<ZDGPlaySound>().soundToPlay = sound;
            ZDGRemoveAfterTime remove = effect.AddComponent<ZDGRemoveAfterTime>();
            remove.removeUsingTime = true;
            return effect;
        }

        /// <summary>
        /// An obstacle or pickup prefab: a 1 by 1.5 by 1 box and a ZDGTouchable whose touchFunction
        /// is a method name held in a string, so the compiler does not check it, with the object
        /// type as its parameter.
        /// </summary>
        static GameObject Touchable(string name, string function, ZDGTouchable.ObjectType type, GameObject effect)
        {
            GameObject prefab = Build.Prefab(name);
            prefab.AddComponent<BoxCollider>().size = new Vector3(1f, 1.5f, 1f);
            ZDGTouchable touchable = prefab.AddComponent<ZDGTouchable>();
            touchable.touchFunction = function;
            touchable.functionParameter = type;
            touchable.touchEffect = effect.transform;
            // Unlike in Effect, removeUsingTime is not set here and keeps the component's default.
            prefab.AddComponent<ZDGRemoveAfterTime>();
            return prefab;
        }

        /// <summary>An obstacle from a start distance; one that starts further on shows its panel when first met.</summary>
        static SpawnObject Spawn(GameObject prefab, int start, string title = "", int reward = 0)
        {
            SpawnObject spawn = new SpawnObject { spawnObject = prefab, spawningStartDistance = start, newObstacleTitle = title, newObstacleDescriptionTitle = "", newObstacleWarningText = "", newObstacleTipsText = "", newObstacleDiscoveryRewardAmount = reward };
            // Only obstacles that start past 0 get a preview prefab and the NEW OBSTACLE texts; at
            // 0 the description stays empty. For example, Spawn(barrel, 150, "EXPLOSIVE BARREL",
            // 50) gets a BarrelPreview prefab and a reward of 50.
            if (start > 0)
            {
                spawn.objectPreview = Build.Prefab(prefab.name + "Preview");
                spawn.newObstacleDescriptionTitle = "NEW OBSTACLE";
                spawn.newObstacleTipsText = "Steer around it";
            }
            return spawn;
        }

        /// <summary>
        /// A trigger box at (x, 0, z), 10 high and 1 deep: 30 wide when x is 0, otherwise 4 wide,
        /// so one at x = 15 covers only x 13 to 17.
        /// </summary>
        static T Trigger<T>(string name, float z, float x = 0f) where T : Component
        {
            return Build.Thing(name, new Vector3(x, 0f, z), new Vector3(x == 0f ? 30f : 4f, 10f, 1f)).AddComponent<T>();
        }

        /// <summary>
        /// The panel starts inactive. Its child must be named Content and carry a MoveInObject,
        /// because TutorialPanel.Hide looks it up by that name.
        /// </summary>
        static GameObject Tutorial(Transform canvas, string name, string text)
        {
            GameObject panel = Build.Node(canvas, name, false);
            panel.AddComponent<TutorialPanel>();
            MoveInObject content = Build.Add<MoveInObject>(panel.transform, "Content");
            content.speed = 0.3f;
            Build.Label(content.transform, "Text", text);
            return panel;
        }

        public static void Scene(bool chapter)
        {
            // The EventSystem lets the UI buttons built below receive taps.
            new GameObject("EventSystem", typeof(EventSystem));
            // One object, tagged GameController, holds the level controller, obstacle generator,
            // FPS sampler, achievements and AdMob manager.
            GameObject level = new GameObject("LevelController", typeof(AudioSource)) { tag = "GameController" };
            ZDGGameController zdg = level.AddComponent<ZDGGameController>();
            RandomObstacleGenerator generator = level.AddComponent<RandomObstacleGenerator>();
            FPSSampler fpsSampler = level.AddComponent<FPSSampler>();
            fpsSampler.averageFPSTreshold = 20f;
            // The callback is a method name in a string, so renaming that method breaks the link
            // without a compile error.
            fpsSampler.callbackFunction = "DisablePrettyEffects";
            level.AddComponent<AchievementController>();
            AdmobManager admob = level.AddComponent<AdmobManager>();
            zdg.playerInitialSpeed = 10f;
            zdg.playerSpeedIncreaseBy = 1f;
            zdg.playerSpeedIncreaseDistance = 50f;
            zdg.playerMaxPossibleSpeed = 20f;

            // The player's 1 by 1 by 1 box starts at PlayerStartZ. The Rigidbody gives the trigger
            // boxes below a body to react to.
            GameObject playerObject = Build.Thing("Player", new Vector3(0f, 0f, PlayerStartZ), new Vector3(1f, 1f, 1f));
            playerObject.tag = "Player";
            playerObject.AddComponent<Rigidbody>();
            ZDGPlayer player = playerObject.AddComponent<ZDGPlayer>();
            player.turnSpeed = 3f;
            player.turnRange = 40f;
            player.zdgGameController = zdg;
            zdg.playerObject = player;

            // The holder carries the clip animation, and the camera sits in it 5 up and 5.5 back,
            // tilted 33 degrees down.
            GameObject holder = new GameObject("CameraHolder");
            GameObject mainCamera = new GameObject("MainCamera") { tag = "MainCamera" };
            mainCamera.transform.SetParent(holder.transform, false);
            mainCamera.transform.localPosition = new Vector3(0f, 5f, -5.5f);
            mainCamera.transform.localRotation = Quaternion.Euler(33f, 0f, 0f);
            Camera camera = mainCamera.AddComponent<Camera>();
            mainCamera.AddComponent<Grayscale>().enabled = false;
            zdg.mainCameraShake = mainCamera.AddComponent<CameraShake>();
            zdg.mainCameraShake.zdgGameController = zdg;
            zdg.mainCameraTransform = mainCamera.transform;
            // Seven named clips, each 2 seconds long from Build.Animation. The same Animation is
            // handed to the player as cameraAimation, and chapter 1's SpecialObject takes it from
            // there.
            Animation cameraAnimation = Build.Animation(holder, "WASTED", "TYRE-UPGRADE", "FUEL-STAGE-1", "ENGINE-UPGRADE", "SPECIAL-EVENT-1", "GAME-START-CAM-MOVEMENT", "SHOW-SPECIAL-OBJECT");
            CameraController cameraController = mainCamera.AddComponent<CameraController>();
            cameraController.zdgGameController = zdg;
            cameraController.cameraAnim = cameraAnimation;
            // Fill runs after cameraController's fields are set, because it only fills fields that
            // are still empty.
            Build.Fill(cameraController);
            player.activeCamera = mainCamera;
            player.cameraAimation = cameraAnimation;
            // A second camera, also tagged MainCamera, waits inactive 30 up. Chapter 1's
            // SwitchCameras triggers hand over to it and back; in free mode nothing here activates
            // it.
            GameObject heliCamera = Build.Thing("HeliCamera", new Vector3(0f, 30f, 0f), Vector3.zero);
            heliCamera.tag = "MainCamera";
            heliCamera.SetActive(false);
            Camera heli = heliCamera.AddComponent<Camera>();
            heliCamera.AddComponent<Grayscale>().enabled = false;
            player.heliCamController = heliCamera.AddComponent<HeliCamController>();
            player.heliCamController.player = playerObject;
            player.heliCamController.zdgGameController = zdg;
            player.heliCamController.fromPosition = new Vector3(60f, 0f, 0f);
            player.heliCamController.toPosition = new Vector3(70f, 0f, 0f);
            player.heliCamController.movementSpeed = 0.5f;
            // One wreck prefab, with a door and a wheel as gib bodies, serves as the death effect
            // for all six cars.
            GameObject wreck = Build.Prefab("CarDeathEffect");
            ZDGGibExplode gibs = wreck.AddComponent<ZDGGibExplode>();
            gibs.gibs = new[] { Build.Node(wreck.transform, "Door").AddComponent<Rigidbody>(), Build.Node(wreck.transform, "Wheel").AddComponent<Rigidbody>() };
            player.car1DeathEffect = player.car2DeathEffect = player.car3DeathEffect = player.car4DeathEffect = player.car5DeathEffect = player.car6DeathEffect = wreck;
            Build.Fill(player);

            // The music object is tagged Sound, with its SFX source on a child. Five half-second
            // ZombieVoice clips are set before Fill, so Fill leaves zombieVoiceSounds alone.
            GameObject music = new GameObject("GameplayMusic", typeof(AudioSource)) { tag = "Sound" };
            zdg.gameplayMusic = music.AddComponent<GameplayMusic>();
            zdg.gameplayMusic.zdgGameController = zdg;
            zdg.gameplayMusic.gameplayAudioSFX = Build.Add<AudioSource>(music.transform, "GameplayAudioSFX");
            zdg.gameplayMusic.gameplayAudioSFX.outputAudioMixerGroup = new AudioMixerGroup();
            List<AudioClip> voices = new List<AudioClip>();
            for (int i = 1; i <= 5; i++) voices.Add(new AudioClip("ZombieVoice" + i, 0.5f));
            zdg.gameplayMusic.zombieVoiceSounds = voices.ToArray();
            Build.Fill(zdg.gameplayMusic);

            // Each effect pairs a prefab with one sound. Below, cones and road blockers reuse the
            // rock effect, and every barrel uses the barrel effect.
            GameObject zombieEffect = Effect("ZombieExplosion", ZDGPlaySound.SoundToPlay.ZombieExplode);
            GameObject barrelEffect = Effect("BarrelExplosion", ZDGPlaySound.SoundToPlay.BarrelExplode);
            GameObject rockEffect = Effect("RockExplosion", ZDGPlaySound.SoundToPlay.RockExplode);
            GameObject treeEffect = Effect("TreeExplosion", ZDGPlaySound.SoundToPlay.TreeExplode);
            GameObject zombie = Touchable("Zombie", "HitZombie", ZDGTouchable.ObjectType.Zombie, zombieEffect);
            GameObject tree = Touchable("Tree", "ChangeHealthAndShake", ZDGTouchable.ObjectType.Tree, treeEffect);
            GameObject rock = Touchable("Rock", "ChangeHealthAndShake", ZDGTouchable.ObjectType.Rock, rockEffect);
            // Two obstacle groups. Zombies have spawnChance 50 and maxPossibleSpawnCount 2,
            // stepped every 100. Roadside objects have 30 and 1, stepped every 150, with tree and
            // rock from the start and six more unlocking from 150 to 600, each with its own title.
            // Both groups step by 5 and 1.
            generator.obstacles = new[]
            {
                new Obstacle
                {
                    // The money-taker zombie joins plain zombies from 250, with a discovery reward
                    // of 100.
                    spawnChance = 50f, maxPossibleSpawnCount = 2, spawnIncreaseInterval = 100, spawnChanceIncreaseByPercents = 5f, maxPossibleSpawnCountIncreaseBy = 1,
                    spawnObjects = new List<SpawnObject> { Spawn(zombie, 0), Spawn(Touchable("ZombieMoneyTaker", "HitZombie", ZDGTouchable.ObjectType.ZombieMoneyTaker, zombieEffect), 250, "MONEY TAKER ZOMBIE", 100) },
                },
                new Obstacle
                {
                    spawnChance = 30f, maxPossibleSpawnCount = 1, spawnIncreaseInterval = 150, spawnChanceIncreaseByPercents = 5f, maxPossibleSpawnCountIncreaseBy = 1,
                    spawnObjects = new List<SpawnObject>
                    {
                        Spawn(tree, 0), Spawn(rock, 0),
                        Spawn(Touchable("Barrel", "ChangeHealthAndShake", ZDGTouchable.ObjectType.Barrel, barrelEffect), 150, "EXPLOSIVE BARREL", 50),
                        Spawn(Touchable("Cone", "ChangeHealthAndShake", ZDGTouchable.ObjectType.Cone, rockEffect), 200, "TRAFFIC CONE"),
                        Spawn(Touchable("RoadBlocker1", "ChangeHealthAndShake", ZDGTouchable.ObjectType.RoadBlocker1, rockEffect), 300, "ROAD BLOCKER"),
                        Spawn(Touchable("BarrelBlue", "ChangeHealthAndShake", ZDGTouchable.ObjectType.BarrelBlue, barrelEffect), 400, "BLUE BARREL"),
                        Spawn(Touchable("BarrelGreen", "ChangeHealthAndShake", ZDGTouchable.ObjectType.BarrelGreen, barrelEffect), 500, "GREEN BARREL"),
                        Spawn(Touchable("RoadBlocker2", "ChangeHealthAndShake", ZDGTouchable.ObjectType.RoadBlocker2, rockEffect), 600, "HEAVY ROAD BLOCKER"),
                    },
                },
            };
            // The adrenaline pickup is built like an obstacle but calls AddAdrenaline with
            // SmallAdrenalinePlus, and it gets a JumpAndRotate with speed 90 and jump amplitude
            // 0.3.
            GameObject adrenaline = Touchable("AdrenalinePickup", "AddAdrenaline", ZDGTouchable.ObjectType.SmallAdrenalinePlus, Effect("PickupEffect", ZDGPlaySound.SoundToPlay.PickupEffect));
            JumpAndRotate spin = adrenaline.AddComponent<JumpAndRotate>();
            spin.speed = 90f;
            spin.jumpAmplitude = 0.3f;
            // The only pickup, at rate 10.
            generator.pickups = new[] { new Pickup { spawnObject = adrenaline, rate = 10 } };
            // Only chapter 1 gets an avoidable range, z 300 to 330, which starts where its
            // SpecialObject trigger sits. Free mode passes an empty array rather than null.
            generator.avoidableRanges = chapter ? new[] { new AvoidableRange { from = 300f, to = 330f } } : new AvoidableRange[0];

            EnvironmentController environment = new GameObject("Environment").AddComponent<EnvironmentController>();
            environment.gameObject.AddComponent<ZombRun.StaticBatcher>();
            environment.zdgGameController = zdg;
            zdg.environmentController = environment;
            // The two repeating grounds start 40 apart, at z -39 and 1. Fill runs on each
            // controller before its transform is taken.
            environment.repeatingBaseGround1 = Build.Fill(Build.Thing("RepeatingBaseGround1", new Vector3(0f, 0f, -39f), Vector3.zero).AddComponent<RepeatingBaseGroundController>()).transform;
            environment.repeatingBaseGround2 = Build.Fill(Build.Thing("RepeatingBaseGround2", new Vector3(0f, 0f, 1f), Vector3.zero).AddComponent<RepeatingBaseGroundController>()).transform;
            // Adrenaline mode has its own area at x = 100, away from the road at x = 0: a spawn
            // point and two grounds at z 0 and 40, both built inactive.
            zdg.adrenalineModeSpawnPoint = Build.Thing("AdrenalineModeSpawnPoint", new Vector3(100f, 0f, 0f), Vector3.zero).transform;
            for (int i = 0; i < 2; i++)
            {
                GameObject ground = Build.Thing("AdrenalineGround" + (i + 1), new Vector3(100f, 0f, 40f * i), Vector3.zero);
                ground.SetActive(false);
                AdrenalineModeObstacleGenerator adrenalineGenerator = Build.Fill(ground.AddComponent<AdrenalineModeObstacleGenerator>());
                adrenalineGenerator.zdgGameController = zdg;
                // The adrenaline grounds spawn only the plain Zombie prefab.
                adrenalineGenerator.zombies = new[] { zombie };
                // Ground 0 and ground 1 go to the controller's two fields; the environment then
                // gets their transforms.
                if (i == 0) zdg.adreanlineLevelGround1 = ground;
                else zdg.adreanlineLevelGround2 = ground;
            }
            environment.adreanlineLevelGround1 = zdg.adreanlineLevelGround1.transform;
            environment.adreanlineLevelGround2 = zdg.adreanlineLevelGround2.transform;
            // The street edge effect is an empty parent with one ParticleSystem child;
            // ParticleEffects below is an empty object.
            zdg.streetEdgeEffect = new GameObject("StreetEdgeEffect").transform;
            Build.Node(zdg.streetEdgeEffect, "Particle").AddComponent<ParticleSystem>();
            zdg.particleEffects = new GameObject("ParticleEffects");

            // A null root makes GameCanvas a new scene root. Later paths under it reuse nodes that
            // already exist, so StatusPanel and FuelPanel are each made only once.
            Transform game = Build.Node(null, "GameCanvas").transform;
            zdg.gameCanvas = game;
            zdg.statusPanel = Build.Node(game, "StatusPanel");
            Build.Add<DamagePanelEffects>(game, "StatusPanel/DamagePanel");
            zdg.damageSliderFill = Build.Add<Image>(game, "StatusPanel/DamagePanel/DamageSlider/Fill");
            FuelPanelEffects fuelPanel = Build.Add<FuelPanelEffects>(game, "StatusPanel/FuelPanel");
            fuelPanel.fuelSliderPulseSpeed = 4f;
            fuelPanel.fuelSliderPulseTransparency = 0.3f;
            zdg.fuelSliderFill = Build.Add<Image>(game, "StatusPanel/FuelPanel/FuelSlider/Fill");
            Build.Add<Image>(game, "StatusPanel/FuelPanel/Image");
            // One Image fills both adrenaline fill fields and starts empty at 0.
            zdg.adrenalineSliderFill = zdg.adrenalineSliderFillImage = Build.Add<Image>(game, "StatusPanel/AdrenalineSlider/Fill");
            zdg.adrenalineSliderFill.fillAmount = 0f;
            // The adrenaline button starts non-interactable, and its PulseScale starts disabled;
            // PulseScale leaves putting the scale back to whoever disables it.
            zdg.adrenalineButton = Build.Tap(game, "AdrenalineButton", () => zdg.ToggleAdrenalineMode(true));
            zdg.adrenalineButton.interactable = false;
            zdg.adrenalineButtonGO = zdg.adrenalineButton.gameObject;
            zdg.adrenalineButtonImage = zdg.adrenalineButtonGO.AddComponent<Image>();
            zdg.adrenalineButtonGO.AddComponent<PulseScale>().enabled = false;
            // The adrenaline time-left panel starts hidden.
            zdg.adrenalineTimeLeftPanel = Build.Node(game, "AdrenalineTimeLeftPanel", false);
            zdg.adrenalineTimeLeftSliderFill = Build.Add<Image>(zdg.adrenalineTimeLeftPanel.transform, "Fill");
            zdg.pauseButtonGO = Build.Tap(game, "PauseButton", () => zdg.Pause(true)).gameObject;
            // The kill and achievement texts start hidden. The earned, kills and multiplier labels
            // start at 0 $, 0 and x1.
            zdg.zombieKillText = Build.Add<Text>(game, "ZombieKillText", false).gameObject;
            zdg.achievementsNotificationsText = Build.Add<Text>(game, "AchievementsNotificationsText", false).gameObject;
            Build.Fill(zdg.achievementsNotificationsText.AddComponent<AchievementsNotificationsText>());
            zdg.earnedZombBucksText = Build.Label(game, "EarnedZombBucksText", "0 $");
            zdg.zombieKillsText = Build.Label(game, "ZombieKillsText", "0");
            zdg.drivenDistanceText = Build.Label(game, "DrivenDistanceText");
            zdg.moneyMultiplierDisplay = Build.Node(game, "MoneyMultiplierDisplay");
            zdg.moneyMultiplierDisplayFill = Build.Add<Image>(game, "MoneyMultiplierDisplay/Fill");
            zdg.moneyMultiplierDisplayText = Build.Label(game, "MoneyMultiplierDisplay/Text", "x1");
            zdg.moneyMultiplierDisplayText.gameObject.AddComponent<Outline>();
            // The PulseOutline sits beside the Outline added just before it, with alwaysPulse
            // false and pulse speed 0.3.
            zdg.moneyMultiplierDisplayTextPulseOutline = zdg.moneyMultiplierDisplayText.gameObject.AddComponent<PulseOutline>();
            zdg.moneyMultiplierDisplayTextPulseOutline.alwaysPulse = false;
            zdg.moneyMultiplierDisplayTextPulseOutline.pulseSpeed = 0.3f;
            // The transition layer starts inactive and fully transparent black. Its BlinkEffect is
            // also handed to chapter 1's light triggers.
            zdg.modeTransitionLayer = Build.Add<Image>(game, "ModeTransitionLayer", false).gameObject;
            zdg.modeTransitionLayer.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            zdg.modeTransitionLayerBlinkEffect = zdg.modeTransitionLayer.AddComponent<BlinkEffect>();
            zdg.dustLayerController = Build.Add<Image>(game, "DustLayer").gameObject.AddComponent<DustLayerController>();
            // SteerLeft and SteerRight both report to one SteerController. ControlsController then
            // finds them by those child names, so renaming a child leaves its field null.
            GameObject controls = Build.Node(game, "Controls");
            SteerController steer = controls.AddComponent<SteerController>();
            steer.zdgGameController = zdg;
            Build.Add<SteerLeft>(controls.transform, "SteerLeft").steerController = steer;
            Build.Add<SteerRight>(controls.transform, "SteerRight").steerController = steer;
            ControlsController controlsController = controls.AddComponent<ControlsController>();
            controlsController.steerLeftButton = controls.transform.Find("SteerLeft");
            controlsController.steerRightButton = controls.transform.Find("SteerRight");
            controlsController.steerText = Build.Label(controls.transform, "SteerText");

            // The pause canvas starts inactive, with its sound toggle, help list and three
            // buttons.
            GameObject pause = Build.Node(null, "PauseCanvas", false);
            zdg.pauseCanvas = pause.transform;
            PauseUIController pauseUI = pause.AddComponent<PauseUIController>();
            pauseUI.zdgGameController = zdg;
            pauseUI.toggleSoundButton = Build.Tap(pause.transform, "ToggleSoundButton", pauseUI.ToggleSound).gameObject;
            // ImageOn and ImageOff are empty children of the sound toggle button.
            Build.Node(pauseUI.toggleSoundButton.transform, "ImageOn");
            Build.Node(pauseUI.toggleSoundButton.transform, "ImageOff");
            pauseUI.helpLinesScrollViewContent = Build.Node(pause.transform, "HelpScrollView/Content").transform;
            // The help line prefab carries a RectTransform and a Text, for lines under
            // HelpScrollView/Content.
            pauseUI.helpLineTextPrefab = Build.Prefab("HelpLineText", typeof(RectTransform), typeof(Text));
            ZDGLoadLevel loadLevel = pause.AddComponent<ZDGLoadLevel>();
            loadLevel.levelName = "MainMenu";
            // Restart and main menu both go through this ZDGLoadLevel, with a 0.5 delay and a
            // LoadSound clip.
            loadLevel.loadDelay = 0.5f;
            loadLevel.soundLoad = new AudioClip("LoadSound", 0.5f);
            Build.Tap(pause.transform, "ResumeButton", zdg.Unpause);
            Build.Tap(pause.transform, "RestartButton", loadLevel.RestartLevel);
            Build.Tap(pause.transform, "MainMenuButton", loadLevel.LoadLevel);

            // The game-over canvas starts inactive. Its main controls sit under MyUI, and its
            // panels sit beside MyUI.
            GameObject over = Build.Node(null, "GameOverCanvas", false);
            zdg.gameOverCanvas = over.transform;
            GameOverUIController gameOver = over.AddComponent<GameOverUIController>();
            gameOver.gameController = zdg;
            gameOver.adMobAdsManager = admob;
            Transform ui = Build.Node(over.transform, "MyUI").transform;
            gameOver.GameOverUITitle = Build.Label(ui, "GameOverUITitle", "GAME OVER");
            gameOver.outOfFuelGameOverUITitle = Build.Add<Text>(ui, "OutOfFuelTitle", false).gameObject;
            gameOver.wastedGameOverUITitle = Build.Add<Text>(ui, "WastedTitle", false).gameObject;
            gameOver.tireBlowoutGameOverUITitle = Build.Add<Text>(ui, "TireBlowoutTitle", false).gameObject;
            gameOver.engineFailureGameOverUITitle = Build.Add<Text>(ui, "EngineFailureTitle", false).gameObject;
            gameOver.chapterEndUITitle = Build.Add<Text>(ui, "ChapterEndTitle", false).gameObject;
            // titles and titleObjects are matched by index, five of each, so a new title needs an
            // entry in both, in the same order.
            string[] titles = { "OUT OF FUEL", "WASTED", "TIRE BLOWOUT", "ENGINE FAILURE", "CHAPTER COMPLETED" };
            GameObject[] titleObjects = { gameOver.outOfFuelGameOverUITitle, gameOver.wastedGameOverUITitle, gameOver.tireBlowoutGameOverUITitle, gameOver.engineFailureGameOverUITitle, gameOver.chapterEndUITitle };
            for (int i = 0; i < titles.Length; i++) titleObjects[i].GetComponent<Text>().text = titles[i];
            gameOver.distanceImage = Build.Node(ui, "DistanceImage");
            gameOver.distanceImageText = Build.Label(ui, "DistanceImage/Text");
            gameOver.zombiesHitImage = Build.Node(ui, "ZombiesHitImage");
            gameOver.zombiesHitImageText = Build.Label(ui, "ZombiesHitImage/Text");
            gameOver.zombBucksEarnedImage = Build.Node(ui, "ZombBucksEarnedImage");
            gameOver.zombBucksEarnedImageText = Build.Label(ui, "ZombBucksEarnedImage/Text");
            gameOver.vrBar = Build.Node(ui, "VrBar");
            gameOver.highScorePanel = Build.Node(ui, "HighScorePanel", false);
            gameOver.highScorePanel.AddComponent<StampEffect>();
            gameOver.previousProgressSlider = Build.Add<Slider>(ui, "PreviousProgressSlider");
            gameOver.currentProgressSlider = Build.Add<Slider>(ui, "CurrentProgressSlider");
            gameOver.garageButton = Build.Tap(ui, "GarageButton", zdg.MainMenu).gameObject;
            // ZDGSelectButton on MyUI is given the garage button.
            ui.gameObject.AddComponent<ZDGSelectButton>().selectedButton = gameOver.garageButton;
            gameOver.earnDoubleButton = Build.Tap(ui, "EarnDoubleButton", gameOver.DoubleZombBucks).gameObject;
            Build.Tap(ui, "RestartButton", zdg.Restart);
            GameObject rateUs = Build.Node(over.transform, "RateUsPanel", false);
            Build.Tap(rateUs.transform, "RateUsButton", gameOver.RateUs);
            Build.Tap(rateUs.transform, "LaterButton", gameOver.CloseRateUsPanel);
            // The rewind panel's three buttons sit under ContentPanel/ButtonPanel, and the money
            // button gets an empty Text child.
            gameOver.rewindPanel = Build.Node(over.transform, "RewindPanel", false);
            Transform rewindButtons = Build.Node(gameOver.rewindPanel.transform, "ContentPanel/ButtonPanel").transform;
            gameOver.rewindForMoneyButton = Build.Tap(rewindButtons, "RewindForMoneyButton", gameOver.RewindForMoney).gameObject;
            Build.Label(rewindButtons, "RewindForMoneyButton/Text");
            gameOver.rewindForAdButton = Build.Tap(rewindButtons, "RewindForAdButton", gameOver.RewindForAd).gameObject;
            Build.Tap(rewindButtons, "SkipButton", gameOver.SkipRewind);
            // The message panel closes from OkButton. The no-money panel closes from the default
            // CloseButton and also offers a ShopButton.
            gameOver.messagePanel = Build.Node(over.transform, "MessagePanel", false);
            Build.Label(gameOver.messagePanel.transform, "MessageText");
            Build.Close(gameOver.messagePanel, "OkButton");
            gameOver.noMoneyMessagePanel = Build.Node(over.transform, "NoMoneyMessagePanel", false);
            Build.Label(gameOver.noMoneyMessagePanel.transform, "MessageText");
            Build.Tap(gameOver.noMoneyMessagePanel.transform, "ShopButton", zdg.GoToMainMenuAndOpenShopPanel);
            Build.Close(gameOver.noMoneyMessagePanel);

            // The new-obstacle window starts inactive, with its texts and ObstaclePreview under
            // ContentPanel. CollectButton and ContinueButton both call CloseNewObstacleWindow.
            GameObject newObstacle = Build.Node(null, "NewObstacleCanvas", false);
            zdg.newObstacleCanvas = newObstacle.transform;
            foreach (string path in new[] { "ObstacleTitle", "DescriptionTitle", "DescriptionTextPanel/WarningText", "DescriptionTextPanel/TipsText", "DiscoveryRewardPanel/RewardAmountText" }) Build.Label(newObstacle.transform, "ContentPanel/" + path);
            Build.Tap(newObstacle.transform, "ContentPanel/DiscoveryRewardPanel/CollectButton", zdg.CloseNewObstacleWindow);
            Build.Tap(newObstacle.transform, "ContentPanel/ContinueButton", zdg.CloseNewObstacleWindow);
            Build.Node(newObstacle.transform, "ContentPanel/ObstaclePreview");

            // Chapter runs before the last Fill of the game controller, so the fields it sets are
            // already in place when Fill looks for empty ones.
            if (chapter) Chapter(zdg, game, controls, camera, heli, fpsSampler, new GameObject[] { tree, rock, zombie });
            Build.Fill(zdg);
        }

        static void Chapter(ZDGGameController zdg, Transform game, GameObject controls, Camera camera, Camera heli, FPSSampler fpsSampler, GameObject[] startObstaclePrefabs)
        {
            // The chapter controller gets the controls object and four tutorial panels: 1, 3, 4
            // and 5.
            ChapterOneController chapterOne = new GameObject("ChapterController").AddComponent<ChapterOneController>();
            zdg.chapterController = chapterOne;
            chapterOne.zdgGameController = zdg;
            chapterOne.controls = controls;
            chapterOne.tutorial1Panel = Tutorial(game, "Tutorial1Panel", "TAP TO TURN");
            chapterOne.tutorial3Panel = Tutorial(game, "Tutorial3Panel", "ADRENALINE IS FULL");
            // Build.Tap reuses the Content node that Tutorial made, so this button sits inside the
            // sliding content.
            Build.Tap(chapterOne.tutorial3Panel.transform, "Content/StartAdrenalineButton", chapterOne.StartAdrenalineModeFromTutorial);
            chapterOne.tutorial4Panel = Tutorial(game, "Tutorial4Panel", "TAP TO TURN BACK");
            chapterOne.tutorial5Panel = Tutorial(game, "Tutorial5Panel", "AVOID THE OBSTACLES");
            // The end text starts hidden and reads GOOD LUCK.
            chapterOne.tutorialEndText = Build.Add<Text>(game, "TutorialEndText", false).gameObject;
            chapterOne.tutorialEndText.GetComponent<Text>().text = "GOOD LUCK";
            chapterOne.tutorialEndText.AddComponent<TutorialEndText>().zdgGameController = zdg;
            chapterOne.startObstacles = new GameObject("StartObstacles");
            for (int i = 0; i < startObstaclePrefabs.Length; i++)
            {
                // For i = 0, 1 and 2, the tree, rock and zombie land at x -1.5, -0.5 and 0.5 and z
                // -25, -20 and -15. Passing true to SetParent keeps those world positions under
                // StartObstacles.
                Object.Instantiate(startObstaclePrefabs[i], new Vector3(i - 1.5f, 0f, -25f + 5f * i), Quaternion.identity).transform.SetParent(chapterOne.startObstacles.transform, true);
            }
            Build.Fill(chapterOne);

            // LevelEnd and SpecialZombieTrigger share z = LevelEndZ, and each is a 30-wide box.
            zdg.levelEnd = Trigger<LevelEndController>("LevelEnd", LevelEndZ).transform;
            LevelEndController levelEnd = zdg.levelEnd.GetComponent<LevelEndController>();
            levelEnd.zdgGameController = zdg;
            Build.Fill(levelEnd);
            SpecialZombie specialZombie = Build.Fill(Trigger<SpecialZombie>("SpecialZombieTrigger", LevelEndZ));
            specialZombie.zdgGameController = zdg;

            // DirectionPath1 at -35 and DirectionPathDone1 at -5 share directionPathId 1. The
            // arrow line runs from z -30 to -15 at height 0.1.
            DirectionPath path = Trigger<DirectionPath>("DirectionPath1", -35f);
            path.arrowSprite = Build.Prefab("Arrow");
            path.startPosition = new Vector3(0f, 0.1f, -30f);
            path.endPosition = new Vector3(0f, 0.1f, -15f);
            path.drawSpeed = 1f;
            path.directionPathId = 1;
            Trigger<DirectionPathDone>("DirectionPathDone1", -5f).directionPathId = 1;

            // The airplane stands at (8, 0, 80) with a CRASH clip, and its trigger is at 60,
            // before it. The truck crash at 100 shakes the main camera.
            Animation airplane = Build.Animation(Build.Thing("Airplane", new Vector3(8f, 0f, 80f), Vector3.zero), "CRASH");
            Build.Fill(airplane.gameObject.AddComponent<AirplaneEffects>());
            AirplaneCrash crash = Trigger<AirplaneCrash>("AirplaneCrashTrigger", 60f);
            crash.anim = airplane;
            crash.chapterOneController = chapterOne;
            Trigger<CrashEffects>("TruckCrash", 100f).mainCamShake = zdg.mainCameraShake;

            // The trigger at 150 hands over to the heli camera and the one at 250 hands back. Both
            // play sounds at the player's place, but only the entry trigger has playThisOne set.
            SwitchCameras toHeli = Trigger<SwitchCameras>("HeliViewStart", 150f);
            toHeli.camerasFrom = camera;
            toHeli.camerasTo = heli;
            toHeli.zdgGameController = zdg;
            SwitchCameras fromHeli = Trigger<SwitchCameras>("HeliViewEnd", 250f);
            fromHeli.camerasFrom = heli;
            fromHeli.camerasTo = camera;
            fromHeli.zdgGameController = zdg;
            PlaySoundInPlayersPlace heliSounds = toHeli.gameObject.AddComponent<PlaySoundInPlayersPlace>();
            heliSounds.playThisOne = true;
            heliSounds.zdgGameController = zdg;
            fromHeli.gameObject.AddComponent<PlaySoundInPlayersPlace>().zdgGameController = zdg;

            // SpecialObject at 300 gets the main camera's transform and the holder's Animation,
            // which has the SHOW-SPECIAL-OBJECT clip.
            SpecialObject special = Trigger<SpecialObject>("SpecialObject", 300f);
            special.zdgGameController = zdg;
            special.cameraOrbitTransform = zdg.mainCameraTransform;
            special.cameraAnim = zdg.playerObject.cameraAimation;

            // i + 2 gives the fuel triggers stages 2 to 5: 400 needs 2, 600 needs 3, 850 needs 4
            // and 1000 needs 5.
            int[] fuelEnds = { 400, 600, 850, 1000 };
            for (int i = 0; i < fuelEnds.Length; i++) Trigger<FuelEndsController>("FuelEnds" + (i + 1), fuelEnds[i]).requiredStageToPass = i + 2;
            // Tire blowout at 500, engine failure at 700 and armor kill at 950 each need stage 2.
            Trigger<TireBlowUpController>("TireBlowUp", 500f).requiredStageToPass = 2;
            Trigger<EngineFailureController>("EngineFailure", 700f).requiredStageToPass = 2;
            Trigger<KillPlayerArmorController>("KillPlayerArmor", 950f).requiredStageToPass = 2;
            // The only trigger off the centre line: x = 15 makes its box 4 wide instead of 30.
            Trigger<KillPlayerController>("SideRoadEdge", 810f, 15f).gameController = zdg;
            // Lights go on at 750 and off at 790, and both triggers share the transition layer's
            // BlinkEffect. Only the lights-on trigger also gets the FPS sampler.
            EnableLightsController lightsOn = Trigger<EnableLightsController>("LightsOn", 750f);
            lightsOn.fpsSampler = fpsSampler;
            lightsOn.modeTransitionLayerBlinkEffect = zdg.modeTransitionLayerBlinkEffect;
            Trigger<DisableLightsController>("LightsOff", 790f).modeTransitionLayerBlinkEffect = zdg.modeTransitionLayerBlinkEffect;
            // Fill only fills reference fields, so setting isOn after it still leaves the fire
            // particles at 940 on.
            Build.Fill(Trigger<ParticlesTrigger>("FireParticles", 940f)).isOn = true;
        }
    }
}
