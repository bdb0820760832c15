using UnityEngine;

namespace ZombRun
{
    //StaticBatchingUtility - optimization script 
	//combines 3D Meshes at run time to  simulate the appearance of numerous different 3D shapes, 
	//but instead of being many objects, it is transformed into one single object to be able to render faster
	public class StaticBatcher : MonoBehaviour
    {
        /// <summary>
        /// Combines the child meshes once at Start so they can render as static batches.
        /// </summary>
        void Start()
        {
            StaticBatchingUtility.Combine(gameObject);
        }
    }
}
