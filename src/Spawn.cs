/*
 * A serializable data holder, edited in the Inspector, that pairs a Transform with an integer gap
 * and an integer spawn chance; it has no behavior of its own.
 */
using UnityEngine;

namespace ZombDrive
{
    [System.Serializable]
    public class Spawn
    {
        [Tooltip("The object that will be spawned")]
        public Transform spawnObject;

        [Tooltip("The minimum gap that should be created between this object and the next")]
        public int spawnGap;

        [Tooltip("The chance for it to be spawned")]
        public int spawnChance = 1;
    }
}
