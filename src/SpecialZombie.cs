/*
 * When the player enters, this halts forward movement and spawns the special zombie 20 units ahead
 * on the center line. Over three seconds it then lerps the main camera's local pose to height 3
 * and depth 15 with a 50 degree pitch, using 0.05 s InvokeRepeating ticks. Nothing in this class
 * restores the camera or resumes movement.
 */
using UnityEngine;

namespace ZombDrive
{
    public class SpecialZombie : MonoBehaviour
    {
        public ZDGGameController zdgGameController;
        public GameObject specialZombie;
        Vector3 initialPosition;

		bool isLerping;
		float startedLerpingTime;
		Vector3 cameraStartTransformPosition;
		Quaternion cameraStartRotationPosition;

		// Use this for initialization
		void Start()
        {

        }

		private void OnTriggerEnter(Collider other) // when others (player)collider does something
		{
			if (other.gameObject.CompareTag("Player")) {
				zdgGameController.moveForward = false;

				isLerping = true;
				startedLerpingTime = Time.time;
				cameraStartTransformPosition = zdgGameController.mainCameraTransform.localPosition;
				cameraStartRotationPosition = zdgGameController.mainCameraTransform.localRotation;
				// The zombie is parented to this trigger and then placed in world space, so the
				// parent's position does not offset it.
				GameObject specialZombieGeneratedObject = Instantiate(specialZombie, transform);
				specialZombieGeneratedObject.transform.position = new Vector3(0, 0, zdgGameController.playerObject.transform.position.z + 20);
				InvokeRepeating("LerpMovement", 0.05f, 0.05f);
			}

		}


		void LerpMovement()
		{

			if (isLerping) {
				float timeSinceStarted = Time.time - startedLerpingTime;
				// The duration is a fixed three seconds: at 1.5 s the fraction is 0.5 and the
				// camera is halfway.
				float percentageComplete = timeSinceStarted / 3f;

				// The camera's current x is kept on each tick, and Lerp clamps any fraction beyond
				// 1.
				Vector3 newPosition = Vector3.Lerp(cameraStartTransformPosition, new Vector3(zdgGameController.mainCameraTransform.localPosition.x, 3, 15), percentageComplete);
				Quaternion newRotation = Quaternion.Lerp(cameraStartRotationPosition, Quaternion.Euler(50, 0, 0), percentageComplete);

				zdgGameController.mainCameraTransform.localPosition = newPosition;
				zdgGameController.mainCameraTransform.localRotation = newRotation;

				if (percentageComplete >= 1.0f) {
					isLerping = false;
				}
			} else {
				CancelInvoke();
			}
		}
	}
}
