/*
 * Runs chapter one: ducks music and player audio at start, drives a first-play tutorial, shows a
 * one-time adrenaline tutorial, and applies position-based driving rules. Tutorial panels 1, 4 and
 * 5 appear in turn, each waiting for the previous panel to close and the player to reach a z
 * position. Each panel stops forward motion, pauses sounds, hides the controls and blocks input
 * for three seconds, after which the turn button closes it. Closing the last panel clears
 * firstTimeChapterPlay and saves the game.
 */
using UnityEngine;

namespace ZombDrive
{
	public class ChapterOneController : ChapterController {

		public GameObject tutorial1Panel;
		public GameObject tutorial3Panel;
		public GameObject tutorial4Panel;
		public GameObject tutorial5Panel;
		public GameObject tutorialEndText;

		public AudioClip airplaneCrashClip;

		public GameObject controls;

		public AudioSource airplaneCrashFireAudioSource;
		public AudioSource truckCrashFireAudioSource;

		public GameObject startObstacles;

		public ZDGGameController zdgGameController;
		Transform playerTransform;

		bool tutorial1Shown;
		bool tutorial4Shown;
		bool tutorial5Shown;

		/// <summary>
		/// Volumes saved before the ducking in Start; ReturnVolume restores them.
		/// </summary>
		float oldGamePlayVol;
		float oldPlayerVol;

		/// <summary>
		/// Seconds counted down in Update before the first panel appears; 0.7 is about 42 frames at
		/// 60 fps.
		/// </summary>
		public float tutorialStartDelay = 0.7f;

		// Use this for initialization
		void Start () {
			// The start obstacles exist only on the chapter's first play.
			if (!GameController.instance.firstTimeChapterPlay) {
				startObstacles.SetActive (false);
			}
			playerTransform = zdgGameController.playerObject.transform;

			// The volumes must be read before they are lowered to 0.1, or ReturnVolume would
			// restore the ducked level.
			oldGamePlayVol = zdgGameController.gameplayMusic.audioSource.volume;
			oldPlayerVol = zdgGameController.gameplayMusic.playerAudioSource.volume;

			//lower all audio volume so we can hear airplane crash
			zdgGameController.gameplayMusic.audioSource.volume = 0.1f;
			zdgGameController.gameplayMusic.playerAudioSource.volume = 0.1f;
		}

		public void PlayCrashSound(){
			zdgGameController.gameplayMusic.gameplayAudioSFX.PlayOneShot (airplaneCrashClip);
			// The check runs every 0.2 seconds, so volume stays ducked until the player passes z
			// 155, not until the clip ends.
			InvokeRepeating("ReturnVolume", 0f, 0.2f);
		}

		public override void PauseParticleSFXSounds(bool isOn){
			if (isOn) {
				airplaneCrashFireAudioSource.Pause ();
				truckCrashFireAudioSource.Pause ();
			} else {
				airplaneCrashFireAudioSource.UnPause ();
				truckCrashFireAudioSource.UnPause ();
			}
		}

		public override void MuteParticleSFXSounds(bool isOn){
			airplaneCrashFireAudioSource.mute = isOn;
			truckCrashFireAudioSource.mute = isOn;
		}

		void ReturnVolume(){
			if (playerTransform.position.z > 155f) {
				zdgGameController.gameplayMusic.audioSource.volume = oldGamePlayVol;
				zdgGameController.gameplayMusic.playerAudioSource.volume = oldPlayerVol;
				CancelInvoke ("ReturnVolume");
			}
		}

		void ShowTutorialEndText(){
			tutorialEndText.SetActive (true);
		}

		/// <summary>
		/// Closes the adrenaline tutorial panel, resumes sounds, stops forward motion, sets time
		/// scale to 1, restores input and the pause button, and turns adrenaline mode on.
		/// </summary>
		public void StartAdrenalineModeFromTutorial(){
			zdgGameController.gameplayMusic.PauseAllSounds (false);

			zdgGameController.moveForward = false;
			tutorial3Panel.GetComponent<TutorialPanel> ().Hide ();
			Time.timeScale = 1;
			zdgGameController.acceptInput = true;
			zdgGameController.pauseButtonGO.SetActive (true);

			zdgGameController.ToggleAdrenalineMode (true);
		}

		/// <summary>
		/// Invoked three seconds after each panel opens, so a turn press cannot close a panel
		/// before then; it also brings the controls back.
		/// </summary>
		void SetAcceptInputTrue(){
			controls.SetActive (true);
			zdgGameController.acceptInput = true;
		}

		// Update is called once per frame
		void Update () {
			
			if (GameController.instance.firstTimeChapterPlay) {
				if (tutorialStartDelay > 0f) {
					tutorialStartDelay -= Time.deltaTime;
				} else {
				
					if (!tutorial1Shown) {
						tutorial1Panel.SetActive (true);

						tutorial1Shown = true;
						zdgGameController.acceptInput = false;
						zdgGameController.tutorialIsBeingShown = true;
						zdgGameController.moveForward = false;
						zdgGameController.gameplayMusic.PauseAllSounds (true);
						controls.SetActive (false);
						Invoke ("SetAcceptInputTrue", 3f);
					}

					// Panel 4 needs panel 1 closed and z at least -turnDistanceConstant. With a
					// constant of 30 that is z -30, and panel 5 follows at z -2, which is 28 units
					// further.
					if (tutorial1Shown && !tutorial4Shown && !tutorial1Panel.GetComponent<TutorialPanel>().activeInSystem) {
						if (playerTransform.position.z >= (-1 * zdgGameController.turnDistanceConstant)) {
							tutorial4Panel.SetActive (true);
							tutorial4Shown = true;
							zdgGameController.acceptInput = false;
							zdgGameController.tutorialIsBeingShown = true;
							zdgGameController.moveForward = false;
							zdgGameController.gameplayMusic.PauseAllSounds (true);
							controls.SetActive (false);
							Invoke ("SetAcceptInputTrue", 3f);
						}
					}

					if (tutorial4Shown && !tutorial5Shown && !tutorial4Panel.GetComponent<TutorialPanel>().activeInSystem) {
						if (playerTransform.position.z >= ((-1 * zdgGameController.turnDistanceConstant) + 28)) {
							tutorial5Panel.SetActive (true);
							tutorial5Shown = true;
							zdgGameController.acceptInput = false;
							zdgGameController.tutorialIsBeingShown = true;
							zdgGameController.moveForward = false;
							zdgGameController.gameplayMusic.PauseAllSounds (true);
							controls.SetActive (false);
							Invoke ("SetAcceptInputTrue", 3f);
						}
					}

					// The turn button closes an open panel only once input is allowed again, and
					// the same press reverses turnDirection, for example from 1 to -1.
					if (tutorial1Panel.GetComponent<TutorialPanel> ().activeInSystem &&zdgGameController.acceptInput && Input.GetButtonDown (zdgGameController.turnButton)) {
						zdgGameController.gameplayMusic.PauseAllSounds (false);
						tutorial1Panel.GetComponent<TutorialPanel> ().Hide ();
						zdgGameController.moveForward = true;

						zdgGameController.turnDirection *= -1;
				
						zdgGameController.acceptInput = true;
						zdgGameController.tutorialIsBeingShown = false;
					}

					if (tutorial4Panel.GetComponent<TutorialPanel> ().activeInSystem && zdgGameController.acceptInput && Input.GetButtonDown (zdgGameController.turnButton)) {
						zdgGameController.gameplayMusic.PauseAllSounds (false);
						tutorial4Panel.GetComponent<TutorialPanel> ().Hide ();
						zdgGameController.moveForward = true;

						zdgGameController.turnDirection *= -1;
				
						zdgGameController.acceptInput = true;
						zdgGameController.tutorialIsBeingShown = false;
					}

					if (tutorial5Panel.GetComponent<TutorialPanel> ().activeInSystem && zdgGameController.acceptInput && Input.GetButtonDown (zdgGameController.turnButton)) {
						zdgGameController.gameplayMusic.PauseAllSounds (false);
						tutorial5Panel.GetComponent<TutorialPanel> ().Hide ();
						zdgGameController.moveForward = true;

						zdgGameController.turnDirection *= -1;
				
						zdgGameController.acceptInput = true;
						zdgGameController.tutorialIsBeingShown = false;

						// After the last panel, zombie-kill text is turned off and the end text
						// appears three seconds later.
						zdgGameController.allowZombKillText = false;

						Invoke ("ShowTutorialEndText", 3f);

						// Saving at once keeps the tutorial from repeating on the next play.
						GameController.instance.firstTimeChapterPlay = false;
						GameController.instance.SaveGame ();
					}

				}
			}

			// This runs regardless of first play whenever the adrenaline bar is full and its
			// tutorial has not been shown. Unlike the other panels, it leaves input on and hides
			// the pause button, and the saved flag makes it happen only once.
			if (!GameController.instance.adrenalineTutorialShown && zdgGameController.adrenalineSliderFill.fillAmount == 1) {
				zdgGameController.moveForward = false;
				zdgGameController.gameplayMusic.PauseAllSounds (true);
				tutorial3Panel.SetActive (true);
				zdgGameController.acceptInput = true;
				zdgGameController.tutorialIsBeingShown = false;
				zdgGameController.pauseButtonGO.SetActive (false);
				GameController.instance.adrenalineTutorialShown = true;
				GameController.instance.SaveGame ();
			}

			//SCENE EVENT HANDLING! we are NOT finishing the level and NOT failed the level and NOT showing any crash "TUTORIAL-STYLE" sequences
			zdgGameController.autoTurn = true; //always set autoTurn to true - so it will get set false when needed in any of the following "ifs" that check if we are somewhere when we need to turn when driving
			// Zone rules apply only in normal driving, not after game over or chapter end, nor
			// with a failed engine, blown tires or adrenaline mode.
			if (!zdgGameController.isGameOver && !zdgGameController.chapterEndReached && !zdgGameController.failedEngine && !zdgGameController.tiresBlowed && !zdgGameController.adrenalineModeIsOn) {
				if (!GameController.instance.adrenalineTutorialShown) {
					//autoturn when car is too low
					if (playerTransform.position.z > 310f && playerTransform.position.z < 320f) {
						zdgGameController.autoTurn = false;
						zdgGameController.autoDriveTargetPosition = 320f;
					}
				}
				// bounceOffRail is reset every frame and cleared only between z 798 and 820. There
				// the bounce is called directly when x exceeds 20 or drops below -streetEdge, so
				// with a streetEdge of 8, x -9 bounces.
				zdgGameController.bounceOffRail = true;
				if (playerTransform.position.z > 798f && playerTransform.position.z < 820f) {
					zdgGameController.bounceOffRail = false;
					if (playerTransform.position.x > 20f || playerTransform.position.x < -zdgGameController.streetEdge) {
						zdgGameController.BounceOffRail();
					}
				}
			}

		}

	}

}
