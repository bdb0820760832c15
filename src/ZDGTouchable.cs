using UnityEngine;

namespace ZombDrive {
	/// <summary>
	/// This is the main script for the barriers, tress, rock, barels for adrenaline and for the road between sand
	/// This scripts holds the effects that are created on player collision (if there are any)
	/// This script is also used for sending messages to the ZDGGameController to perform some events
	/// like reducing health, fuel points, killing the player...etc.
	/// </summary>
	public class ZDGTouchable : MonoBehaviour {

		// The list of all objects that can be touched
		public enum ObjectType {Adrenaline, FullAdrenaline, Tree, Barrel, Rock, MaxDamage, StreetEdge, Zombie, Sand, SmallDamageObject, Cone, RoadBlocker1, RoadBlocker2, BarrelBlue, BarrelGreen, ZombieMoneyTaker, SmallAdrenalinePlus};
		
		[Tooltip("The tag of the object that can touch this block")]
		public string touchTargetTag = "Player";

		public string touchFunction = string.Empty;

		public ObjectType functionParameter;
		
		[Tooltip("The effect that is created at the location of this object when it is touched")]
		public Transform touchEffect;
		
		[Tooltip("A random rotation given to the object only on the Y axis")]
		public Vector2 rotationRange = new Vector2(0, 360);

		public bool randomRotation = true;
		public bool fixedRotation = false;
		public Vector3 fixedRotationAngles;
		public bool removeOnCollision = true;
		public float yPosition = 0;

		[System.NonSerialized]
		public Transform playerTransform;
		[System.NonSerialized]
		public GameObject levelController;
		[System.NonSerialized]
		public ZDGGameController zdgGameController;
		[System.NonSerialized]
		public RandomObstacleGenerator randomObstacleGenerator;

		void Start ()
		{
			if (randomRotation)
			{
				// Keeps x and z and picks only y within rotationRange, for example 0 to 360.
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.Range(rotationRange.x, rotationRange.y), transform.eulerAngles.z);
			}

			// Applied after the random rotation, so a fixed rotation wins when both flags are set.
			if (fixedRotation)
			{
				transform.eulerAngles = fixedRotationAngles;
			}

			// Only the local height is forced; x and z stay where the spawner placed the object.
			transform.localPosition = new Vector3(transform.localPosition.x, yPosition, transform.localPosition.z);
			// Objects tagged Player and GameController must exist in the scene; both are looked up
			// again for every spawned object.
			playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
			levelController = GameObject.FindGameObjectWithTag("GameController");
			zdgGameController = levelController.GetComponent<ZDGGameController>();
			randomObstacleGenerator = levelController.GetComponent<RandomObstacleGenerator>();
		}

		/// <summary>
		/// Detects the collision using a box collider and a rigidbody
		/// It creates the touch effects, if there are any, and also removes the game object on collision
		/// It can also send a message if there is one specified
		/// </summary>
		/// <param name="other">Other GameObject</param>
		void OnTriggerEnter (Collider other)
		{
			if (other.tag == touchTargetTag)
			{
				// Send message
				if (touchFunction != string.Empty)
				{
					// Calls the method named by touchFunction on ZDGGameController with
					// functionParameter; a wrong name fails at runtime, not at compile time.
					zdgGameController.SendMessage(touchFunction, functionParameter);
				}

				// Create touch effects
				if (touchEffect != null)
				{
					Instantiate(touchEffect, this.transform.position, this.transform.rotation);
				}

				// Remove the game object
				if (removeOnCollision)
				{
					// Destroy takes effect at the end of the frame, so the MaxDamage assignment
					// below still stores this object.
					Remove();
				}

				if (functionParameter == ObjectType.MaxDamage)
				{
					zdgGameController.lastTouchedObject = this;
				}
			}
		}

		public void Remove ()
		{
			// Drops the object from the generator's list before destroying it, so the list holds
			// no destroyed entries.
			randomObstacleGenerator.generatedObstacles.Remove(this.gameObject);
			Destroy(this.gameObject);
		}
	}
}
