/*
 * Applies the maximum damage type to the player's health, through the game controller, whenever a
 * collider tagged Player enters this trigger.
 */
using UnityEngine;

namespace ZombDrive
{
    public class KillPlayerController : MonoBehaviour
    {
        public ZDGGameController gameController;

        void OnTriggerEnter(Collider other) // when others (player)collider does something
        {
            if (other.gameObject.CompareTag("Player")) {
				gameController.ChangeHealth(ZDGTouchable.ObjectType.MaxDamage);
			}
        }
    }
}
