/*
 * An on-screen right steering button that works only while the game accepts input. Pressing it
 * clears any turn and starts a right turn; releasing it ends the turn only if right is still the
 * active direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZombDrive
{
    public class SteerRight : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public SteerController steerController;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (steerController.zdgGameController.acceptInput) {
                steerController.QuitTurn();
                steerController.Turn(2);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (steerController.zdgGameController.acceptInput && steerController.turningRightActive) {
                steerController.QuitTurn();
            }
        }
    }
}
