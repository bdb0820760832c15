/*
 * Ends the chapter when the player reaches this trigger. It flags the end and runs the immediate
 * effects, then after two seconds plays a full-screen movie, applies the last effects, shows the
 * overlay and marks a return to the garage.
 */
using System.Collections;
using UnityEngine;

namespace ZombDrive
{
    public class LevelEndController : MonoBehaviour
    {
        public ZDGGameController zdgGameController;
        public GameObject gameOverScreenOverlayImage;

        void OnTriggerEnter(Collider other) // when others (player)collider does something
        {
            if (other.gameObject.CompareTag("Player")) {
				zdgGameController.chapterEndReached = true;
				// The coroutine is started by name, so it runs alongside the effects called on the
				// next line.
				StartCoroutine("PlayVideo");
				zdgGameController.ChapterEndEffects();
				GameController.instance.carsSliderSelectedPosition = 1;
			}
        }

        IEnumerator PlayVideo()
        {
			yield return new WaitForSeconds(2f);
			Handheld.PlayFullScreenMovie("Zombrun-chapter-1-end-sound.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
			// The final effects wait for one end of frame after the movie call returns.
			yield return new WaitForEndOfFrame();
			zdgGameController.ChapterEndEffectsLast();
			gameOverScreenOverlayImage.SetActive(true);
			GameController.instance.chapterEndToGarage = true;
		}
    }
}
