/*
 * Pauses the run for a one-time camera showcase. When any collider enters, it saves the camera
 * orbit pose and centers it, stops forward movement, plays the SHOW-SPECIAL-OBJECT clip for its
 * full length, restores the pose, resumes slowly and deactivates itself. At Start it disables
 * itself if the adrenaline tutorial has already been shown.
 */
using System.Collections;
using UnityEngine;

namespace ZombDrive
{
    public class SpecialObject : MonoBehaviour
    {
        public ZDGGameController zdgGameController;
        public Transform cameraOrbitTransform;
        public Animation cameraAnim;

        Vector3 oldCameraOrbitTransformPosition;
        Quaternion oldCameraOrbitTransformRotation;

		// Use this for initialization
        void Start()
        {
			if (GameController.instance.adrenalineTutorialShown) {
                gameObject.SetActive(false);
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // The pose is saved before the reset below, so the coroutine can restore it exactly.
            oldCameraOrbitTransformPosition = cameraOrbitTransform.localPosition;
            oldCameraOrbitTransformRotation = cameraOrbitTransform.localRotation;
			cameraOrbitTransform.localPosition = new Vector3(0, 0, oldCameraOrbitTransformPosition.z);
			// The world rotation is zeroed here, while the saved value and the restore both use
			// the local rotation.
			cameraOrbitTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

            StartCoroutine("WaitForGameContinue");
        }

        IEnumerator WaitForGameContinue()
        {
            zdgGameController.moveForward = false;

            cameraAnim.Play("SHOW-SPECIAL-OBJECT");
            // The wait lasts exactly the clip's length, measured in scaled time, so a changed
            // timeScale stretches it.
            yield return new WaitForSeconds(cameraAnim.GetClip("SHOW-SPECIAL-OBJECT").length);
            cameraOrbitTransform.localPosition = oldCameraOrbitTransformPosition;
            cameraOrbitTransform.localRotation = oldCameraOrbitTransformRotation;
			zdgGameController.MoveForwardSlowly();
            gameObject.SetActive(false);
        }

    }
}
