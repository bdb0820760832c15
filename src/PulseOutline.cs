/*
 * Animates only the alpha of a UI Outline's effect color and keeps its current RGB. With
 * alwaysPulse the alpha oscillates every frame; otherwise the outline starts hidden, and Pulse
 * runs one fade to toColor's alpha and back on 0.05 s InvokeRepeating ticks, then hides the
 * outline again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
    public class PulseOutline : MonoBehaviour
    {
        /// <summary>
        /// This has two roles: it is the angular frequency of the sine in Update, and the duration
        /// in seconds of each half of a Pulse.
        /// </summary>
        public float pulseSpeed;
        /// <summary>
        /// Only the alpha of fromColor and toColor is read; the RGB comes from the outline's
        /// current effect color.
        /// </summary>
        public Color fromColor;
        public Color toColor;
        public bool alwaysPulse = true;
        Outline element;

        bool isLerping;
        float startedLerpingTime;


        bool isLerping2;
        float startedLerpingTime2;

        // Use this for initialization
        void Awake()
        {
            element = GetComponent<Outline>();
            // The outline is hidden up front, so in one-shot mode it only shows during a Pulse.
            if (!alwaysPulse) {
                element.enabled = false;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (alwaysPulse) {
                // The sine is mapped to 0..1 with a period of 2π/pulseSpeed, so pulseSpeed 3 gives
                // about 2.1 s per cycle.
                float t = (Mathf.Sin(Time.time * pulseSpeed) + 1) / 2;
                element.effectColor = Color.Lerp(new Color(element.effectColor.r, element.effectColor.g, element.effectColor.b, fromColor.a), new Color(element.effectColor.r, element.effectColor.g, element.effectColor.b, toColor.a), t);
            }
        }


        public void Pulse()
        {
            element.enabled = true;
            isLerping = true;
            startedLerpingTime = Time.time;
            // Calling this again resets the fade-in clock, and the first tick comes 0.05 s later.
            InvokeRepeating("LerpMovement", 0.05f, 0.05f);
        }

        void LerpMovement()
        {
            if (isLerping) {
                float timeSinceStarted = Time.time - startedLerpingTime;
                // With pulseSpeed 0.5 the fraction reaches 1 after 0.5 s, and Color.Lerp clamps
                // anything past that.
                float percentageComplete = timeSinceStarted / pulseSpeed;

               
                element.effectColor = Color.Lerp(new Color(element.effectColor.r, element.effectColor.g, element.effectColor.b, fromColor.a), new Color(element.effectColor.r, element.effectColor.g, element.effectColor.b, toColor.a), percentageComplete);
                if (percentageComplete >= 1.0f) {
                    isLerping = false;
                }
            } else {
                isLerping2 = true;
                startedLerpingTime2 = Time.time;
                // The fade-out starts on the tick after the fade-in ends. Only LerpMovement is
                // cancelled by name, so the new repeat keeps running.
                InvokeRepeating("LerpMovementBack", 0.05f, 0.05f);
                CancelInvoke("LerpMovement");
            }
        }

        void LerpMovementBack()
        {
            if (isLerping2) {
                float timeSinceStarted = Time.time - startedLerpingTime2;
                float percentageComplete = timeSinceStarted / pulseSpeed;


                element.effectColor = Color.Lerp(new Color(element.effectColor.r, element.effectColor.g, element.effectColor.b, toColor.a), new Color(element.effectColor.r, element.effectColor.g, element.effectColor.b, fromColor.a), percentageComplete);
                if (percentageComplete >= 1.0f) {
                    isLerping2 = false;
                }
            } else {
                isLerping2 = true;
                startedLerpingTime = Time.time;
                // With the fade done, the outline stays hidden until the next Pulse.
                element.enabled = false;
                CancelInvoke("LerpMovementBack");
            }
        }
    }
}
