/*
 * When the player enters, turns the player's lights off, puts the blink layer into its transparent
 * state, and then deactivates that layer.
 */
using UnityEngine;

namespace ZombDrive
{
	public class DisableLightsController : MonoBehaviour
	{
		public BlinkEffect modeTransitionLayerBlinkEffect;

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag("Player"))
			{
				other.gameObject.GetComponent<ZDGPlayer>().LightsEnabled(false);
				this.modeTransitionLayerBlinkEffect.GoTransparent();
				this.modeTransitionLayerBlinkEffect.gameObject.SetActive(false);
			}
		}
	}
}
