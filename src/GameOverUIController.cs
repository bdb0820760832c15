/*
 * Runs the results screen shown when the game-over canvas is enabled after a run. OnEnable either
 * shows a rate prompt or calls SetupGameOverScreen, which picks the cause title and sizes the
 * progress bars, and outside chapter mode first offers a rewind. StartScreenAnimation then chains
 * coroutines that slide in the distance, zombies-hit and money rows, each counted up by a
 * repeating invoke, and ends with a high-score stamp on a new best. It reads run totals that
 * ZDGGameController writes in GameEnd before enabling the canvas. DoRewind undoes that game over
 * and puts the car back on the road in the same scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using UnityStandardAssets.ImageEffects;

namespace ZombDrive
{
    public class GameOverUIController : MonoBehaviour
    {
        /// <summary>
        /// Scene controller whose run totals (distance, zombies hit, money, drive count) this
        /// screen reads; DoRewind also writes back into it.
        /// </summary>
        public ZDGGameController gameController;
        public AdmobManager adMobAdsManager;
        public Text GameOverUITitle;
        public GameObject outOfFuelGameOverUITitle;
        public GameObject wastedGameOverUITitle;
        public GameObject tireBlowoutGameOverUITitle;
        public GameObject engineFailureGameOverUITitle;
        public GameObject chapterEndUITitle;
        public GameObject distanceImage;
        public Text distanceImageText;
        public GameObject zombiesHitImage;
        public Text zombiesHitImageText;
        public GameObject zombBucksEarnedImage;
        public Text zombBucksEarnedImageText;
        public GameObject vrBar;
        public GameObject highScorePanel;
        public Slider previousProgressSlider;
        public Slider currentProgressSlider;
        public GameObject garageButton;
        public GameObject earnDoubleButton;
        public GameObject messagePanel;
        public GameObject noMoneyMessagePanel;
        /// <summary>
        /// Cached in Awake from gameController.playerObject; SetupGameOverScreen reads its fuel and
        /// health to pick the title.
        /// </summary>
        private ZDGPlayer player;
        private int usedRewinds;
        private int rewindCostMultiplier;
        /// <summary>
        /// Price of a paid rewind. DoRewind doubles it after each rewind, so prices run 1000, 2000,
        /// 4000 within one scene load.
        /// </summary>
        private int rewindCost = 1000;
        /// <summary>
        /// Seconds for the first bar fill: SetupGameOverScreen picks 0.7 when the run set a new
        /// best and 2.4 otherwise.
        /// </summary>
        private float durationProgressSlider1;
        private float durationProgressSlider2;
        /// <summary>
        /// Value the first fill stops at: the old best on a new record, else this run's distance.
        /// </summary>
        private float currentProgressSliderValue;
        /// <summary>
        /// Each isLerping flag and start time pair drives one Count* method: the flag lets the
        /// repeating invoke update the text, and the start time gives its one-second progress.
        /// </summary>
        private bool isLerpingDistanceImage;
        private float startedLerpingTimeDistanceImage;
        private bool isLerpingZombiesHitImage;
        private float startedLerpingTimeZombiesHitImage;
        private int earnedMoneyInThisRun;
        private bool isLerpingZombBucksEarnedImage;
        private float startedLerpingTimeZombBucksEarnedImage;
        public GameObject rewindPanel;
        public GameObject rewindForMoneyButton;
        public GameObject rewindForAdButton;

        private void Awake() {
            player = gameController.playerObject;
        }

        void OnEnable() {
            // Parks both buttons off-screen on each enable, at the same points MoveInGarageButton
            // and MoveInEarnDoubleButton start from, so they slide in from the sides.
            garageButton.GetComponent<RectTransform>().anchoredPosition = new Vector2 (600f, 100f);
            earnDoubleButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-600f, 100f);
            
            // newDriveCount is written by GameEnd just before the canvas is enabled. The float
            // division equals 1 only when the count is exactly 5, so the rate prompt appears on
            // the fifth drive only, and the results wait until it is closed.
            if (gameController.newDriveCount / 5f == 1f) {
                transform.Find("MyUI").gameObject.SetActive(false);
                transform.Find("RateUsPanel").gameObject.SetActive(true);
            } else {
                SetupGameOverScreen();
            }
        }

        public void RateUs()
        {
            GameController.instance.RateUs();
            CloseRateUsPanel();
        }

        public void CloseRateUsPanel()
        {
            transform.Find("MyUI").gameObject.SetActive(true);
            transform.Find("RateUsPanel").gameObject.SetActive(false);
            // Results are set up only after the prompt closes, whether the player rated or
            // dismissed it.
            SetupGameOverScreen();

        }

        public void SetupGameOverScreen() {
            // Each title is set on or off, so a title from a game over before a rewind doesn't
            // stay.
            outOfFuelGameOverUITitle.SetActive(player.fuel <= 0);
            // Wasted is shown for a health loss only when no tire or engine failure title applies.
            wastedGameOverUITitle.SetActive(player.health <= 0 && gameController.tiresBlowed == false && gameController.failedEngine == false);
            tireBlowoutGameOverUITitle.SetActive(gameController.tiresBlowed);
            engineFailureGameOverUITitle.SetActive(gameController.failedEngine);
            chapterEndUITitle.SetActive(gameController.chapterEndReached);

            // The vertical bar starts short, beside the distance row; each row coroutine lengthens
            // it as that row arrives.
            vrBar.GetComponent<RectTransform>().localPosition = new Vector2 (-100f, 140f);
            vrBar.GetComponent<RectTransform>().sizeDelta = new Vector2 (7f, 120f);
            // Sorting lets the loop below stop at the nearest spawn start distance beyond the
            // farther of the old best and this run.
            gameController.objectSpawningStartDistances.Sort();
            int minDistance = 0;
            // Despite its name, min holds the larger of the two distances.
            float min = gameController.lastHighestDistanceDriven < gameController.drivenDistanceInThisRun? gameController.drivenDistanceInThisRun : gameController.lastHighestDistanceDriven;
            for (int i = 0; i < gameController.objectSpawningStartDistances.Count; i++) {
                if (min < gameController.objectSpawningStartDistances[i]) {
                    minDistance = gameController.objectSpawningStartDistances[i];
                    break;
                }
            }
          
            previousProgressSlider.minValue = currentProgressSlider.minValue = 0;
            // Example: best 120, run 150, spawn starts [100, 200, 300] give min 150 and
            // minDistance 200, so both bars span 0 to 200. If no start exceeds 150, minDistance
            // stays 0 and the span becomes 150 × 1.1 = 165.
            previousProgressSlider.maxValue = currentProgressSlider.maxValue = (minDistance > 0) == true? minDistance : min * 1.1f;
            // A zero best means there is no earlier run to mark, so the previous-best bar is
            // hidden.
            if (gameController.lastHighestDistanceDriven == 0) {
                previousProgressSlider.gameObject.SetActive(false);
            } else {
                previousProgressSlider.value = gameController.lastHighestDistanceDriven;
            }
            
            // On a new best the current bar first climbs quickly to the old best;
            // FillProgressSlider1 then hands off to FillProgressSlider2 for the rest.
            if (gameController.lastHighestDistanceDriven < gameController.drivenDistanceInThisRun) {
                durationProgressSlider1 = 0.7f;
                currentProgressSliderValue = gameController.lastHighestDistanceDriven;
            } else {
                durationProgressSlider1 = 2.4f;
                currentProgressSliderValue = gameController.drivenDistanceInThisRun;
            }

            // Chapter mode has no rewind offer and goes straight to the animated results.
            if (GameController.instance.isChapterMode) {
                StartAnimatingScreen();
            } else {
                usedRewinds = gameController.usedRewinds;
                // The ad rewind is offered only before the first rewind of the run; the paid
                // rewind stays available.
                if (usedRewinds > 0) {
                    rewindForAdButton.SetActive(false);
                }

                // The results UI stays hidden behind the rewind panel until SkipRewind or a rewind
                // is chosen.
                transform.Find("MyUI").gameObject.SetActive(false);
                transform.Find("RewindPanel").gameObject.SetActive(true);

                transform.Find("RewindPanel/ContentPanel/ButtonPanel/RewindForMoneyButton/Text").GetComponent<Text>().text = rewindCost.ToString();
            }
            // The button is hidden for zero or negative earnings; a negative total is possible
            // because money-taker zombies subtract.
            if (gameController.earnedMoneyInThisRun <= 0) {
                    earnDoubleButton.SetActive(false);
                }
        }

        public void SkipRewind() {
            StartAnimatingScreen();
        }
        
        void StartAnimatingScreen() {
            // An interstitial ad shows when the drive count is a multiple of 10, including 0.
            if(gameController.newDriveCount % 10 == 0) {
                adMobAdsManager.ShowIntersitialAd();
            }
            StartScreenAnimation();
        }

        public void StartScreenAnimation() {
            // Coroutines are started by name. The row animations chain from distance to zombies
            // hit to money, each starting the next when its slide ends.
            StartCoroutine("MoveInGarageButton");
            StartCoroutine("MoveInEarnDoubleButton");
            StartCoroutine("MoveInDistanceImage");
            gameController.gameplayMusic.PlayResultsSfxClip();

            StartCoroutine("FillProgressSlider1");

            // Re-shows the results UI that SetupGameOverScreen hid behind the rewind panel.
            transform.Find("MyUI").gameObject.SetActive(true);
            transform.Find("RewindPanel").gameObject.SetActive(false);
        }

        private IEnumerator FillProgressSlider1() {
            gameController.gameplayMusic.PlayResultBarSfxClip();
            // Fills from 0 to currentProgressSliderValue over durationProgressSlider1 seconds of
            // scaled time; the loop exits once t reaches the duration, so the last frame may stop
            // just short of the target.
            for (float t = 0; t < durationProgressSlider1; t += Time.deltaTime) {
                currentProgressSlider.value = Mathf.Lerp(0, currentProgressSliderValue, t / durationProgressSlider1);
                yield return null;
            }
            // Only a new best continues into the second fill, from the old best up to this run's
            // distance.
            if (gameController.lastHighestDistanceDriven < gameController.drivenDistanceInThisRun) {
                durationProgressSlider2 = 1.7f;
                StartCoroutine("FillProgressSlider2");
            }
        }

        private IEnumerator FillProgressSlider2() {
            for (float t = 0; t < durationProgressSlider2; t += Time.deltaTime) {
                // Lerping from the slider's current value toward the target gives an ease-out. The
                // bar moves fast at first and slows near drivenDistanceInThisRun.
                currentProgressSlider.value = Mathf.Lerp(currentProgressSlider.value, gameController.drivenDistanceInThisRun, t / durationProgressSlider2);
                yield return null;
            }
        }

        public void ShowNetworkError() {
            messagePanel.transform.Find("MessageText").GetComponent<Text>().text = GameController.instance.adRewardNetworkErrorMessage;
            messagePanel.SetActive(true);
        }

        public void ShowMessage(string messageText) {
            messagePanel.transform.Find("MessageText").GetComponent<Text>().text = messageText;
            messagePanel.SetActive(true);
        }

        public void ShowNoMoneyMessage(string messageText) {
            noMoneyMessagePanel.transform.Find("MessageText").GetComponent<Text>().text = messageText;
            noMoneyMessagePanel.SetActive(true);
        }

        private IEnumerator MoveInDistanceImage() {
            float duration = 0.5f;
            for (float t = 0; t < duration; t += Time.deltaTime) {
                // Lerping from the current position by t/duration closes a growing share of the
                // remaining gap each frame, landing on (-650, 140).
                distanceImage.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp (distanceImage.GetComponent<RectTransform>().anchoredPosition, new Vector2(-650, 140), t / duration);
                yield return null;
            }
            isLerpingDistanceImage = true;
            startedLerpingTimeDistanceImage = Time.time;
            distanceImageText.text = "0";
            // Counts up every 0.05 s; CountMoveInDistanceImage stops changing the text after one
            // second, though the invoke keeps firing.
            InvokeRepeating("CountMoveInDistanceImage", 0.05f, 0.05f);
            if (gameController.drivenDistanceInThisRun > 0) {
                gameController.gameplayMusic.PlayResultCounterSfxClip();
            }

            // Lengthens the bar to span the distance and zombies rows.
            vrBar.GetComponent<RectTransform>().localPosition = new Vector2 (-100f, 69.99999f);
            vrBar.GetComponent<RectTransform>().sizeDelta = new Vector2 (7f, 260f);
            
            // Starting the zombies row only here keeps the rows in sequence.
            StartCoroutine("MoveInZombiesHitImage");

            gameController.gameplayMusic.PlayResultsSfxClip();
        }

        private void CountMoveInDistanceImage() {
            if (isLerpingDistanceImage) {
                float coveredTime = Time.time - startedLerpingTimeDistanceImage;
                // Dividing by 1 second makes the count run for one second; Lerp clamps fractions
                // past 1.
                float durationFraction = coveredTime / 1f;
                float distDifference = gameController.drivenDistanceInThisRun - gameController.lastHighestDistanceDriven;
                // When an earlier best was beaten, the text shows old best plus gain. Example:
                // best 120, run 150 shows "60 mi + 15 mi" halfway and "120 mi + 30 mi" at the end.
                // Otherwise it counts the plain run distance.
                if (distDifference > 0 && gameController.lastHighestDistanceDriven > 0) {
                    int previous = (int)Mathf.Lerp(0, gameController.lastHighestDistanceDriven, durationFraction);
                    int current = (int)Mathf.Lerp(0, distDifference, durationFraction);
                    distanceImageText.text = previous + " mi" + " + " + current + " mi";
                } else {
                    int current = (int)Mathf.Lerp(0, gameController.drivenDistanceInThisRun, durationFraction);
                    distanceImageText.text = current + " mi";
                }

                // Clearing the flag freezes the text at its final value.
                if (durationFraction >= 1f) {
                    isLerpingDistanceImage = false;
                }
            }
        }

        private IEnumerator MoveInZombiesHitImage() {
            float duration = 0.5f;
            for (float t = 0; t < duration; t += Time.deltaTime) {
                zombiesHitImage.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp (zombiesHitImage.GetComponent<RectTransform>().anchoredPosition, new Vector2(-650, 0), t / duration);
                yield return null;
            }
            isLerpingZombiesHitImage = true;
            startedLerpingTimeZombiesHitImage = Time.time;
            zombiesHitImageText.text = "0";
            InvokeRepeating("CountMoveInZombiesHitImage", 0.05f, 0.05f);
            if (gameController.currentZombiesHit > 0) {
                gameController.gameplayMusic.PlayResultCounterSfxClip();
            }

            // Lengthens the bar again to cover all three rows.
            vrBar.GetComponent<RectTransform>().localPosition = new Vector2 (-100f, -4.577f);
            vrBar.GetComponent<RectTransform>().sizeDelta = new Vector2 (7f, 400f);
            
            StartCoroutine("MoveInZombBucksEarnedImage");

            gameController.gameplayMusic.PlayResultsSfxClip();
        }

        private void CountMoveInZombiesHitImage() {
            if (isLerpingZombiesHitImage) {
                float coveredTime = Time.time - startedLerpingTimeZombiesHitImage;
                float durationFraction = coveredTime / 1f;
                // Same split as the distance count: shows the saved count plus the amount this
                // run's count exceeds it by. Example: previous 40, current 55 ends at "40 + 15".
                float difference = gameController.currentZombiesHit - gameController.previousZombiesHit;
                if (difference > 0 && gameController.previousZombiesHit > 0) {
                    int previous = (int)Mathf.Lerp(0, gameController.previousZombiesHit, durationFraction);
                    int current = (int)Mathf.Lerp(0, difference, durationFraction);
                    zombiesHitImageText.text = previous + " + " + current;
                } else {
                    int current = (int)Mathf.Lerp(0, gameController.currentZombiesHit, durationFraction);
                    zombiesHitImageText.text = current.ToString();
                }


                if (durationFraction >= 1f) {
                    isLerpingZombiesHitImage = false;
                }
            }
        }

        private IEnumerator MoveInZombBucksEarnedImage() {
            float duration = 0.5f;
            for (float t = 0; t < duration; t += Time.deltaTime) {
                zombBucksEarnedImage.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp (zombBucksEarnedImage.GetComponent<RectTransform>().anchoredPosition, new Vector2(-650, -140), t / duration);
                yield return null;
            }
            isLerpingZombBucksEarnedImage = true;
            startedLerpingTimeZombBucksEarnedImage = Time.time;
            zombBucksEarnedImageText.text = "0";
            InvokeRepeating("CountMoveInZombBucksEarnedImage", 0.05f, 0.05f);

            if (gameController.earnedMoneyInThisRun > 0) {
                gameController.gameplayMusic.PlayResultCounterSfxClip();
            }
        }

        private void CountMoveInZombBucksEarnedImage() {
            if (isLerpingZombBucksEarnedImage) {
                float coveredTime = Time.time - startedLerpingTimeZombBucksEarnedImage;
                float durationFraction = coveredTime / 1f;
                // Counts from 0 to the run's earnings in one second; after DoubleZombBucks the
                // target is the doubled amount.
                int current = (int)Mathf.Lerp(0, gameController.earnedMoneyInThisRun, durationFraction);
                zombBucksEarnedImageText.text = current.ToString();

                if (durationFraction >= 1f) {
                    isLerpingZombBucksEarnedImage = false;
                    // The stamp appears only after the money count, the last in the chain,
                    // finishes, and only on a new best distance.
                    if (gameController.drivenDistanceInThisRun > gameController.lastHighestDistanceDriven) {
                        Invoke("DisplayHighScoreStamp", 0f);
                    }
                }
            }
        }

        private void DisplayHighScoreStamp() {
            highScorePanel.SetActive(true);
            gameController.gameplayMusic.PlayHighScoreStampClip();
        }
        
        public void DoubleZombBucks()  {
            // GameEnd already banked the run's money once; adding it again here and then doubling
            // the run figure leaves the bank holding twice the earnings. Example: 40 earned is
            // banked as 40 in GameEnd plus 40 here, and the display recounts to 80.
            GameController.instance.zombBucks += gameController.earnedMoneyInThisRun;
            GameController.instance.SaveGame();
            gameController.earnedMoneyInThisRun *= 2;
            isLerpingZombBucksEarnedImage = true;
            startedLerpingTimeZombBucksEarnedImage = Time.time;
            // Restarting the money count from zero shows the doubled total; when it finishes it
            // reaches the stamp check again.
            InvokeRepeating("CountMoveInZombBucksEarnedImage", 0.05f, 0.05f);
            gameController.gameplayMusic.PlayResultCounterSfxClip();
        }

        public void Rewind() {
            
        }

        public void RewindForMoney() {
            // The price is checked against and taken from the shared wallet; DoRewind then doubles
            // it for the next rewind.
            if (GameController.instance.zombBucks >= rewindCost ) {
                GameController.instance.zombBucks -= rewindCost;
                DoRewind();
            } else {
                ShowNoMoneyMessage(GameController.instance.notEnoughZombBucksMessage);
                
            }
        }

        public void RewindForAd() {
            DoRewind();
        }

        public void DoRewind() {
            rewindPanel.SetActive(false);
            // This counter is read into usedRewinds at the next game over, which hides the ad
            // rewind.
            gameController.usedRewinds++;
            rewindCost *= 2;
            // Clearing these flags returns ZDGGameController.Update to its driving branch.
            gameController.isGameOver = false;
            gameController.tiresBlowed = false;
            gameController.failedEngine = false;
            gameController.gameplayMusic.PlayGamePlayMusic();
            // Hiding the game-over canvas disables this screen, so the next game over runs
            // OnEnable again with fresh totals.
            gameController.gameOverCanvas.gameObject.SetActive(false);
            gameController.gameCanvas.gameObject.SetActive(true);
            // GameEnd added this run's distance to the lifetime total; taking it back keeps the
            // continued run from being counted twice.
            GameController.instance.totalDistanceDriven -= gameController.drivenDistanceInThisRun;
            Destroy(gameController.playerObject.deathInstance);
            // The car returns at full stats, using the maxima recorded in Start.
            gameController.playerObject.fuel = gameController.playerObject.fuelMax;
            gameController.playerObject.health = gameController.playerObject.healthMax;
            gameController.playerObject.engine = gameController.playerObject.engineMax;
            gameController.playerObject.tires = gameController.playerObject.tiresMax;
            
            gameController.playerObject.CarFailures();
            // Centres the car on the road at x = 0 without moving it back along z, so the run
            // continues from where it ended.
            gameController.playerObject.transform.position = new Vector3(0f, 0f, gameController.playerObject.transform.position.z);
            gameController.playerObject.transform.rotation = Quaternion.identity;
            gameController.playerObject.gameObject.SetActive(true);
            gameController.damageSliderFill.fillAmount = 1f;
            gameController.fuelSliderFill.fillAmount = 1f;
            gameController.playerObject.cameraAimation.Stop();
            gameController.environmentController.ResumeGroundRepeat();
            gameController.GetComponent<RandomObstacleGenerator>().StartObstacleGenerator();
            // Restores the camera offset saved in Start or on entering adrenaline mode, and
            // removes the grayscale effect.
            gameController.mainCameraTransform.localPosition = gameController.oldCameraPosition;
            gameController.mainCameraTransform.GetComponent<Grayscale>().enabled = false;
            // The last touched object, if any, is removed before driving resumes.
            if (gameController.lastTouchedObject != null) {
                gameController.lastTouchedObject.Remove();
            }
            gameController.playerObject.activeCamera.SetActive (true);
            gameController.playerObject.fuelCamera.SetActive(false);
            gameController.playerObject.tireCamera.SetActive(false);
            gameController.playerObject.engineCamera.SetActive(false);
            gameController.playerObject.armorCamera.SetActive(false);
           
            // These are the same turning values ToggleAdrenalineMode(false) sets for normal
            // driving.
            gameController.playerObject.turnRange = 40;
            gameController.playerObject.turnSpeed = 3;
            gameController.gameplayMusic.playerAudioSource.volume = 0.2f;
            gameController.gameplayMusic.PlayCarMotorSound();
        }

        private IEnumerator MoveInGarageButton() {
            // Waits 0.2 s, then slides for 0.7 s from the off-screen start set in OnEnable to
            // (-30, 100).
            yield return new WaitForSeconds(0.2f);
            float duration = 0.7f;
            for (float t = 0; t < duration; t += Time.deltaTime) {
                garageButton.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp (new Vector2(600, 100), new Vector2(-30, 100), t / duration);
                yield return null;
            }
        }

        private IEnumerator MoveInEarnDoubleButton() {
            // Mirrors MoveInGarageButton from the left side, ending at (30, 100).
            yield return new WaitForSeconds(0.2f);
            float duration = 0.7f;
            for (float t = 0; t < duration; t += Time.deltaTime) {
                earnDoubleButton.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp (new Vector2(-600, 100), new Vector2(30, 100), t / duration);
                yield return null;
            }
        }
    }
}
