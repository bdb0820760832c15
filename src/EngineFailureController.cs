/*
 * Makes the player's engine fail on entry when the saved engine upgrade level is below the stage
 * this trigger requires.
 */
using UnityEngine;

namespace ZombDrive
{
	public class EngineFailureController : MonoBehaviour
	{
		public int requiredStageToPass;

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag("Player") && GameController.instance.engineUpgradeLevel < this.requiredStageToPass)
			{
				other.gameObject.GetComponent<ZDGPlayer>().FailedEngine();
			}
		}
	}
}
