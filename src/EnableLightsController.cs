/*
 * Turns the player's lights on, reactivates the blink layer, and fades that layer to black over
 * half a second.
 */
using UnityEngine;

namespace ZombDrive
{
	public class EnableLightsController : MonoBehaviour
	{
		public FPSSampler fpsSampler;
		public BlinkEffect modeTransitionLayerBlinkEffect;

		private void OnTriggerEnter(Collider other)
		{
			// averageFPS stays 0 until FPSSampler finishes sampling, so this trigger does nothing
			// when hit before then.
			if (this.fpsSampler.averageFPS > 30f && other.gameObject.CompareTag("Player"))
			{
				other.gameObject.GetComponent<ZDGPlayer>().LightsEnabled(true);
				this.modeTransitionLayerBlinkEffect.gameObject.SetActive(true);
				this.modeTransitionLayerBlinkEffect.GoBlack(0.5f);
			}
		}
	}
}
