using UnityEngine;

namespace ZombDrive
{
    /// <summary>
    /// Grows and shrinks its own transform while enabled, between scale 1 and 1 + pulseAmplitude.
    /// Whoever disables it puts the scale back.
    /// </summary>
    public class PulseScale : MonoBehaviour
    {
        public float pulseSpeed = 4f;
        public float pulseAmplitude = 0.1f;

        void Update()
        {
            float t = (Mathf.Sin(Time.time * pulseSpeed) + 1) / 2;
            transform.localScale = new Vector3(1f, 1f, 1f) * (1f + pulseAmplitude * t);
        }
    }
}
