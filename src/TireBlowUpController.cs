/*
 * Blows the player's tires on entry when the tire upgrade level is below requiredStageToPass, so
 * on a stage 2 trigger level 2 passes and level 1 does not.
 */
using UnityEngine;

namespace ZombDrive
{
    public class TireBlowUpController : MonoBehaviour
    {
        public int requiredStageToPass;

        void OnTriggerEnter(Collider other) // when others (player)collider does something
        {
            if (other.gameObject.CompareTag("Player")) {
				if (GameController.instance.tireUpgradeLevel < requiredStageToPass) {
					other.gameObject.GetComponent<ZDGPlayer>().BlowTires();
				}
			}
        }
    }
}
