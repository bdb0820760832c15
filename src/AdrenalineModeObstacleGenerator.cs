/*
 * Each time it is enabled, spawns 100 randomly chosen zombie prefabs in a column ahead of this
 * object, first switching off the particle object if the sampled average frame rate is below its
 * threshold. Every spawned zombie is flagged as created in adrenaline mode and kept in a public
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZombDrive {
	public class AdrenalineModeObstacleGenerator : MonoBehaviour {

		public ZDGGameController zdgGameController;
		public GameObject[] zombies;
		public GameObject flame;
		public GameObject particles;
		[System.NonSerialized]
		public List<GameObject> generatedObstacles = new List<GameObject> ();

		float spawnGap;
		FPSSampler fpsSampler;

		void Awake(){
			fpsSampler = zdgGameController.GetComponent<FPSSampler> ();
		}

		void OnEnable () {
			spawnGap = 0f;
			if (fpsSampler.averageFPS < fpsSampler.averageFPSTreshold) {
				particles.SetActive (false);
			}

			GenerateObstacles ();
		}

		public void GenerateObstacles(){
			for (int i = 0; i < 100; i++) {
				// x is picked within 2 units either side of the spawn point and z steps by 0.5, so
				// one call covers z + 0 to z + 49.5. A second call without re-enabling continues
				// past the end of the first column.
				GameObject obstacle = Instantiate(zombies[Random.Range(0, zombies.Length)], new Vector3 (Random.Range(zdgGameController.adrenalineModeSpawnPoint.position.x - 2f, zdgGameController.adrenalineModeSpawnPoint.position.x + 2f), 0f, transform.position.z + spawnGap), Quaternion.identity);		
				obstacle.gameObject.GetComponent<ZDGRemoveAfterTime> ().createdInAdrenalineMode = true;
				spawnGap += 0.5f;
				generatedObstacles.Add (obstacle);
			}
		}

		void OnDisable(){
			CancelInvoke ();
		}

	}

}
