/*
 * Slides a UI element in from an offscreen start when it is enabled, and back out when Hide is
 * called. Each slide is a linear lerp stepped every 0.05 s through InvokeRepeating, and finishing
 * the slide-out deactivates the parent object.
 */
using UnityEngine;

namespace ZombDrive
{
    public class MoveInObject : MonoBehaviour
    {
        /// <summary>
        /// This is used as the slide duration in seconds, not as a rate: elapsed time divided by
        /// speed gives the lerp fraction.
        /// </summary>
        public float speed;

        RectTransform rectTrans;
        bool isLerping;
        float startedLerpingTime;


        bool isLerping2;
        float startedLerpingTime2;

        Vector3 startPosition;
        Vector3 endPosition;

        void Awake()
        {
            // Forcing a canvas update makes rect.height current before it sets the start offset.
            Canvas.ForceUpdateCanvases();
            rectTrans = GetComponent<RectTransform>();
            endPosition = rectTrans.anchoredPosition;
            // The start position is x 0 and y equal to the element's own height, and the position
            // laid out in the editor becomes the end position.
            rectTrans.anchoredPosition = new Vector3(0, rectTrans.rect.height, 0);
            startPosition = rectTrans.anchoredPosition;
        }

        void OnEnable()
        {
            isLerping = true;
            startedLerpingTime = Time.time;
            InvokeRepeating("LerpMovement", 0.05f, 0.05f);
        }

        void LerpMovement()
        {
            if (isLerping) {
                float timeSinceStarted = Time.time - startedLerpingTime;
                // With speed 0.5, a tick 0.25 s in gives 0.5, which is halfway; Vector3.Lerp
                // clamps the overshoot on the last tick.
                float percentageComplete = timeSinceStarted / speed;

                rectTrans.anchoredPosition = Vector3.Lerp(startPosition, endPosition, percentageComplete);
                if (percentageComplete >= 1.0f) {
                    isLerping = false;
                }
            } else {
                // This branch runs one tick after the fraction reaches 1 and stops the repeat.
                CancelInvoke();
            }
        }

        public void Hide()
        {
            isLerping2 = true;
            startedLerpingTime2 = Time.time;
            // Cancelling here stops any slide-in that is still running, so the two repeats never
            // write the position at the same time.
            CancelInvoke();
            InvokeRepeating("LerpBackMovement", 0.05f, 0.05f);
        }

        void LerpBackMovement()
        {
            if (isLerping2) {
                float timeSinceStarted = Time.time - startedLerpingTime2;
                float percentageComplete = timeSinceStarted / speed;

                rectTrans.anchoredPosition = Vector3.Lerp(endPosition, startPosition, percentageComplete);
                if (percentageComplete >= 1.0f) {
                    isLerping2 = false;
                }
            } else {
                CancelInvoke();
                // It deactivates the parent rather than this object, so the whole enclosing panel
                // disappears.
                transform.parent.gameObject.SetActive(false);
            }

        }

    }
}
