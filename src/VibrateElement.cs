using UnityEngine;

namespace ZombDrive
{
    /// <summary>
    /// Shakes its own transform around z while enabled, to draw the eye to a button. Whoever disables
    /// it puts the rotation back.
    /// </summary>
    public class VibrateElement : MonoBehaviour
    {
        public float angle = 10f;
        public float speed = 30f;

        void Update()
        {
            transform.eulerAngles = new Vector3(0f, 0f, Mathf.Sin(Time.time * speed) * angle);
        }
    }
}
