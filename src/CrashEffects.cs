/*
 * Triggers a forced camera shake on mainCamShake whenever a collider tagged Player enters this
 * trigger.
 */
using UnityEngine;

namespace ZombDrive
{
	public class CrashEffects : MonoBehaviour
	{
		public CameraShake mainCamShake;

		private void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				mainCamShake.ForceShakeCamera(6f, 2f);
			}
		}
	}
}
