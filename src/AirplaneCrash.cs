/*
 * When the player enters this trigger, the crash sound plays at once and the airplane animation
 * starts four seconds later.
 */
using UnityEngine;

namespace ZombDrive {
	public class AirplaneCrash : MonoBehaviour {

		public Animation anim;
		public ChapterOneController chapterOneController;

		void OnTriggerEnter(Collider other){
			if(other.CompareTag("Player")){
				Invoke ("PlayAirplaneAnimation", 4f);
				chapterOneController.PlayCrashSound ();
			}
		}

		void PlayAirplaneAnimation(){
			anim.Play ();
		}

	}
}
