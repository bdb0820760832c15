using UnityEngine;

namespace ZombDrive {
	/// <summary>
	/// This script explodes the assigned pieces in random directions when the object is created
	/// </summary>
	public class ZDGGibExplode : MonoBehaviour {

		[Tooltip("The explosion power. The objects fly randomly")]
		public float explodePower = 100;

		[Tooltip("A list of the objects that will be exploded")]
		public Rigidbody[] gibs;

		int index;
	
		/// <summary>
		/// Runs once on creation, so the pieces fly apart as soon as the object is spawned.
		/// </summary>
		public void Start () {
			Explode();
		}

		/// <summary>
		/// Applies the needed forces to the objects, so they explode in random directions
		/// </summary>
		public void Explode ()
		{
			for (index = 0; index < gibs.Length; index++) {
				// Sideways force can point either way, but upward force is always two to three
				// times explodePower, so with 100 each piece gets 200 to 300 up and -100 to 100
				// sideways.
				gibs[index].AddForce(new Vector3(Random.Range(-explodePower, explodePower), Random.Range(explodePower * 2, explodePower * 3), Random.Range(-explodePower, explodePower)));
				gibs[index].AddTorque(new Vector3(Random.Range(-explodePower, explodePower), Random.Range(-explodePower, explodePower), Random.Range(-explodePower, explodePower)));
			}
		}
	}
}
