/*
 * Stores this path's id as the scene's shown-path count and saves the game, so a DirectionPath
 * whose id is at or below that count hides itself on its next Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZombDrive
{
	public class DirectionPathDone : MonoBehaviour
	{
		public int directionPathId;

		private void OnTriggerEnter(Collider other)
		{
			if (other.transform.CompareTag("Player"))
			{
				GameController.instance.SetGetChapterPathsShown(SceneManager.GetActiveScene().name, this.directionPathId);
				GameController.instance.SaveGame();
			}
		}

	}
}
