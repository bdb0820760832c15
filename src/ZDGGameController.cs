/*
 * Controls one driving run in a scene. Start loads car stats and this scene's best distance and
 * zombie count from GameController.instance. Each frame Update then moves the car, ramps its speed
 * by distance, steers, bounces it off the road edges and tracks fuel and the money multiplier;
 * after a run-ending event it coasts the car and waits for restart input, while LateUpdate makes
 * the camera follow. Collisions handled elsewhere call ChangeHealth, HitZombie and AddAdrenaline,
 * and adrenaline mode swaps in a separate track with slow motion through a timed transition.
 * GameEnd marks the run over, then after a delay saves the totals and enables the game-over
 * canvas, whose controller reads the public run fields set here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZombDrive
{
    public class ZDGGameController : MonoBehaviour
    {
        /// <summary>
        /// Speed rises in steps: every playerSpeedIncreaseDistance of driven distance the target
        /// speed grows by playerSpeedIncreaseBy, until it has reached playerMaxPossibleSpeed.
        /// </summary>
        public float playerInitialSpeed;
        public float playerSpeedIncreaseBy;
        public float playerSpeedIncreaseDistance;
        /// <summary>
        /// Distance at which the current speed step ends; advanced by playerSpeedIncreaseDistance
        /// at each step.
        /// </summary>
        float playerSpeedIncreaseActualDistance;
        public float playerMaxPossibleSpeed;
        /// <summary>
        /// Speeds at the start and end of the current step; Update lerps between them by progress
        /// through the step.
        /// </summary>
        float prevPlayerSpeed;
        float nextPlayerSpeed;
        public Button adrenalineButton;
        /// <summary>
        /// Time.timeScale used while adrenaline mode is on; Unpause restores it rather than 1 when
        /// paused in that mode.
        /// </summary>
        public float adrenalineModeSlowmotionTime = 0.2f;
        /// <summary>
        /// Half-width of the road in x. Passing ±streetEdge, or that far either side of the spawn
        /// point in adrenaline mode, triggers BounceOffRail.
        /// </summary>
        public float streetEdge = 2f;
        public float turnDistanceConstant = 40f;

        internal Camera cameraObject;
        internal Transform cameraHolder;
        public ZDGPlayer playerObject;
        [System.NonSerialized]
        public float turnDirection;
        public Transform streetEdgeEffect;
        public AudioClip streetEdgeSound;

        /// <summary>
        /// Seconds at the start during which the car only rolls forward at its initial speed, with
        /// no steering, input or multiplier updates.
        /// </summary>
        public float startDelay = 1f;
        public string turnButton = "Fire1";
        /// <summary>
        /// Counted down each frame while driving.
        /// </summary>
        internal float loseHealthDelayCount = 0f;
        public float loseHealthDelay = 1f;
        public string mainMenuLevelName = "MainMenu";
        public string confirmButton = "Submit";
        public string pauseButton = "Cancel";
        [System.NonSerialized]
        public float adrenalineModeLeftTime = 5f;
        [System.NonSerialized]
        public bool acceptInput = true;
        [System.NonSerialized]
        public bool allowZombKillText = true;

        public Transform gameCanvas;
        public Transform pauseCanvas;
        public Transform gameOverCanvas;
        public Transform newObstacleCanvas;
        [System.NonSerialized]
        public bool isGameOver = false;
        internal bool isPaused;
        public Transform levelEnd;
        [System.NonSerialized]
        public Vector3 levelStartPosition;
        Vector3 levelEndPosition;
        /// <summary>
        /// Start-to-end distance, computed only in chapter mode.
        /// </summary>
        [System.NonSerialized]
        public float levelLength;

        public Image damageSliderFill;
        public Image fuelSliderFill;
        public Image adrenalineSliderFill;
        public Image adrenalineTimeLeftSliderFill;
        public Transform adrenalineModeSpawnPoint;
        [System.NonSerialized]
        public bool adrenalineModeIsOn = false;
        /// <summary>
        /// Factor on normal driving speed; MoveForwardSlowly ramps it from 0 back to 1 after
        /// adrenaline mode ends.
        /// </summary>
        float slowMotionCoef = 1f;
        [System.NonSerialized]
        public bool preAdrenalineModeIsOn = false;
        public GameObject adrenalineModeLayer;
        [System.NonSerialized]
        public bool moveForward = true;
        [System.NonSerialized]
        public bool allowTurn = true;
        /// <summary>
        /// Streak messages picked at random at 5, 10 and 20 zombies hit without losing health.
        /// </summary>
        string[] zombieKillText1 = { "NICE JOB MAN", "ALRIGHT" };
        string[] zombieKillText2 = { "AWESOME", "BRAVO", "BOOM BABY" };
        string[] zombieKillText3 = { "MONSTER KILL", "BRUTAL", "ATTACK MODE" };
        [System.NonSerialized]
        public bool autoTurn = true;
        [System.NonSerialized]
        public bool bounceOffRail = true;

        /// <summary>
        /// Car and camera positions saved on entering adrenaline mode and restored, with the car's
        /// x reset to 0, on leaving.
        /// </summary>
        Vector3 previousPlayerLocation;
        Vector3 previousCameraLocation;
        /// <summary>
        /// Chapter-mode marker whose z is where fuel runs out; chosen in Start by fuel tank level.
        /// </summary>
        Transform actualFuelEndTransform;

        [System.NonSerialized]
        public bool tiresBlowed = false;
        public GameObject pauseButtonGO;
        [System.NonSerialized]
        public bool failedEngine = false;
        public GameObject statusPanel;
        public GameObject adrenalineButtonGO;
        public GameObject adrenalineTimeLeftPanel;

        public GameObject zombieKillText;
        public GameObject achievementsNotificationsText;
        public GameObject modeTransitionLayer;

        public EnvironmentController environmentController;
        /// <summary>
        /// Zombies hit since the last health loss; reset by any damage and after the 20th hit.
        /// </summary>
        int hitZombiesCounter = 0;

        [System.NonSerialized]
        public bool chapterEndReached = false;

        public CameraShake mainCameraShake;
        public Transform mainCameraTransform;
        [System.NonSerialized]
        public bool isHeliView = false;

        public DustLayerController dustLayerController;
        public Text debugStatsText;
        public Text pauseDebugStatsText;
        [System.NonSerialized]
        public float autoDriveTargetPosition = 0f;
        /// <summary>
        /// Where the camera holder eases to after a tire blowout or chapter end, set 7 units ahead
        /// of its position at that moment.
        /// </summary>
        Vector3 targetCameraPosition;
        Quaternion targetCameraRotation;
        bool isLerpingMoveForwardSlowly;
        float startedLerpingTimeMoveForwardSlowly = 0f;

        public GameObject playerCarSmoke;
        [System.NonSerialized]
        public bool specialDeathCamera = false;
        [System.NonSerialized]
        public bool invincible = false;

        /// <summary>
        /// Adrenaline duration at the moment the mode started; the denominator of the time-left
        /// bar.
        /// </summary>
        float startedAdrenalineTime;

        public GameObject adreanlineLevelGround1;
        public GameObject adreanlineLevelGround2;
        public GameplayMusic gameplayMusic;
        [System.NonSerialized]
        public Vector3 oldCameraPosition;
        [System.NonSerialized]
        public Quaternion oldCameraRotation;
        public GameObject particleEffects;

        [System.NonSerialized]
        public int earnedMoneyInThisRun;
        /// <summary>
        /// Set only in GameEnd, as the straight-line distance from the start point.
        /// </summary>
        [System.NonSerialized]
        public float drivenDistanceInThisRun;
        /// <summary>
        /// Best distance for this scene, loaded in Start from the chapter record; GameEnd saves a
        /// new one only when it is beaten.
        /// </summary>
        [System.NonSerialized]
        public float lastHighestDistanceDriven = 0f;
        /// <summary>
        /// previousZombiesHit is the saved count for this scene and currentZombiesHit the hits in
        /// this run; GameEnd saves their sum.
        /// </summary>
        [System.NonSerialized]
        public float previousZombiesHit;
        [System.NonSerialized]
        public float currentZombiesHit;
        [System.NonSerialized]
        public bool isSteering = false;
        public Text earnedZombBucksText;
        public Text zombieKillsText;
        public Image moneyMultiplierDisplayFill;
        public Text moneyMultiplierDisplayText;
        [System.NonSerialized]
        public Transform playerTransform;
        /// <summary>
        /// Straight-line distance from levelStartPosition, recomputed every frame in Update.
        /// </summary>
        [System.NonSerialized]
        public float drivenDistance = 0f;
        /// <summary>
        /// Distance where the current money multiplier step began; drives the multiplier fill bar.
        /// </summary>
        [System.NonSerialized]
        public float previousDrivenDistance = 0f;
        /// <summary>
        /// Distance where the current speed step began.
        /// </summary>
        [System.NonSerialized]
        public float previousDrivenDistance2;
        [System.NonSerialized]
        public bool tutorialIsBeingShown = false;
        /// <summary>
        /// Filled by other components; the game-over screen sorts it to size its progress bars.
        /// </summary>
        [System.NonSerialized]
        public List<int> objectSpawningStartDistances = new List<int>();
        public GameObject moneyMultiplierDisplay;
        public Text drivenDistanceText;
        /// <summary>
        /// currentHighestMultiplier multiplies zombie rewards; currentMultiplierBase grows by one
        /// each time a multiplier threshold is passed.
        /// </summary>
        int currentHighestMultiplier = 1;

        int currentMultiplierBase = 1;

        /// <summary>
        /// Guard so the timed exit from adrenaline mode is requested once. adrenalineModeIsOn stays
        /// true through the transition, and without the guard Update would call
        /// ToggleAdrenalineMode(false) every frame until it ends.
        /// </summary>
        bool hasBeenInAdrenalineMode = false;
        [System.NonSerialized]
        public int usedRewinds;
        public ChapterController chapterController;
        public PulseOutline moneyMultiplierDisplayTextPulseOutline;
        /// <summary>
        /// Discovery reward held while the new-obstacle window is open and paid when it closes.
        /// </summary>
        int newObstacleDiscoveryRewardAmount = 0;
        [System.NonSerialized]
        public ZDGTouchable lastTouchedObject;

        public Image adrenalineButtonImage;
        public Image adrenalineSliderFillImage;
        public BlinkEffect modeTransitionLayerBlinkEffect;

        [System.NonSerialized]
        public int newDriveCount = 0;

        void Awake()
        {
            
        }

        void Start()
        {
            GameController.instance.defaultToGarage = true;
            GameController.instance.InitMoneyMultiplier();
            // Uses the main camera's root transform as the holder that LateUpdate moves.
            if (cameraObject == null)
            {
                cameraObject = Camera.main;
                if (cameraObject.transform.root)
                {
                    cameraHolder = cameraObject.transform.root;
                }
            }

            // Car stats come from GameController.instance; the loaded values also become the
            // maxima used by the fill bars and by rewinds.
            playerObject.health = GameController.instance.GetShieldHealth();
            playerObject.fuel = GameController.instance.GetFuel();
            playerObject.tires = GameController.instance.GetTireHealth();
            playerObject.engine = GameController.instance.GetEngineHeatlh();

            playerObject.healthMax = playerObject.health;
            playerObject.engineMax = playerObject.engine;
            playerObject.tiresMax = playerObject.tires;
            playerObject.fuelMax = playerObject.fuel;

            GameController.instance.SetMoneyMultiplierIncreaseDistanceReductionFromEngineLevel();

            playerTransform = playerObject.transform;
            previousPlayerLocation = playerObject.transform.position;

            // Chapter mode measures fuel by distance to a scene marker chosen by tank level;
            // levels outside 1 to 4 use the level 4 marker.
            if (GameController.instance.isChapterMode)
            {
                switch (GameController.instance.fuelTankUpgradeLevel)
                {
                    case 1:
                        actualFuelEndTransform = GameObject.Find("FuelEnds1").transform; break;
                    case 2:
                        actualFuelEndTransform = GameObject.Find("FuelEnds2").transform; break;
                    case 3:
                        actualFuelEndTransform = GameObject.Find("FuelEnds3").transform; break;
                    case 4:
                        actualFuelEndTransform = GameObject.Find("FuelEnds4").transform; break;
                    default:
                        actualFuelEndTransform = GameObject.Find("FuelEnds4").transform; break;
                }
            }

            loseHealthDelayCount = 0f;


            if (gameOverCanvas)
            {
                gameOverCanvas.gameObject.SetActive(false);
            }

            if (pauseCanvas)
            {
                pauseCanvas.gameObject.SetActive(false);
            }

            // All distances in the run are measured from where the car starts.
            levelStartPosition = playerObject.gameObject.transform.position;

            if (GameController.instance.isChapterMode)
            {
                levelEndPosition = levelEnd.position;
                levelLength = Vector3.Distance(levelStartPosition, levelEndPosition);
            }

            // Example: initial speed 10, increase 2 and step distance 100 give a speed rising from
            // 10 to 12 over the first 100 units.
            playerObject.speed = playerInitialSpeed;
            prevPlayerSpeed = playerObject.speed;
            nextPlayerSpeed = playerObject.speed + playerSpeedIncreaseBy;
            playerSpeedIncreaseActualDistance = playerSpeedIncreaseDistance;

            // If the chapter record has no entry for this scene, zeroed distance and zombie
            // entries are written and the record is parsed again before the reads at the end of
            // Start.
            var chaptersUnlockedJsonObj = new JSONObject(GameController.instance.chaptersUnlocked);
            if (!chaptersUnlockedJsonObj.HasField(SceneManager.GetActiveScene().name))
            {
                GameController.instance.ChangeDistanceDriven(SceneManager.GetActiveScene().name, 0f);
                GameController.instance.ChangeZombiesHit(SceneManager.GetActiveScene().name, 0f);
                chaptersUnlockedJsonObj = new JSONObject(GameController.instance.chaptersUnlocked);
            }

            gameplayMusic.MuteMusic(!GameController.instance.musicOn);
            gameplayMusic.MuteSFX(!GameController.instance.sfxOn);

            oldCameraPosition = mainCameraTransform.localPosition;
            oldCameraRotation = mainCameraTransform.localRotation;

            // Best distance and zombie count for this scene are read from the JSON as strings and
            // converted to floats.
            lastHighestDistanceDriven = System.Convert.ToSingle(chaptersUnlockedJsonObj.GetField(SceneManager.GetActiveScene().name).GetField("lastDistanceDriven").ToString());
            previousZombiesHit = System.Convert.ToSingle(chaptersUnlockedJsonObj.GetField(SceneManager.GetActiveScene().name).GetField("zombiesHit").ToString());
        }

        void Update()
        {

            drivenDistance = Vector3.Distance(playerObject.transform.position, levelStartPosition);
            // The text truncates the distance to whole units.
            drivenDistanceText.text = (int)drivenDistance + " mi";

            // During the start delay the car only rolls forward; the rest of Update, including the
            // pause key and multiplier, waits.
            if (startDelay > 0f)
            {
                startDelay -= Time.deltaTime;
                playerTransform.Translate(Vector3.forward * Time.deltaTime * playerObject.speed, Space.Self);
            }
            else
            {
                if (isGameOver || chapterEndReached || failedEngine || tiresBlowed)
                {
                    // Restart and the menu wait until GameEnd has saved the run and shown the
                    // results.
                    bool resultsShown = !gameOverCanvas || gameOverCanvas.gameObject.activeInHierarchy;
                    if (resultsShown && Input.GetButtonDown(confirmButton))
                    {
                        Restart();
                    }

                    if (resultsShown && Input.GetButtonDown(pauseButton))
                    {
                        MainMenu();
                    }

                    // A health death sets isGameOver without any of these conditions, so the car
                    // does not coast then.
                    if (playerObject.fuel <= 0f || failedEngine || tiresBlowed || chapterEndReached)
                    {
                        if (playerObject.speed > 0f)
                        {
                            // Decelerates by 3 units per second every second until the speed is
                            // used up.
                            playerObject.speed -= Time.deltaTime * 3;
                            playerTransform.Translate(Vector3.forward * Time.deltaTime * playerObject.speed, Space.Self);
                        }

                        // A blown tire keeps the car veering under Steer while above speed 1;
                        // otherwise the heading eases back to straight ahead.
                        if (tiresBlowed && playerObject.speed > 1f)
                        {
                            Steer();
                        }
                        else
                        {
                            playerTransform.eulerAngles = Vector3.up * Mathf.LerpAngle(playerTransform.eulerAngles.y, 0, Time.deltaTime * playerObject.turnSpeed);
                        }

                        if (playerTransform.position.x > streetEdge || playerTransform.position.x < -streetEdge)
                        {
                            BounceOffRail();
                        }
                    }
                }
                else
                {
                    if (playerObject)


                    {
                        if (allowTurn && moveForward)
                        {
                            // autoTurn steers through turnDirection in Steer; otherwise the car
                            // turns toward the point (0, 0, autoDriveTargetPosition).
                            if (autoTurn)
                            {
                                Steer();
                            }
                            else
                            {
                                var targetRotation = Quaternion.LookRotation(new Vector3(0f, 0f, autoDriveTargetPosition) - playerTransform.position);
                                playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, targetRotation, Time.deltaTime * playerObject.turnSpeed);
                            }
                        }

                            if (!adrenalineModeIsOn)
                            {
                               
                            // Mathf.Lerp clamps progress to 0..1, so after the last step the speed
                            // stays at nextPlayerSpeed. Example: prev 10, next 12, step from 0 to
                            // 100: at 50 units the speed is 11, times slowMotionCoef.
                            playerObject.speed = Mathf.Lerp(prevPlayerSpeed, nextPlayerSpeed, (drivenDistance - previousDrivenDistance2) / (playerSpeedIncreaseActualDistance - previousDrivenDistance2)) * slowMotionCoef;

                            // At the threshold the next step starts from the current speed; steps
                            // stop once nextPlayerSpeed has reached the maximum.
                            if (drivenDistance >= playerSpeedIncreaseActualDistance && nextPlayerSpeed < playerMaxPossibleSpeed)
                                {
                                    previousDrivenDistance2 = drivenDistance;
                                    prevPlayerSpeed = playerObject.speed;
                                    nextPlayerSpeed += playerSpeedIncreaseBy;
                                    playerSpeedIncreaseActualDistance += playerSpeedIncreaseDistance;
                                }

                                if (moveForward)
                                {
                                    playerTransform.Translate(Vector3.forward * Time.deltaTime * playerObject.speed, Space.Self);
                                }

                                if (bounceOffRail && (playerTransform.position.x > streetEdge || playerTransform.position.x < -streetEdge))
                                {
                                    BounceOffRail();
                                }

                                // Fuel is checked only in normal driving, not in adrenaline mode.
                                UpdateFuel();
                            }
                            else
                            {
                                adrenalineModeLeftTime -= Time.deltaTime;
                                // Fill is time remaining over the starting duration, e.g. 3 s left
                                // of 6 gives 0.5.
                                adrenalineTimeLeftSliderFill.fillAmount = adrenalineModeLeftTime / startedAdrenalineTime;
                                if (moveForward)
                                {
                                    // Adrenaline mode drives at the car's adrenalineModeSpeed,
                                    // without the speed ramp.
                                    playerTransform.Translate(Vector3.forward * Time.deltaTime * playerObject.adrenalineModeSpeed, Space.Self);
                                }
                                if (playerTransform.position.x < adrenalineModeSpawnPoint.position.x - streetEdge || playerTransform.position.x > adrenalineModeSpawnPoint.position.x + streetEdge)
                                {
                                    BounceOffRail();
                                }
                                if (adrenalineModeLeftTime <= 0f)
                                {
                                    if (!hasBeenInAdrenalineMode)
                                    {
                                        hasBeenInAdrenalineMode = true;
                                        ToggleAdrenalineMode(false);
                                    }
                                }
                            }
                    }

                    if (loseHealthDelayCount > 0f)
                    {
                        loseHealthDelayCount -= Time.deltaTime;
                    }

                    // The pause key toggles pause only while driving; after the run ends the same
                    // key goes to the main menu.
                    if (Input.GetButtonDown(pauseButton))
                    {
                        if (isPaused)
                        {
                            Unpause();
                        }
                        else
                        {
                            Pause(true);
                        }
                    }

                }

                // This block runs in both branches once the start delay is over, so the multiplier
                // keeps tracking while the car coasts, but it is frozen in adrenaline mode.
                if (!adrenalineModeIsOn)
                {

                    // Fill shows progress from the last threshold to the next.
                    moneyMultiplierDisplayFill.fillAmount = (drivenDistance - previousDrivenDistance) / (GameController.instance.moneyMultiplierIncreaseDistanceCounter - previousDrivenDistance);

                    if (drivenDistance >= GameController.instance.moneyMultiplierIncreaseDistanceCounter)
                    {
                        Debug.Log("GameController.instance.moneyMultiplierIncreaseDistance BEFORE: " + GameController.instance.moneyMultiplierIncreaseDistanceCounter);

                        // The base grows by one per threshold, and GameController.instance then
                        // recomputes the next threshold.
                        currentMultiplierBase++;

                        GameController.instance.SetMoneyMultiplierIncreaseDistanceByPercents();
                        GameController.instance.SetMoneyMultiplierIncreaseDistanceReductionFromEngineLevel();

                        Debug.Log("GameController.instance.moneyMultiplierIncreaseDistance AFTER: " + GameController.instance.moneyMultiplierIncreaseDistanceCounter);

                        previousDrivenDistance = drivenDistance;

                        // Example: base 2, counter 300 after the update and distance 150 give 2 +
                        // 0 × coef, shown as x2.
                        currentHighestMultiplier = currentMultiplierBase + Mathf.FloorToInt(drivenDistance / GameController.instance.moneyMultiplierIncreaseDistanceCounter) * GameController.instance.moneyMultiplierIncreaseCoef;

                        SetMoneyMultiplierDisplay();
                    }
                }

            }


        }

        void LateUpdate()
        {
            // The camera holds still while forward motion is stopped, such as during adrenaline
            // transitions and the new-obstacle window.
            if (moveForward)
            {
                if (!adrenalineModeIsOn)
                {
                    if (playerObject.isActiveAndEnabled && !tiresBlowed && !chapterEndReached)
                    {
                        // The holder follows z fully but only 40% of the car's x, and yaws by x
                        // times speed in degrees; e.g. x = 1 at speed 10 gives 10°.
                        cameraHolder.position = new Vector3(playerTransform.position.x - playerTransform.position.x * 0.6f, 0f, playerTransform.position.z);
                        cameraHolder.rotation = Quaternion.Euler(0f, playerTransform.position.x * playerObject.speed, 0f);
                    }

                    if (tiresBlowed || chapterEndReached)
                    {
                        // After a tire blowout or chapter end the holder eases toward the target
                        // by 0.5 × deltaTime of the gap each frame.
                        cameraHolder.position = Vector3.Lerp(new Vector3 (cameraHolder.position.x, cameraHolder.position.y, cameraHolder.position.z), targetCameraPosition, Time.deltaTime * 0.5f);
                        cameraHolder.rotation = Quaternion.Lerp(cameraHolder.rotation, targetCameraRotation, Time.deltaTime * 0.5f);
                    }
                }
                else
                {
                    if (playerObject.isActiveAndEnabled)
                    {
                        // In adrenaline mode the holder tracks the car's x fully and yaws four
                        // times as hard, measured from the spawn point.
                        cameraHolder.position = new Vector3(playerTransform.position.x, 0f, playerTransform.position.z);
                        cameraHolder.rotation = Quaternion.Euler(0f, (playerTransform.position.x - adrenalineModeSpawnPoint.position.x) * playerObject.speed * 4, 0f);
                    }
                }

            }
        }


        /// <summary>
        /// Turns off the particle effects object, if set, and the dust layer.
        /// </summary>
        public void DisablePrettyEffects()
        {

            if (particleEffects)
            {
                particleEffects.SetActive(false);
            }

            dustLayerController.DisableLayer();

        }

        /// <summary>
        /// Sets an absolute yaw of turnDirection degrees. While no steering is held, turnDirection
        /// decays toward 0 by turnSpeed × deltaTime of itself per frame, so the car straightens
        /// out.
        /// </summary>
        void Steer()
        {
            if (!isSteering)
            {
                turnDirection = Mathf.Lerp(turnDirection, 0, Time.deltaTime * playerObject.turnSpeed);
            }

            playerTransform.eulerAngles = new Vector3(0, turnDirection, 0);
        }

        /// <summary>
        /// Starts a three-second ramp of slowMotionCoef from 0 to 1 through a repeating invoke
        /// every 0.05 s, so normal speed returns gradually after adrenaline mode ends.
        /// </summary>
        public void MoveForwardSlowly()
        {
            Debug.Log("Move fwd");
            moveForward = true;
            isLerpingMoveForwardSlowly = true;
            startedLerpingTimeMoveForwardSlowly = Time.time;
            InvokeRepeating("LerpMoveForwardSlowly", 0.05f, 0.05f);
        }

        void LerpMoveForwardSlowly()
        {
            if (isLerpingMoveForwardSlowly == true)
            {
                float timeSinceStarted = Time.time - startedLerpingTimeMoveForwardSlowly;
                // Example: 1.5 s after the start the coefficient is 0.5, halving speed.
                float percentageComplete = timeSinceStarted / 3;
                slowMotionCoef = Mathf.Lerp(0f, 1f, percentageComplete);
                if (percentageComplete >= 1.0f)
                {
                    isLerpingMoveForwardSlowly = false;
                }
            }
            else
            {
                // On the first tick after the ramp ends, CancelInvoke with no argument stops every
                // Invoke and InvokeRepeating on this component, not only this ramp.
                CancelInvoke();
            }
        }

        /// <summary>
        /// Engine smoke appears at once and the run ends 6.5 scaled seconds later.
        /// </summary>
        public void FailedEngineEffects()
        {
            Invoke("EngineSmoke", 0f);
            StartCoroutine(GameEnd(6.5f));
        }

        /// <summary>
        /// Sets chapter 1 as completed and the free mode 1 entry's completed field to false, gives
        /// the second car, aims the camera 7 units ahead and fades to black; ChapterEndEffectsLast
        /// then ends the run with no delay.
        /// </summary>
        public void ChapterEndEffects()
        {
            GameController.instance.ChangeChaptersUnlockedFields("ZombRunChapter1", "completed", true);
            GameController.instance.ChangeChaptersUnlockedFields("ZombRunFreeMode1", "completed", false);
            GameController.instance.AddCarToPlayer("car2");
            targetCameraPosition = new Vector3(cameraHolder.position.x, cameraHolder.position.y, cameraHolder.position.z + 7f);
            targetCameraRotation = Quaternion.Euler(0f, 0f, 0f);
            modeTransitionLayerBlinkEffect.gameObject.SetActive(true);
            modeTransitionLayerBlinkEffect.GoBlack(1f);
        }

        public void ChapterEndEffectsLast()
        {
            StartCoroutine(GameEnd(0f));
        }

        /// <summary>
        /// Aims the camera holder 7 units ahead and ends the run after 3 scaled seconds.
        /// </summary>
        public void TireBlowEffects()
        {
            targetCameraPosition = new Vector3(cameraHolder.position.x, cameraHolder.position.y, cameraHolder.position.z + 7f);
            targetCameraRotation = Quaternion.Euler(0f, 0f, 0f);
            StartCoroutine(GameEnd(3f));
        }

        void EngineSmoke()
        {
            playerCarSmoke.SetActive(true);
        }

        /// <summary>
        /// Updates the fuel bar and ends the run once fuel is gone. Chapter mode shows distance
        /// left to the fuel-end marker, e.g. z 250 of 1000 gives 0.75; other modes show fuel over
        /// its maximum.
        /// </summary>
        void UpdateFuel()
        {
            if (playerObject)
            {
                if (!adrenalineModeIsOn)
                {
                    if (GameController.instance.isChapterMode)
                    {
                        fuelSliderFill.fillAmount = 1f - playerObject.transform.position.z / actualFuelEndTransform.position.z;
                    }
                    else
                    {
                        fuelSliderFill.fillAmount = playerObject.fuel/playerObject.fuelMax;
                    }
                }

                if (playerObject.fuel <= 0f)
                {
                    // GameEnd sets isGameOver before its first yield, so from the next frame
                    // Update stops calling this and the run ends once.
                    StartCoroutine(GameEnd(3f));
                }
            }
        }

        /// <summary>
        /// Handles leaving the road: shakes the camera, deals street-edge damage outside adrenaline
        /// mode, pushes the car 0.2 inside the edge it crossed, reverses turnDirection, plays the
        /// edge effect on that side and the edge sound, and resets the yaw. In adrenaline mode the
        /// edges are measured from the spawn point's x.
        /// </summary>
        public void BounceOffRail()
        {
            if (playerObject)
            {
                mainCameraShake.ShakeCameraHorizontal(40f, 1.5f);
                if (!adrenalineModeIsOn)
                {
                    ChangeHealth(ZDGTouchable.ObjectType.StreetEdge);
                }

            if (!adrenalineModeIsOn)
            {


                    if (playerObject.transform.position.x > streetEdge)
                    {
                        // Mirroring the yaw sends the car back toward the middle.
                        turnDirection *= -1f;

                        playerObject.transform.position = new Vector3(streetEdge - 0.2f, 0, playerObject.transform.position.z);
                        if (streetEdgeEffect)
                        {
                            // The effect's x scale is +1 on the right edge and -1 on the left,
                            // flipping it to the side that was hit.
                            streetEdgeEffect.localScale = new Vector3(1f, streetEdgeEffect.localScale.y, streetEdgeEffect.localScale.z);
                            streetEdgeEffect.Find("Particle").GetComponent<ParticleSystem>().Emit(10);
                        }

                    }
                    else if (playerObject.transform.position.x < -streetEdge)
                    {

                        turnDirection *= -1f;
                        playerObject.transform.position = new Vector3(-streetEdge + 0.2f, 0, playerObject.transform.position.z);
                        if (streetEdgeEffect)
                        {
                            streetEdgeEffect.localScale = new Vector3(-1f, streetEdgeEffect.localScale.y, streetEdgeEffect.localScale.z);
                            streetEdgeEffect.Find("Particle").GetComponent<ParticleSystem>().Emit(10);
                        }
                    }
                }
                else
                {
                    if (playerObject.transform.position.x > adrenalineModeSpawnPoint.position.x + streetEdge)
                    {
                        turnDirection *= -1f;

                        playerObject.transform.position = new Vector3(adrenalineModeSpawnPoint.position.x + streetEdge - 0.2f, 0, playerObject.transform.position.z);
                        if (streetEdgeEffect)
                        {
                            streetEdgeEffect.localScale = new Vector3(1f, streetEdgeEffect.localScale.y, streetEdgeEffect.localScale.z);
                            streetEdgeEffect.Find("Particle").GetComponent<ParticleSystem>().Emit(10);
                        }

                    }
                    else if (playerObject.transform.position.x < adrenalineModeSpawnPoint.position.x - streetEdge)
                    {

                        turnDirection *= -1f;

                        playerObject.transform.position = new Vector3(adrenalineModeSpawnPoint.position.x - streetEdge + 0.2f, 0, playerObject.transform.position.z);
                        if (streetEdgeEffect)
                        {
                            streetEdgeEffect.localScale = new Vector3(-1f, streetEdgeEffect.localScale.y, streetEdgeEffect.localScale.z);
                            streetEdgeEffect.Find("Particle").GetComponent<ParticleSystem>().Emit(10);
                        }
                    }
                }

                gameplayMusic.gameplayAudioSFX.PlayOneShot(streetEdgeSound);

                // Vector3.up as Euler angles is a 1° yaw, close to straight ahead.
                playerObject.transform.eulerAngles = Vector3.up;
            }
        }

        /// <summary>
        /// Applies the damage for the object type to shield, engine and tires, using per-type
        /// values from GameController.instance; types not matched below change nothing.
        /// </summary>
        public void ChangeHealth(ZDGTouchable.ObjectType changeValue)
        {

            // Once the run is ending, or while the car is invincible, no damage applies, but a
            // MaxDamage hit still stops the car.
            if (tiresBlowed || failedEngine || playerObject.fuel <= 0f || chapterEndReached || invincible)
            {
                if (changeValue == ZDGTouchable.ObjectType.MaxDamage)
                {
                    playerObject.speed = 0f;
                }

                return;
            }

            float changeHealthValue = 0f;
            float changeEngineValue = 0f;
            float changeTireValue = 0f;

            if (changeValue == ZDGTouchable.ObjectType.Tree)
            {
                changeHealthValue = -GameController.instance.shieldDamageFromTree;
                changeEngineValue = -GameController.instance.engineDamageFromTree;
                changeTireValue = -GameController.instance.tireDamageFromTree;
            }
            if (changeValue == ZDGTouchable.ObjectType.Rock)
            {
                changeHealthValue = -GameController.instance.shieldDamageFromRock;
                changeEngineValue = -GameController.instance.engineDamageFromRock;
                changeTireValue = -GameController.instance.tireDamageFromRock;
            }
            if (changeValue == ZDGTouchable.ObjectType.Barrel)
            {
                changeHealthValue = -GameController.instance.shieldDamageFromBarrel;
                changeEngineValue = -GameController.instance.engineDamageFromBarrel;
                changeTireValue = -GameController.instance.tireDamageFromBarrel;
            }
            if (changeValue == ZDGTouchable.ObjectType.BarrelBlue)
            {
                changeHealthValue = -GameController.instance.shieldDamageFromBarrelBlue;
                changeEngineValue = -GameController.instance.engineDamageFromBarrelBlue;
                changeTireValue = -GameController.instance.tireDamageFromBarrelBlue;
            }
            if (changeValue == ZDGTouchable.ObjectType.BarrelGreen)
            {
                changeHealthValue = -GameController.instance.shieldDamageFromBarrelGreen;
                changeEngineValue = -GameController.instance.engineDamageFromBarrelGreen;
                changeTireValue = -GameController.instance.tireDamageFromBarrelGreen;
            }
            if (changeValue == ZDGTouchable.ObjectType.Cone)
            {
                changeHealthValue = -GameController.instance.shieldDamageFromCone;
                changeEngineValue = -GameController.instance.engineDamageFromCone;
                changeTireValue = -GameController.instance.tireDamageFromCone;
            }
            if (changeValue == ZDGTouchable.ObjectType.RoadBlocker1)
            {
                changeHealthValue = -GameController.instance.shieldDamageFromRoadBlocker1;
                changeEngineValue = -GameController.instance.engineDamageFromRoadBlocker1;
                changeTireValue = -GameController.instance.tireDamageFromRoadBlocker1;
            }
            if (changeValue == ZDGTouchable.ObjectType.RoadBlocker2)
            {
                changeHealthValue = -GameController.instance.shieldDamageFromRoadBlocker2;
                changeEngineValue = -GameController.instance.engineDamageFromRoadBlocker2;
                changeTireValue = -GameController.instance.tireDamageFromRoadBlocker2;
            }
            if (changeValue == ZDGTouchable.ObjectType.MaxDamage)
            {
                // MaxDamage removes the full shield maximum, so any remaining health reaches 0 or
                // below.
                changeHealthValue = -playerObject.healthMax;
                changeEngineValue = 0f;
                changeTireValue = 0f;
            }
            if (changeValue == ZDGTouchable.ObjectType.StreetEdge)
            {
                changeHealthValue = -GameController.instance.streetEdgeDamage;
                changeEngineValue = 0f;
                changeTireValue = 0f;
            }

            if (changeValue == ZDGTouchable.ObjectType.SmallDamageObject)
            {
                changeHealthValue = -1f;
                changeEngineValue = 0f;
                changeTireValue = 0f;
            }

            playerObject.health += changeHealthValue;
            playerObject.engine += changeEngineValue;
            playerObject.tires += changeTireValue;

            // Any health loss breaks the zombie streak; health at or below 0 kills the car and
            // ends the run after 1 s.
            if (changeHealthValue < 0f)
            {
                hitZombiesCounter = 0;

                if (playerObject.health <= 0f)
                {
                    mainCameraShake.ForceShakeCamera(10f, 1.5f);
                    playerObject.Die();
                    StartCoroutine(GameEnd(1f));
                }
            }

            // The damage bar is not updated in adrenaline mode.
            if (!adrenalineModeIsOn)
            {
                damageSliderFill.fillAmount = playerObject.health / playerObject.healthMax;
            }
        }

        public void ChangeHealthAndShake(ZDGTouchable.ObjectType changeValue)
        {
            mainCameraShake.ShakeCamera(2f, 1f);
            ChangeHealth(changeValue);
        }

        public void AddAdrenaline(ZDGTouchable.ObjectType changeValue)
        {

            // Small pickups add 0.25 only while below full, so four reach exactly 1, since sums of
            // 0.25 are exact in float, and the == 1f check below holds.
            if (changeValue == ZDGTouchable.ObjectType.SmallAdrenalinePlus && playerObject.adrenaline < 1f)
            {
                playerObject.adrenaline += 0.25f;
                adrenalineSliderFill.fillAmount += 0.25f;
            }
            if (changeValue == ZDGTouchable.ObjectType.FullAdrenaline)
            {
                playerObject.adrenaline = 1f;
                adrenalineSliderFill.fillAmount = 1f;
            }

            // Full adrenaline lights the button, starts its pulse and makes it usable.
            if (playerObject.adrenaline == 1f)
            {
                adrenalineSliderFillImage.color = new Color32(25, 181, 254, 200);
                adrenalineButtonImage.color = new Color32(25, 181, 254, 200);
                adrenalineButtonImage.GetComponent<PulseScale>().enabled = true;
                adrenalineButton.interactable = true;
            }
        }

        /// <summary>
        /// Starts the switch into or out of adrenaline mode. Movement and turning stop at once and
        /// the transition layer shows; the mode itself flips in WaitForAdrenalineModeStart after a
        /// two-second blackout. Turning on loads the duration, empties the meter, shows the
        /// adrenaline grounds and sets slower, narrower turning; turning off restores the button's
        /// idle look and normal turning.
        /// </summary>
        public void ToggleAdrenalineMode(bool isOn)
        {

            preAdrenalineModeIsOn = isOn;
            moveForward = false;
            allowTurn = false;
            modeTransitionLayer.SetActive(true);

            StartCoroutine(WaitForAdrenalineModeStart(isOn));

            if (isOn)
            {
                adrenalineModeLeftTime = GameController.instance.GetAndrenalineTime();
                adrenalineButton.interactable = false;
                playerObject.adrenaline = 0f;
                adrenalineSliderFill.fillAmount = 0f;

                gameplayMusic.PlayAdrenalineModeTransitionClip();

                adreanlineLevelGround1.SetActive(true);
                adreanlineLevelGround2.SetActive(true);
                playerObject.turnSpeed = 1f;
                playerObject.turnRange = 30f;
            }
            else
            {
                adrenalineSliderFillImage.color = new Color32(98, 104, 118, 200);
                adrenalineButtonImage.color = new Color32(18, 87, 45, 200);
                adrenalineButtonImage.GetComponent<PulseScale>().enabled = false;
                adrenalineButtonImage.transform.localScale = new Vector3(1f, 1f, 1f);
                playerObject.turnSpeed = 3f;
                playerObject.turnRange = 40f;
            }


        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so leaving the mode, which still runs at
        /// adrenalineModeSlowmotionTime, takes 2 / 0.2 = 10 real seconds at the default scale. The
        /// grounds are hidden only when leaving, under the blackout.
        /// </summary>
        IEnumerator WaitForAdrenalineModeStart(bool isOn)
        {
            modeTransitionLayer.GetComponent<BlinkEffect>().GoBlack();
            yield return new WaitForSeconds(2f);
            gameplayMusic.ToggleAdrenalineModeMusic(isOn);

            if (!isOn)
            {
                adreanlineLevelGround1.SetActive(false);
                adreanlineLevelGround2.SetActive(false);
            }

            modeTransitionLayer.GetComponent<BlinkEffect>().GoTransparent();
            ChangeAdrenalineMode(isOn);
        }

        /// <summary>
        /// Completes the switch. On entry it records the duration for the time-left bar, hides the
        /// normal HUD, saves car and camera poses, moves the car to the spawn point, repositions
        /// the camera and applies slow motion. On exit it restores the HUD and camera, puts the car
        /// back at its saved z with x = 0, resets the time scale and lets MoveForwardSlowly ramp
        /// speed back from 0.
        /// </summary>
        void ChangeAdrenalineMode(bool isOn)
        {
            gameplayMusic.SetAdrenalineModeAudioLevels(isOn);
            allowTurn = true;
            if (isOn)
            {
                moveForward = true;
            }
            else
            {
                MoveForwardSlowly();
            }

            adrenalineModeIsOn = isOn;

            if (!adrenalineModeIsOn)
            {
                // Clearing the guard lets the next adrenaline run end on its timer.
                hasBeenInAdrenalineMode = false;
            }

            if (adrenalineModeIsOn)
            {
                startedAdrenalineTime = adrenalineModeLeftTime;
                statusPanel.SetActive(false);
                adrenalineButtonGO.SetActive(false);
                zombieKillsText.gameObject.SetActive(false);
                earnedZombBucksText.gameObject.SetActive(false);
                moneyMultiplierDisplay.SetActive(false);
                drivenDistanceText.gameObject.SetActive(false);
                adrenalineTimeLeftPanel.SetActive(true);
                previousCameraLocation = cameraHolder.position;
                previousPlayerLocation = playerObject.transform.position;
                playerObject.transform.position = new Vector3(adrenalineModeSpawnPoint.position.x, 0f, adrenalineModeSpawnPoint.position.z);
                oldCameraPosition = mainCameraTransform.localPosition;
                oldCameraRotation = mainCameraTransform.localRotation;
                mainCameraTransform.localPosition = new Vector3(0f, 3f, -4f);
                mainCameraTransform.localRotation = Quaternion.Euler(new Vector3(25f, 0f, 0f));
                mainCameraShake.ReadRotationDefaults();

                Time.timeScale = adrenalineModeSlowmotionTime;
            }
            else
            {
                statusPanel.SetActive(true);
                adrenalineButtonGO.SetActive(true);
                zombieKillsText.gameObject.SetActive(true);
                earnedZombBucksText.gameObject.SetActive(true);
                moneyMultiplierDisplay.SetActive(true);
                drivenDistanceText.gameObject.SetActive(true);
                adrenalineTimeLeftPanel.SetActive(false);
                mainCameraTransform.localPosition = oldCameraPosition;
                mainCameraTransform.localRotation = oldCameraRotation;
                mainCameraShake.ReadRotationDefaults();
                playerObject.transform.position = new Vector3(0f, previousPlayerLocation.y, previousPlayerLocation.z);
                cameraHolder.position = previousCameraLocation;
                Time.timeScale = 1f;
            }
            adrenalineModeLayer.SetActive(adrenalineModeIsOn);
        }

        /// <summary>
        /// Adds to the run total only; GameEnd banks it. Negative values are passed for money-taker
        /// zombies.
        /// </summary>
        public void AddMoney(int value)
        {
            earnedMoneyInThisRun += value;
        }

        /// <summary>
        /// Resets the fill for the new step, shows the multiplier as "x" plus the number, and plays
        /// the pulse and sound.
        /// </summary>
        public void SetMoneyMultiplierDisplay()
        {
            moneyMultiplierDisplayFill.fillAmount = 0f;
            moneyMultiplierDisplayText.text = "x" + currentHighestMultiplier;
            moneyMultiplierDisplayTextPulseOutline.Pulse();

            gameplayMusic.PlayMoneyMultiplierChangeClip();
        }

        /// <summary>
        /// Example: base reward 5 at x3 gives 15, subtracted instead for a money-taker zombie
        /// outside adrenaline mode. Lifetime count, run count and HUD texts update, and streak
        /// messages show at 5, 10 and 20 hits, the counter resetting at 20 so the cycle repeats.
        /// </summary>
        public void HitZombie(ZDGTouchable.ObjectType changeValue)
        {
            GameController.instance.zombiesHit += 1;

            int addMoneyValue = GameController.instance.baseZombBucksFromZombie;

            addMoneyValue *= currentHighestMultiplier;


            if (changeValue == ZDGTouchable.ObjectType.ZombieMoneyTaker && !adrenalineModeIsOn)
            {
                AddMoney(-addMoneyValue);
            }
            else
            {
                AddMoney(addMoneyValue);
            }
            currentZombiesHit += 1;

            hitZombiesCounter += 1;

            zombieKillsText.text = currentZombiesHit.ToString();
            earnedZombBucksText.text = earnedMoneyInThisRun + " $";
            if (allowZombKillText)
            {
                if (hitZombiesCounter == 5)
                {
                    zombieKillText.GetComponent<Text>().text = zombieKillText1[Random.Range(0, zombieKillText1.Length)];
                    zombieKillText.SetActive(true);
                }

                if (hitZombiesCounter == 10)
                {
                    zombieKillText.GetComponent<Text>().text = zombieKillText2[Random.Range(0, zombieKillText2.Length)];
                    zombieKillText.SetActive(true);
                }

                if (hitZombiesCounter == 20)
                {
                    hitZombiesCounter = 0;
                    zombieKillText.GetComponent<Text>().text = zombieKillText3[Random.Range(0, zombieKillText3.Length)];
                    zombieKillText.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Stops forward motion and non-music sounds and fills the new-obstacle window from the
        /// spawn object; does nothing if it has no preview or the canvas is missing. Empty titles
        /// keep the old text, and empty warning or tip texts hide their labels. A reward replaces
        /// the continue button and is held for CloseNewObstacleWindow. The preview area is emptied
        /// before the new preview is created under it.
        /// </summary>
        public void ShowNewObstacle(SpawnObject spawnObject)
        {
            if (spawnObject.objectPreview && newObstacleCanvas)
            {
                Debug.Log("ShowNewObstacle");
                moveForward = false;
                gameplayMusic.PauseAllSoundsExceptMusic(true);
                newObstacleCanvas.gameObject.SetActive(true);

                if (spawnObject.newObstacleTitle.Length > 0)
                {
                    newObstacleCanvas.Find("ContentPanel/ObstacleTitle").GetComponent<Text>().text = spawnObject.newObstacleTitle;
                }

                if (spawnObject.newObstacleDescriptionTitle.Length > 0)
                {
                    newObstacleCanvas.Find("ContentPanel/DescriptionTitle").GetComponent<Text>().text = spawnObject.newObstacleDescriptionTitle;
                }

                if (spawnObject.newObstacleWarningText.Length > 0)
                {
                    newObstacleCanvas.Find("ContentPanel/DescriptionTextPanel/WarningText").gameObject.SetActive(true);
                    newObstacleCanvas.Find("ContentPanel/DescriptionTextPanel/WarningText").GetComponent<Text>().text = spawnObject.newObstacleWarningText;
                }
                else
                {
                    newObstacleCanvas.Find("ContentPanel/DescriptionTextPanel/WarningText").gameObject.SetActive(false);
                }

                if (spawnObject.newObstacleTipsText.Length > 0)
                {
                    newObstacleCanvas.Find("ContentPanel/DescriptionTextPanel/TipsText").gameObject.SetActive(true);
                    newObstacleCanvas.Find("ContentPanel/DescriptionTextPanel/TipsText").GetComponent<Text>().text = spawnObject.newObstacleTipsText;
                }
                else
                {
                    newObstacleCanvas.Find("ContentPanel/DescriptionTextPanel/TipsText").gameObject.SetActive(false);
                }

                if (spawnObject.newObstacleDiscoveryRewardAmount > 0)
                {
                    newObstacleCanvas.Find("ContentPanel/DiscoveryRewardPanel").gameObject.SetActive(true);
                    newObstacleCanvas.Find("ContentPanel/ContinueButton").gameObject.SetActive(false);
                    newObstacleCanvas.Find("ContentPanel/DiscoveryRewardPanel/RewardAmountText").GetComponent<Text>().text = spawnObject.newObstacleDiscoveryRewardAmount.ToString();
                    newObstacleDiscoveryRewardAmount = spawnObject.newObstacleDiscoveryRewardAmount;
                } else
                {
                    newObstacleCanvas.Find("ContentPanel/DiscoveryRewardPanel").gameObject.SetActive(false);
                    newObstacleCanvas.Find("ContentPanel/ContinueButton").gameObject.SetActive(true);
                }

                if (newObstacleCanvas.Find("ContentPanel/ObstaclePreview").childCount > 0)
                {
                    Destroy(newObstacleCanvas.Find("ContentPanel/ObstaclePreview").GetChild(0).gameObject);
                }

                Transform t = newObstacleCanvas.Find("ContentPanel/ObstaclePreview");
                for (int i = 0; i < t.childCount; i++) {
                    Destroy(t.GetChild(i).gameObject);
                }
                Instantiate(spawnObject.objectPreview, t, false);
            }
        }

        /// <summary>
        /// Resumes driving and sounds, pays any held discovery reward once and hides the window.
        /// </summary>
        public void CloseNewObstacleWindow()
        {
            Debug.Log("CloseNewObstacleWindow");
            moveForward = true;
            gameplayMusic.PauseAllSoundsExceptMusic(false);
            if (newObstacleDiscoveryRewardAmount > 0)
            {
                AddMoney(newObstacleDiscoveryRewardAmount);
                newObstacleDiscoveryRewardAmount = 0;
            }
            newObstacleCanvas.gameObject.SetActive(false);
        }

        /// <summary>
        /// Freezes time and pauses non-music sounds; showMenu swaps the game HUD for the pause
        /// menu, while false leaves the screen as it is.
        /// </summary>
        public void Pause(bool showMenu)
        {
            isPaused = true;
            gameplayMusic.PauseAllSoundsExceptMusic(true);
            Time.timeScale = 0f;
            if (showMenu)
            {
                if (pauseCanvas)
                {
                    pauseCanvas.gameObject.SetActive(true);
                }

                if (gameCanvas)
                {
                    gameCanvas.gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Restores slow motion rather than normal speed when paused inside adrenaline mode.
        /// </summary>
        public void Unpause()
        {
            isPaused = false;
            gameplayMusic.PauseAllSoundsExceptMusic(false);
            if (adrenalineModeIsOn)
            {
                Time.timeScale = adrenalineModeSlowmotionTime;
            }
            else
            {
                Time.timeScale = 1f;
            }

            if (pauseCanvas)
            {
                pauseCanvas.gameObject.SetActive(false);
            }

            if (gameCanvas)
            {
                gameCanvas.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// isGameOver is set before the wait, so Update switches to the coasting and restart-input
        /// branch straight away. The results are saved only after the delay, and restart input
        /// waits for them.
        /// </summary>
        IEnumerator GameEnd(float delay)
        {
            isGameOver = true;
            // Audio stops at once, before the delay.
            gameplayMusic.audioSource.Stop();
            gameplayMusic.gameplayAudioSFX.Stop();
            gameplayMusic.heliCamAudioSource.Stop();

            // The delay is in scaled seconds, so a run ended in adrenaline mode waits longer in
            // real time.
            yield return new WaitForSeconds(delay);

            if (pauseCanvas)
            {
                pauseCanvas.gameObject.SetActive(false);
            }

            if (gameCanvas)
            {
                gameCanvas.gameObject.SetActive(false);
            }

            environmentController.CheckGroundOnGameEnd();

            // The double-money bonus is applied before the money is banked.
            if (GameController.instance.doubleZombBucksOn)
            {
                earnedMoneyInThisRun *= 2;
            }

            if (gameOverCanvas)
            {
                // Distance is measured when the results are saved, after any coasting during the
                // delay.
                drivenDistanceInThisRun = Vector3.Distance(playerObject.transform.position, levelStartPosition);
                GameController.instance.totalDistanceDriven += drivenDistanceInThisRun;

                if (drivenDistanceInThisRun > lastHighestDistanceDriven)
                {
                    GameController.instance.ChangeDistanceDriven(SceneManager.GetActiveScene().name, drivenDistanceInThisRun);
                }

                // The saved zombie total is the earlier count plus this run's hits.
                GameController.instance.ChangeZombiesHit(SceneManager.GetActiveScene().name, previousZombiesHit + currentZombiesHit);

                // The drive count must be set before the canvas is enabled, since the results
                // screen reads it in OnEnable.
                newDriveCount = GameController.instance.IncreasePlayerMetadataValue("driveCount", 1);
                GameController.instance.zombBucks += earnedMoneyInThisRun;
                GameController.instance.SaveGame();
                gameOverCanvas.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Reloads the scene. The time scale is reset first because it is global and would
        /// otherwise stay at 0 from pause or at the slow-motion value.
        /// </summary>
        public void Restart()
        {
            Time.timeScale = 1f;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Resets the time scale for the same reason as Restart, then loads the menu scene.
        /// </summary>
        public void MainMenu()
        {
            Time.timeScale = 1f;
            SceneManager.LoadScene(mainMenuLevelName);
        }

        /// <summary>
        /// Sets the GameController shop flag before loading the menu.
        /// </summary>
        public void GoToMainMenuAndOpenShopPanel()
        {
            GameController.instance.openShopPanel = true;
            MainMenu();
        }
    }
}
