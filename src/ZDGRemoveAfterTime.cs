/*
 * Destroys its object either once after removeAfterTime seconds, or through a check every second
 * that reads game state through the sibling ZDGTouchable.
 */
using UnityEngine;

namespace ZombDrive {
	/// <summary>
	/// This script removes the game object after a period of time.
	/// </summary>
	public class ZDGRemoveAfterTime : MonoBehaviour {

		[Tooltip("How many seconds to wait before removing this object")]
		public float removeAfterTime = 1;

		public bool removeUsingTime;

		[HideInInspector]
		public bool createdInAdrenalineMode;

		GameObject playerZombieVan;
		ZDGTouchable zdgTouchable;
	
		// Use this for initialization
		void Start () {
			zdgTouchable = GetComponent<ZDGTouchable>();
			if (!removeUsingTime)
			{
				// The first check runs after one second and then repeats every second until
				// DestroyMe destroys the object.
				InvokeRepeating("DestroyMe", 1, 1);
			}
			else
			{
				Invoke("DestroyAftertTime", removeAfterTime);
			}
		}

		void DestroyMe ()
		{
			if (createdInAdrenalineMode)
			{
				if (!zdgTouchable.zdgGameController.preAdrenalineModeIsOn)
				{
					Destroy(this.gameObject);
				}
			}
			else
			{
				if (!zdgTouchable.zdgGameController.adrenalineModeIsOn)
				{
					// For example, an object at z 40 is removed once the player passes z 50.
					if (zdgTouchable.playerTransform.position.z > transform.position.z + 10)
					{
						zdgTouchable.randomObstacleGenerator.generatedObstacles.Remove(this.gameObject);
						Destroy(this.gameObject);
					}
				}
			}
		}

		void DestroyAftertTime ()
		{
			Destroy (this.gameObject);
		}
	}
}
