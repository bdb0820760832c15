/*
 * Plays a sound each time the notification object is activated and deactivates the object three
 * seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
	public class AchievementsNotificationsText : MonoBehaviour {

		public AudioClip achievementsNotificationsClip;
		public AudioSFX gameplayAudioSFX;

		void OnEnable(){
			// Any pending hide is dropped so the three seconds count from this activation.
			CancelInvoke ("DisableMyself");
			GameObject.FindGameObjectWithTag ("Sound").GetComponent<AudioSource> ().PlayOneShot (achievementsNotificationsClip);
			Invoke ("DisableMyself", 3f);
		}

		void DisableMyself(){
			gameObject.SetActive (false);
		}

	}
}
