/*
 * An on-screen left steering button that works only while the game accepts input. Pressing it
 * clears any turn and starts a left turn; releasing it ends the turn only if left is still the
 * active direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZombDrive
{
    public class SteerLeft : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public SteerController steerController;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (steerController.zdgGameController.acceptInput) {
                steerController.QuitTurn();
                steerController.Turn(1);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (steerController.zdgGameController.acceptInput && steerController.turningLeftActive) {
                steerController.QuitTurn();
            }
        }
    }
}
