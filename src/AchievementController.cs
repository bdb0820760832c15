/*
 * Grants two one-time achievements during chapter play by polling every frame. One unlocks when
 * the player is at least 5 percent of the level length away from the level start, and the other
 * when the shared zombie-hit count reaches 10. Each unlock sets and shows the notification text,
 * then records the achievement with the global game controller so its check is skipped from then
 * on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
	public class AchievementController : MonoBehaviour {

		ZDGGameController zdgGameController;
		Transform playerTransform;

		void Awake(){
			zdgGameController = GetComponent<ZDGGameController> ();
			playerTransform = zdgGameController.playerObject.transform;

			// Outside chapter mode the component disables itself, so Update never runs and no
			// achievement is granted here.
			if (!GameController.instance.isChapterMode) {
				enabled = false;
			}

		}

		// Update is called once per frame
		void Update () {

			float distanceCovered = Vector3.Distance (playerTransform.position, zdgGameController.levelStartPosition);

			// The distance is measured in a straight line and rounded, so 37.4 units of a 750-unit
			// level gives 4.99 percent, which rounds to 5 and unlocks achievement 1.
			float distanceCoveredPercent = (distanceCovered / zdgGameController.levelLength) * 100f;
			distanceCoveredPercent = Mathf.Round (distanceCoveredPercent);

			if (!GameController.instance.HasAchievement (1)) {
				if (distanceCoveredPercent >= 5f) {
					zdgGameController.achievementsNotificationsText.GetComponent<Text> ().text = "NEW DISTANCE ACHIEVEMENT UNLOCKED";
					zdgGameController.achievementsNotificationsText.SetActive (true);
					GameController.instance.AddAchievementToPlayer (1);
				}
			}

			if (!GameController.instance.HasAchievement (2)) {
				if (GameController.instance.zombiesHit >= 10) {
					zdgGameController.achievementsNotificationsText.GetComponent<Text> ().text = "NEW ZOMBIES HIT ACHIEVEMENT UNLOCKED";
					zdgGameController.achievementsNotificationsText.SetActive (true);
					GameController.instance.AddAchievementToPlayer (2);
				}
			}

		}
	}
}
