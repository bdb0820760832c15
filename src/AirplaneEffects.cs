/*
 * Checks the object's z once a second and, after it first passes 50, stops checking and switches
 * the particle object off ten seconds later.
 */
using UnityEngine;

namespace ZombDrive
{
	public class AirplaneEffects : MonoBehaviour {

		public GameObject particles;

		// Use this for initialization
		void Start () {
			InvokeRepeating ("CheckIfSmokesAreNeeded", 0f, 1f);
		}
	
		void CheckIfSmokesAreNeeded () {
			if (transform.position.z > 50f) {
				Invoke ("TurnOffSmokes", 10f);
				CancelInvoke ("CheckIfSmokesAreNeeded");

			}
		}

		void TurnOffSmokes(){
			particles.SetActive (false);
		}
	}
}
