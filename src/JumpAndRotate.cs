/*
 * Spins the object about its local forward axis and bobs it between its starting height and
 * jumpAmplitude above that height, with both motions driven by speed.
 */
using UnityEngine;

namespace ZombDrive
{
    public class JumpAndRotate : MonoBehaviour
    {
        public float speed;
        public float jumpAmplitude;
        float minY;
        float maxY;

        // Use this for initialization
        void Start()
        {
            // The height bounds are captured once, so a later change to the object's base height
            // is not picked up.
            minY = transform.localPosition.y;
            maxY = transform.localPosition.y + jumpAmplitude;
        }

        // Update is called once per frame
        void Update()
        {
            transform.Rotate(Vector3.forward, speed * Time.deltaTime);
            // The bob frequency is speed/10 rad/s, so speed 90 gives a 90°/s spin and a bob period
            // of about 0.7 s.
            float t = (Mathf.Sin(Time.time * (speed / 10)) + 1) / 2;
            transform.localPosition = Vector3.Lerp(new Vector3(transform.localPosition.x, minY, transform.localPosition.z), new Vector3(transform.localPosition.x, maxY, transform.localPosition.z), t);
        }
    }
}
