/*
 * Spawns obstacles and pickups ahead of the player on a 0.5 s InvokeRepeating tick, but only after
 * the player has moved spawnGap units past the last spawning position. For each Obstacle group it
 * raises the spawn chance and count as distance grows, unlocks spawn objects at their start
 * distance and drops them at their stop distance. It then rolls to place one or more of them 40
 * units ahead, skipping any z that falls inside avoidableRanges. Pickups appear once enough
 * zombies have been generated since the last pickup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ZombDrive
{
    /// <summary>
    /// A group of spawnable objects whose chance and maximum count grow with driven distance; the
    /// generator changes these fields at run time, so the Inspector values are only the starting
    /// state.
    /// </summary>
    [Serializable]
    public class Obstacle
    {
        /// <summary>
        /// This is the distance step between increases; a value of 0 leaves the counter at 0, which
        /// turns the increases off.
        /// </summary>
        public int spawnIncreaseInterval;
        [NonSerialized]
        public int spawnIncreaseIntervalCounter; 
        public float spawnChanceIncreaseByPercents; 
        public int maxPossibleSpawnCountIncreaseBy;

        /// <summary>
        /// Holds the objects not yet unlocked; the generator removes them one at a time and adds
        /// them to spawningObjects.
        /// </summary>
        public List<SpawnObject> spawnObjects = new List<SpawnObject>();
       
        [NonSerialized]
        public List<SpawnObject> spawningObjects = new List<SpawnObject>();
        /// <summary>
        /// A percent rolled on each spawning pass; the generator caps it at 65.
        /// </summary>
        public float spawnChance = 50f;
        /// <summary>
        /// The upper bound of objects placed per successful roll; the generator caps it at 5.
        /// </summary>
        public int maxPossibleSpawnCount = 1;
    }

    [Serializable]
    public class Pickup
    {
        public GameObject spawnObject;
        public int spawningStartDistance;
        public bool forceToCenter = true;
        /// <summary>
        /// The number of zombies that must be generated after the last pickup before this pickup
        /// spawns.
        /// </summary>
        public int rate = 50;
        public bool generate = true;

    }

    [Serializable]
    public class SpawnObject
    {
        public GameObject spawnObject;
        public GameObject objectPreview;
        public int spawningStartDistance;
        /// <summary>
        /// A value of 0 means the object keeps spawning once it is unlocked.
        /// </summary>
        public int stopSpawnDistance;
        public string newObstacleTitle;
        public string newObstacleDescriptionTitle;
        public string newObstacleWarningText;
        public string newObstacleTipsText;
        public int newObstacleDiscoveryRewardAmount;
    }
   
    public class RandomObstacleGenerator : MonoBehaviour
    {
		//obstacles and pickup to spawn using "Zombdrive Game Controller" component 
		public Obstacle[] obstacles;
        public Pickup[] pickups;
		//z ranges where nothing may be spawned
		public AvoidableRange[] avoidableRanges;

		[NonSerialized]
        public List<GameObject> generatedObstacles = new List<GameObject>();

        ZDGGameController zdgGameController;
        Transform playerTransform;

        float lastPlayerPositionZ;
        /// <summary>
        /// The z distance the player must cover before the next spawning pass; within one pass it
        /// also pushes each item further ahead.
        /// </summary>
        float spawnGap = 0;

        /// <summary>
        /// Counts spawned objects whose name contains "Zombie"; this count decides when pickups
        /// appear.
        /// </summary>
        int generatedZombieCount;

        private void Start()
        {
            zdgGameController = GetComponent<ZDGGameController>();
            playerTransform = zdgGameController.playerObject.transform;
            // Each counter starts at one interval, so the first increase comes at distance
            // spawnIncreaseInterval.
            foreach (var obstacle in obstacles) {
                obstacle.spawnIncreaseIntervalCounter = obstacle.spawnIncreaseInterval;
                for (int i = 0; i < obstacle.spawnObjects.Count; i++) {
                    // Every start distance is registered with the game controller before any
                    // object is moved out of spawnObjects.
                    zdgGameController.objectSpawningStartDistances.Add(obstacle.spawnObjects[i].spawningStartDistance);
                }
            }
            StartObstacleGenerator();

            //avoid the adrenaline rate value to be 0, 1st generation shouldn't have this bug
            pickups[0].rate = GameController.instance.GetAdrenalineRate(pickups[0].rate);

			//FIRST AID SPAWN FOR TUTORIAL
			if (!GameController.instance.adrenalineTutorialShown) {
                // The tutorial pickup is placed at z 320 in the lane center and forced to full
                // adrenaline, and generation of pickups[0] is turned off for this run. This and
                // the line above need at least one entry in pickups.
                GameObject firstPickup = Instantiate(pickups[0].spawnObject, new Vector3(0f, 0.5f, 320), Quaternion.identity);
                firstPickup.GetComponent<ZDGTouchable>().functionParameter = ZDGTouchable.ObjectType.FullAdrenaline;
                pickups[0].generate = false;
            }
        }


        public void StartObstacleGenerator()
        {
            // Sets the baseline position; since spawnGap starts at 0, the first pass needs no
            // travel.
            lastPlayerPositionZ = playerTransform.position.z;
            //repeatedly calls the method Obstacle Generator() after a time Of 0.5f
            InvokeRepeating("ObstacleGenerator", 0f, 0.5f);

            
        }

        void ObstacleGenerator()
        {
			//if in the middle of bonus round do not spawn obstacles
			if (zdgGameController.adrenalineModeIsOn || !zdgGameController.moveForward) {
                return;
            }
			//for the first time(tutorial) do not start spawning them before you cross the score board
			if (GameController.instance.firstTimeChapterPlay) {
                Vector3 position = playerTransform.position;
				// On a first chapter play nothing spawns until the player passes z -40.
				if (position.z < -40) {
					return;
				}
			}
			//if your game is over or you are not in game cancel obstacles spawning
			if (zdgGameController.isGameOver || !playerTransform.gameObject.activeInHierarchy) {
                // This stops the repeating tick entirely; only another StartObstacleGenerator call
                // restarts it.
                CancelInvoke(); // how to cancel invoking
                return;
            }
            //after crossing certain postion on z axis spawn s obstacle (a gap between each two obstacles)
            Vector3 currentPlayerPosition = playerTransform.position;
            // For example, with a last z of 100 and a spawnGap of 5, nothing spawns until the
            // player reaches z 105.
            if (currentPlayerPosition.z < lastPlayerPositionZ + spawnGap) {
                return;
            }
            lastPlayerPositionZ = playerTransform.position.z;
            spawnGap = 0;

            foreach (var obstacle in obstacles) {
				//swinch which obstacle you want to place by increasing the spawn chance of it
				if (obstacle.spawningObjects.Count > 0
&& (obstacle.spawnIncreaseIntervalCounter > 0
&& zdgGameController.drivenDistance >= obstacle.spawnIncreaseIntervalCounter)) {
                    obstacle.spawnIncreaseIntervalCounter = Convert.ToInt32(zdgGameController.drivenDistance) + obstacle.spawnIncreaseInterval;
                    obstacle.spawnChance += obstacle.spawnChanceIncreaseByPercents;
                    if (obstacle.spawnChance > 65) {
                        obstacle.spawnChance = 65;
                    }
                    obstacle.maxPossibleSpawnCount += obstacle.maxPossibleSpawnCountIncreaseBy;
                    if (obstacle.maxPossibleSpawnCount > 5) {
                        obstacle.maxPossibleSpawnCount = 5;
                    }
                }

				//moves objects that you will spawn from id's where you should not spawn to easy accsessable list
				for (int i = obstacle.spawnObjects.Count - 1; i >= 0; i--) {
                    if (zdgGameController.drivenDistance >= obstacle.spawnObjects[i].spawningStartDistance) {
                        // The new-obstacle notice shows only outside chapter mode, for objects
                        // with a nonzero start distance, and when the distance is at least the
                        // best distance driven before.
                        if (!GameController.instance.isChapterMode && obstacle.spawnObjects[i].spawningStartDistance > 0 && zdgGameController.drivenDistance >= zdgGameController.lastHighestDistanceDriven) {
                            zdgGameController.ShowNewObstacle(obstacle.spawnObjects[i]);
                        }
                        obstacle.spawningObjects.Add(obstacle.spawnObjects[i]);
                        obstacle.spawnObjects.RemoveAt(i);
                    }
                }

				// if you want to stop spawning sertain object
				for (int i = obstacle.spawningObjects.Count - 1; i >= 0; i--) {
                    if (obstacle.spawningObjects[i].stopSpawnDistance > 0 && zdgGameController.drivenDistance >= obstacle.spawningObjects[i].stopSpawnDistance) {
                        obstacle.spawningObjects.RemoveAt(i);
                    }
                }
				// The integer Random.Range(1, 100) returns 1 to 99, so a spawnChance of 50
				// succeeds on 49 of the 99 values.
				if (obstacle.spawningObjects.Count > 0 && (Random.Range(1, 100) < obstacle.spawnChance)) {
					//instantiate the object for spawning
					for (int spawnCount = Random.Range(1, obstacle.maxPossibleSpawnCount + 1), i = 0; i < spawnCount; i++) {

                        bool canSpawn = true;
                        GameObject generatedObstacle;
                        float position = Random.Range(-2f, 2f);
                        // Each item goes 40 units ahead of the player plus the running gap, so
                        // items placed in one pass sit at least one unit apart.
                        float z = playerTransform.position.z + 40 + spawnGap;
                        // The gap grows even when the item is skipped, so a blocked slot still
                        // moves the next item further ahead.
                        spawnGap++;

                        //check if i can spawn now, If not skip spawning now
                        for (int j = 0; j < avoidableRanges.Length; j++) {
                            // The range ends are inclusive, and a z inside any range skips this
                            // item without a retry.
                            if (z >= avoidableRanges[j].from && z <= avoidableRanges[j].to) {
                                canSpawn = false;
                            }
                        }

                        if (canSpawn) {
                            generatedObstacle = Instantiate(obstacle.spawningObjects[Random.Range(0, obstacle.spawningObjects.Count)].spawnObject);
                            generatedObstacle.transform.position = new Vector3(position, 0, z);
                            generatedObstacles.Add(generatedObstacle);
                            // The name test is case sensitive, and a clone keeps its prefab's name
                            // followed by "(Clone)", so the prefab name decides the match.
                            if (generatedObstacle.name.Contains("Zombie")) {
                                generatedZombieCount++;
                            }
                            if (generatedObstacle.name.Contains("car")) {
                                // A car reserves three extra units: a car followed by one more
                                // item puts them at +40 and +44 and leaves spawnGap at 5.
                                spawnGap += 3;
                            }
                        }
                    }
                }
            }

			//pickups spawning
			foreach (var pickup in pickups) {
                // All pickups share one zombie counter, so after one pickup fires, the later ones
                // in the same pass see 0 and wait unless their rate is 0 or less.
                if (pickup.generate && (zdgGameController.drivenDistance >= pickup.spawningStartDistance && generatedZombieCount >= pickup.rate)) {
                    // The counter is reset before the range check, so a blocked pickup waits for
                    // another full rate of zombies.
                    generatedZombieCount = 0;
                    bool canSpawn = true;
                    GameObject generatedObstacle;
                    float position = pickup.forceToCenter ? 0 : Random.Range(-2f, 2f);
                    // Pickups use the gap left by this pass's obstacles, so they land beyond the
                    // obstacles placed in this pass.
                    float z = playerTransform.position.z + 40 + spawnGap;
                    spawnGap++;

                    for (int j = 0; j < avoidableRanges.Length; j++) {
                        if (z >= avoidableRanges[j].from && z <= avoidableRanges[j].to) {
                            canSpawn = false;
                        }
                    }

                    if (canSpawn) {
                        generatedObstacle = Instantiate(pickup.spawnObject, new Vector3(position, 0, z), Quaternion.identity);
                        generatedObstacles.Add(generatedObstacle);
                    }
				
				}
			}
        }
    }
}
