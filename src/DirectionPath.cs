/*
 * Draws a trail of arrow sprites one at a time when the player enters this trigger, then destroys
 * them ten seconds after the last arrow appears. The straight mode lays one arrow per world unit
 * along z from startPosition, and the follow mode places one arrow per entry in
 * directionFollowPath. In Start, the whole object hides itself if the saved shown-path count for
 * this scene already reaches its directionPathId; DirectionPathDone records that count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace ZombDrive
{
	public class DirectionPath : MonoBehaviour
	{
		public GameObject arrowSprite;
		public Vector3 startPosition;
		public Vector3 endPosition;
		public float drawSpeed;
		public int directionPathId;
		public bool useDirectionFollowPath;
		public DirectionFollowPath[] directionFollowPath;
		private int steps;
		private float stepTime;
		private List<GameObject> instances = new List<GameObject>();

		private void Start()
		{
			int chapterPathsShown = GameController.instance.GetChapterPathsShown(SceneManager.GetActiveScene().name);
			if (chapterPathsShown >= this.directionPathId)
			{
				gameObject.SetActive(false);
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.transform.CompareTag("Player"))
			{
				// The step count is the z span rounded to an int, and stepTime spreads drawSpeed
				// across those steps. For example, z 0 to 20 with drawSpeed 2 gives 20 arrows
				// placed 0.1 s apart, while a span of zero or less draws no straight arrows.
				this.steps = System.Convert.ToInt32(endPosition.z - startPosition.z);
				this.stepTime = drawSpeed / steps;
				if (!useDirectionFollowPath)
				{
					StartCoroutine("DrawCoroutine");
				}
				else
				{
					// The follow-path mode still uses this z-based stepTime as the delay between
					// its arrows.
					StartCoroutine("DrawCoroutine2");
				}
			}
		}

		IEnumerator DrawCoroutine()
		{
			for (int i = 0; i < steps; i++)
			{
				// Instantiate with a parent treats this as a world position, whereas
				// DrawCoroutine2 places its arrows in local space.
				GameObject instance = Instantiate(arrowSprite, new Vector3(this.startPosition.x, this.startPosition.y, startPosition.z + i), Quaternion.Euler(new Vector3(90f, -90f, 0f)), transform);
				this.instances.Add(instance);
				yield return new WaitForSeconds(this.stepTime);
			}

			Invoke("SelfCleanUp", 10f);
		}

		IEnumerator DrawCoroutine2()
		{
			foreach (DirectionFollowPath directionFollowPathPart in this.directionFollowPath)
			{
				GameObject instance = Instantiate(arrowSprite);
				instance.transform.SetParent(transform, false);
				instance.transform.localPosition = new Vector3(directionFollowPathPart.position.x, directionFollowPathPart.position.y, directionFollowPathPart.position.z);
				instance.transform.localRotation = Quaternion.Euler(new Vector3(directionFollowPathPart.rotation.x, directionFollowPathPart.rotation.y, directionFollowPathPart.rotation.z));
				this.instances.Add(instance);
				yield return new WaitForSeconds(this.stepTime);
			}

			Invoke("SelfCleanUp", 10f);
		}

		private void SelfCleanUp()
		{
			foreach (GameObject tmpInstance in instances)
			{
				Destroy(tmpInstance);
			}

			instances.Clear();
		}
	}

	[System.Serializable]
	public class DirectionFollowPath
	{
		public Vector3 position;
		public Vector3 rotation;
	}
}
