/*
 * At start, plays the opening camera animation, plays a zoom-in clip after one second, and lerps
 * the local position to (0, 5, -5.5) and the tilt to 33 degrees over one second. The lerp is
 * stepped by a repeating invoke every 0.05 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZombDrive
{
	public class CameraController : MonoBehaviour {

		public ZDGGameController zdgGameController;

		public AudioClip startZoomInClip;

		bool isLerping;
		float startedLerpingTime;

		public Animation cameraAnim;

		Vector3 cameraStartTransformPosition;
		Quaternion cameraStartRotationPosition;

		void Start () {
			cameraAnim.Play ("GAME-START-CAM-MOVEMENT");

			StartCoroutine ("PlayZoomInClip");

			cameraStartTransformPosition = transform.localPosition;
			cameraStartRotationPosition = transform.localRotation;
			isLerping = true;
			startedLerpingTime = Time.time;
			InvokeRepeating ("LerpMovement", 0f, 0.05f);
		}

		IEnumerator PlayZoomInClip(){
			yield return new WaitForSeconds (1f);
			zdgGameController.gameplayMusic.gameplayAudioSFX.PlayOneShot (startZoomInClip);

		}

		void LerpMovement(){
			if (isLerping) {
				Debug.Log ("LERP MOVEMENT running");

				float timeSinceStarted = Time.time - startedLerpingTime;
				// Dividing by 1 makes the move last one second, and Lerp clamps overshoot to the
				// target. The step that reaches 1 clears isLerping, and the next step cancels
				// every invoke on this component.
				float percentageComplete = timeSinceStarted / 1f;
				Vector3 currentValue = Vector3.Lerp(cameraStartTransformPosition, new Vector3(0, 5f, -5.5f), percentageComplete);
				Quaternion currentValueRot = Quaternion.Lerp(cameraStartRotationPosition, Quaternion.Euler(33f, 0f, 0f), percentageComplete);

				transform.localPosition = currentValue;
				transform.localRotation = currentValueRot;

				//percentage complete
				if (percentageComplete >= 1f) {
					isLerping = false;
				}
			} else {
				Debug.Log ("Cancelling LERP MOVEMENT");
				CancelInvoke ();
			}

		}
			
	}
}
