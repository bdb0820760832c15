/*
 * Runs the player out of fuel on entry when the saved fuel tank upgrade level is below the stage
 * this trigger requires.
 */
using UnityEngine;

namespace ZombDrive
{
	public class FuelEndsController : MonoBehaviour
	{
		public int requiredStageToPass;

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag("Player") && GameController.instance.fuelTankUpgradeLevel < requiredStageToPass)
			{
				other.gameObject.GetComponent<ZDGPlayer>().OutOFFuel();
			}
		}
	}
}
