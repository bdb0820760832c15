/*
 * Kills the player through the armor failure path when it enters this trigger with a shield
 * upgrade level below requiredStageToPass.
 */
using UnityEngine;

namespace ZombDrive
{
    public class KillPlayerArmorController : MonoBehaviour
    {
        public int requiredStageToPass;
        public bool useSpecialDeathCamera = true;

        void OnTriggerEnter(Collider other) // when others (player)collider does something
        {
            if (other.gameObject.CompareTag("Player")) {
				// The test is strictly less: requiredStageToPass 2 fails levels 0 and 1, and level
				// 2 passes.
				if (GameController.instance.shieldUpgradeLevel < requiredStageToPass) {
					// This is set before FailArmor so that call sees this trigger's camera choice.
					other.gameObject.GetComponent<ZDGPlayer>().useSpecialDeathCamera = useSpecialDeathCamera;
					other.gameObject.GetComponent<ZDGPlayer>().FailArmor();
				}
			}
        }
    }
}
