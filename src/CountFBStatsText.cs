/*
 * Animates a Text as a counter climbing from startValue to the GameController statistic chosen by
 * playerField over 2 seconds, updating every 0.05 seconds. OnEnable starts from the stored
 * startValue (0 on first enable); Refresh restarts from whatever number is displayed, so the count
 * continues toward a new target rather than starting again from zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
    public class CountFBStatsText : MonoBehaviour
    {
        public string playerField;

        private Text textComponent;
        private bool isLerping;
        private float startedLerpingTime;
        private int startValue;

        void OnEnable()
        {
            textComponent = GetComponent<Text>();

            textComponent.text = System.Convert.ToString(startValue);
            isLerping = true;
            startedLerpingTime = Time.time;
            InvokeRepeating("CountUp", 0.05f, 0.05f);
        }

        void OnDisable()
        {
            CancelInvoke();
        }

        public void Refresh()
        {
            // The text must be a whole number, optionally ending in " mi", or Convert.ToInt32
            // throws FormatException; textComponent is assigned in OnEnable, so Refresh needs the
            // component to have been enabled first.
            startValue = System.Convert.ToInt32(textComponent.text.Replace(" mi", string.Empty));

            isLerping = true;
            startedLerpingTime = Time.time;
            InvokeRepeating("CountUp", 0.05f, 0.05f);
        }

        private void CountUp()
        {
            if (isLerping)
            {
                float timeSinceStarted = Time.time - startedLerpingTime;
                // Counting from 0 to 500, one second in gives 0.5 and shows 250; Mathf.Lerp clamps
                // values above 1, so later ticks keep showing the target.
                float percentageComplete = timeSinceStarted / 2f;

                // A playerField matching none of these names leaves the text unchanged while the
                // timer still runs.
                if (playerField == "TotalDistanceDriven")
                {
                    int val = (int)Mathf.Lerp(startValue, GameController.instance.totalDistanceDriven, percentageComplete);
                    textComponent.text = System.Convert.ToString(val) + " mi";
                }

                if (playerField == "AchievementsGot")
                {
                    int val = (int)Mathf.Lerp(startValue, GameController.instance.GetCollectedAchievementCount(), percentageComplete);
                    textComponent.text = System.Convert.ToString(val);
                }

                if (playerField == "ZombiesHit")
                {
                    int val = (int)Mathf.Lerp(startValue, GameController.instance.zombiesHit, percentageComplete);
                    textComponent.text = System.Convert.ToString(val);
                }

                if (playerField == "CarsUnlocked")
                {
                    int val = (int)Mathf.Lerp(startValue, GameController.instance.carsUnlockedCount, percentageComplete);
                    textComponent.text = System.Convert.ToString(val);
                }

                if (playerField == "ZombBucks")
                {
                    int val = (int)Mathf.Lerp(startValue, GameController.instance.zombBucks, percentageComplete);
                    textComponent.text = System.Convert.ToString(val);
                }

                if (playerField == "GiftsReceived")
                {
                    int val = (int)Mathf.Lerp(startValue, GameController.instance.giftsReceived, percentageComplete);
                    textComponent.text = System.Convert.ToString(val);
                }

                // The repeating invoke keeps firing after this, but each tick then does nothing
                // until Refresh or a re-enable sets isLerping again.
                if (percentageComplete >= 1)
                {
                    isLerping = false;
                }

            }
        }
    }
}
