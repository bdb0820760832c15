/*
 * Shakes and zooms the camera by changing its local rotation and position. A shake coroutine adds
 * random rotation that fades linearly with the time left, then restores the default angles.
 * isRunning allows one shake at a time, though ForceShakeCamera stops the current shake and starts
 * a new one. A zoom moves to a target in 0.1 seconds and back to the rest position in 0.7 seconds,
 * using two repeating invokes that hand over from one to the other. A pause reported by the game
 * controller ends a shake outright, while zoom steps are skipped until the pause clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ZombDrive
{
	public class CameraShake : MonoBehaviour {

		public ZDGGameController zdgGameController;

		public bool debugMode = false;

		//assign shake amounts in inspector
		public float shakeAmount;
		public float shakeDuration;

		float shakePercentage;
		float startAmount;
		float startDuration;

		bool isRunning = false;
		public bool smooth;
		public float smoothAmount = 5f;

		/// <summary>
		/// Euler angles captured by ReadRotationDefaults; shakes offset from these and restore
		/// them.
		/// </summary>
		float defaultXRotation = 0;
		float defaultYRotation = 0;
		float defaultZRotation = 0;

		bool isLerping;
		float startedLerpingTime;

		Vector3 cameraStartTransformPosition;
		/// <summary>
		/// Where the zoom-in actually stopped; the zoom-out lerps from here back to
		/// cameraStartTransformPosition.
		/// </summary>
		Vector3 cameraStartTransformPositionAfterZoom;
		float toYVal;
		float toZVal;

		public void OnEnable() {
			// Deactivating the object mid-shake stops the coroutine before it clears isRunning, so
			// resetting the flag here lets new shakes start.
			isRunning = false;
		}

		public void OnDisable() {
			// Disabling keeps only the default pitch and zeroes yaw and roll, so a shake that was
			// cut short does not leave the camera tilted.
			transform.localRotation = Quaternion.Euler(defaultXRotation, 0f, 0f);
		}

		// Use this for initialization
		void Start () {
			ReadRotationDefaults ();
			// This rest position, recorded once, is where every zoom returns.
			cameraStartTransformPosition = transform.localPosition;

			//for testing in inspector
			if (debugMode) {
				ShakeCamera ();
			}
		}

		public void ReadRotationDefaults(){
			defaultXRotation = transform.localRotation.eulerAngles.x;
			defaultYRotation = transform.localRotation.eulerAngles.y;
			defaultZRotation = transform.localRotation.eulerAngles.z;
		}

		//for use in inspector or in runtime - works
		void ShakeCamera() {
			// This overload uses the inspector values of shakeAmount and shakeDuration.
			startAmount = shakeAmount;
			startDuration = shakeDuration;

			if(!isRunning){
				StartCoroutine(Shake());
			}
		}

		public void ShakeCamera(float amount, float duration) {
			// While a shake is running, the call is ignored. On an inactive object the values are
			// stored but no coroutine starts.
			if (!isRunning) {
				shakeDuration = duration;
				startDuration = shakeDuration;
				shakeAmount = amount;
				startAmount = shakeAmount;
				if(gameObject.activeInHierarchy){
					StartCoroutine(Shake());
				}
			}
		}

		public void ForceShakeCamera(float amount, float duration) {
			shakeAmount = amount;
			startAmount = shakeAmount;
			shakeDuration = duration;
			startDuration = shakeDuration;
			// The stopped coroutine does not restore the rotation, so the new shake starts from
			// wherever the camera was.
			if (isRunning) {
				StopAllCoroutines ();
			}
			if (gameObject.activeInHierarchy) {
				StartCoroutine(Shake());
			}
		}

		IEnumerator Shake () {
			isRunning = true;
			// Example: with amount 2 and duration 0.5, the jitter is at most 1 degree after 0.25
			// seconds, and the loop ends once less than 0.01 seconds are left.
			while (shakeDuration > 0.01f && !zdgGameController.isPaused) {
				Vector3 rotationAmount = Vector3.zero;
				rotationAmount = UnityEngine.Random.insideUnitSphere * shakeAmount;
				// Pitch is added to the default, yaw is used as a raw offset around zero, and roll
				// is discarded.
				rotationAmount.x += defaultXRotation;
				rotationAmount.z = 0;

				shakePercentage = shakeDuration/startDuration; //used to abate the shake over time

				shakeAmount = startAmount*shakePercentage; //ease out the shake at the end
				shakeDuration -= Time.deltaTime;
				// Smooth mode eases toward each random target at deltaTime * smoothAmount instead
				// of snapping, which softens the jitter.
				if (smooth) {
					transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.Euler (rotationAmount), Time.deltaTime * smoothAmount);
				} else {
					transform.localRotation = Quaternion.Euler (rotationAmount);
				}
				yield return null;
			}

			// This restores only the pitch; yaw and roll go to zero rather than their recorded
			// defaults.
			transform.localRotation = Quaternion.Euler (defaultXRotation, 0, 0); //set the camera rotation to it's original value.
			isRunning = false;
		}

		public void ShakeCameraHorizontal(float amount, float duration) {
			if (!isRunning) {
				shakeAmount = amount;
				startAmount = shakeAmount;
				shakeDuration = duration;
				startDuration = shakeDuration;
				if (gameObject.activeInHierarchy) {
					StartCoroutine (ShakeHorizontal ());
				}
			}
		}

		IEnumerator ShakeHorizontal () {
			isRunning = true;
			while (shakeDuration > 0.01f && !zdgGameController.isPaused) {
				Vector3 rotationAmount = Vector3.zero;
				rotationAmount = UnityEngine.Random.insideUnitSphere * shakeAmount;
				// Here pitch is held at the default instead of offset, so only yaw varies and the
				// motion is side to side.
				rotationAmount.x = defaultXRotation;
				rotationAmount.z = 0;

				shakePercentage = shakeDuration/startDuration; //used to abate the shake over time

				shakeAmount = startAmount*shakePercentage; //ease out the shake at the end
				shakeDuration -= Time.deltaTime;
				transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.Euler (rotationAmount), Time.deltaTime * smoothAmount);
				yield return null;
			}

			// Unlike Shake, this restores all three recorded default angles.
			transform.localRotation = Quaternion.Euler (defaultXRotation, defaultYRotation, defaultZRotation); //set the camera rotation to it's original value.
			isRunning = false;
		}

		public void Zoom(float toYValArg, float toZValArg, float zoomInSpeed, float zoomOutSpeed) {
			toYVal = toYValArg;
			toZVal = toZValArg;
			isLerping = true;
			startedLerpingTime = Time.time;
			// Stepping runs every 0.05 seconds through ZoomMovement, which then hands over to
			// ZoomOutMovement.
			InvokeRepeating("ZoomMovement", 0f, 0.05f);

		}

		void ZoomMovement() {
			if (!zdgGameController.isPaused) {
				if (isLerping) {
					float timeSinceStarted = Time.time - startedLerpingTime;
					// The zoom-in always runs from the rest position and lasts 0.1 seconds, about
					// two or three steps. x follows the current x, so only y and z move.
					float percentageComplete = timeSinceStarted / 0.1f;
					Vector3 currentValue = Vector3.Lerp (cameraStartTransformPosition, new Vector3 (transform.localPosition.x, toYVal, toZVal), percentageComplete);

					transform.localPosition = currentValue;
					//percentage complete
					if (percentageComplete >= 1f) {
						isLerping = false;
					}
				} else {
					// Once the zoom-in is done, the target becomes the rest y and z, the reached
					// position becomes the zoom-out origin, and stepping switches to
					// ZoomOutMovement.
					toYVal = cameraStartTransformPosition.y;
					toZVal = cameraStartTransformPosition.z;
					isLerping = true;
					startedLerpingTime = Time.time;
					cameraStartTransformPositionAfterZoom = transform.localPosition;

					CancelInvoke ("ZoomMovement");
					InvokeRepeating ("ZoomOutMovement", 0f, 0.05f);
				}
			}
		}

		void ZoomOutMovement() {
			if (!zdgGameController.isPaused) {
				if (isLerping) {
					float timeSinceStarted = Time.time - startedLerpingTime;
					// The zoom-out lasts 0.7 seconds; for example, 0.35 seconds in, the camera is
					// halfway between the reached position and the rest position.
					float percentageComplete = timeSinceStarted / 0.7f;
					Vector3 currentValue = Vector3.Lerp (cameraStartTransformPositionAfterZoom, new Vector3 (transform.localPosition.x, toYVal, toZVal), percentageComplete);

					transform.localPosition = currentValue;
					//percentage complete
					if (percentageComplete >= 1f) {
						isLerping = false;
					}
				} else {
					CancelInvoke ("ZoomOutMovement");

				}
			}
		}
	
	}

}
