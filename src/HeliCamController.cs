/*
 * Rocks this object's local rotation back and forth between two Euler angles, fromPosition and
 * toPosition, in a coroutine that starts when the object is enabled and stops when it is disabled.
 */
using UnityEngine;
using System.Collections;

namespace ZombDrive
{
    public class HeliCamController : MonoBehaviour
    {
        
        public GameObject player;
        public ZDGGameController zdgGameController;
        public Vector3 fromPosition;
        public Vector3 toPosition;
        public float movementSpeed;

        void OnEnable()
        {
            StartCoroutine(Shake());
        }

        IEnumerator Shake()
        {
            // The loop ends the first time isPaused is true, and only a later OnEnable starts it
            // again.
            while (!zdgGameController.isPaused)
            {
                // The sine is mapped into 0..1, so each sweep there and back takes
                // 2π/movementSpeed seconds, about 3.1 s at speed 2.
                float t = (Mathf.Sin(Time.time * movementSpeed) + 1)/2;
                transform.localRotation = Quaternion.Lerp(Quaternion.Euler(fromPosition), Quaternion.Euler(toPosition), t);

                yield return null;
            }
        }

        void OnDisable()
        {
            // Stopping the coroutine here keeps a later re-enable from running two Shake loops at
            // once.
            StopAllCoroutines();
        }
    }
}
