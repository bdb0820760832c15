/*
 * Turns left and right input into a steering value. Turn picks a target of plus or minus the
 * player's turnRange and starts the easing if input is allowed, and Update eases turnDirection
 * toward that target; arrow keys call the same Turn and QuitTurn methods as the on-screen buttons.
 */
using UnityEngine;

namespace ZombDrive
{
    public class SteerController : MonoBehaviour
    {
        public ZDGGameController zdgGameController;

        [System.NonSerialized]
        public bool isLerping;

        private float maxTurnRange;

        public bool turningLeftActive; //left
        public bool turningRightActive; //right

        public void Turn(int direction)
        {
			// A direction of 1 means left, with a negative target; any other value means right.
			if (direction == 1) {
				// The direction flags are set even when the checks below reject the turn, so a
				// later key or button release still calls QuitTurn.
				turningLeftActive = true;
				maxTurnRange = zdgGameController.playerObject.turnRange * -1;
			} else {
				turningRightActive = true;
				maxTurnRange = zdgGameController.playerObject.turnRange;
			}

            if (zdgGameController.acceptInput) {
                if (zdgGameController.moveForward || zdgGameController.tutorialIsBeingShown) {
                    if (zdgGameController.allowTurn) {
                        isLerping = true;
                        zdgGameController.isSteering = true;
                    }
                }
            }
        }

        /// <summary>
        /// turnDirection keeps its current value; only the easing stops.
        /// </summary>
        public void QuitTurn()
        {
            isLerping = false;
            zdgGameController.isSteering = false;
            turningLeftActive = turningRightActive = false;
        }

        private void Update()
        {
			//arrow keys
			if (Input.GetKeyDown(KeyCode.LeftArrow)) {
				// QuitTurn first clears the other direction's flag, so the most recently pressed
				// key wins.
				QuitTurn();
				Turn(1);
			}

			if (Input.GetKeyDown(KeyCode.RightArrow)) {
				QuitTurn();
				Turn(2);
			}

			// A key release ends the turn only if that key's direction is the current one, so
			// letting go of left while right is held changes nothing.
			if (Input.GetKeyUp(KeyCode.LeftArrow) && turningLeftActive) {
				QuitTurn();
			}

			if (Input.GetKeyUp(KeyCode.RightArrow) && turningRightActive) {
				QuitTurn();
			}

			if (isLerping) {
                // This is an exponential approach: with turnDirection 0, a target of -2, turnSpeed
                // 5 and deltaTime 0.02, t is 0.1 and the new value is -0.2.
                zdgGameController.turnDirection = Mathf.Lerp(zdgGameController.turnDirection, maxTurnRange, Time.deltaTime * zdgGameController.playerObject.turnSpeed);
            }

        }
    }

}
