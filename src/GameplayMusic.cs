/*
 * Drives all in-run audio: a music source on its own object, plus separate sources for one-shot
 * effects, the car and the helicopter camera. Music starts with the first-play track or the main
 * track. Once that clip's length has passed, a coroutine swaps to a looping track unless the game
 * is over. Adrenaline mode interrupts this with its own loop and later returns to whichever
 * regular track applies. The shared allSoundsPaused flag lets the coroutines that start a clip
 * pause it again, and in chapter mode each pause, mute and heli call is also passed to
 * zdgGameController.chapterController's particle sounds.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace ZombDrive
{
    public class GameplayMusic : MonoBehaviour {
        /// <summary>
        /// Not set in the Inspector; Awake fills it from the AudioSource on this object, and every
        /// music call uses it.
        /// </summary>
        [NonSerialized]
        public AudioSource audioSource;
        public ZDGGameController zdgGameController;
        public AudioClip mainGameplayMusicClip;
        public AudioClip loopingGameplayMusicClip;
        public AudioClip firstTimeGameplayMusicClip;
        public AudioClip adrenalineModeGameplayMusicClip;
        public AudioSource gameplayAudioSFX;
        public AudioSource playerAudioSource;
        public AudioSource heliCamAudioSource;
        public AudioClip gearsClip;
        public AudioClip motorClip;
        public AudioClip flatTireClip;
        public AudioClip outOfFuelClip;
        public AudioClip failedEngineClip;
        public AudioClip heliAudioClip;
        public AudioClip highScoreStampClip;
        public AudioClip resultBarSfxClip;
        public AudioClip resultCounterSfxClip;
        public AudioClip resultsSfxClip;
        public AudioClip barrelExplodeClip;
        public AudioClip rockExplodeClip;
        public AudioClip treeExplodeClip;
        public AudioClip playerExplodeClip;
        public AudioClip pickupEffectClip;
        public AudioClip adrenalineModeTransitionClip;
        public AudioClip moneyMultiplierChangeClip;
        public AudioClip sandClip;
		/// <summary>
		/// Drawn uniformly for every zombie hit, so it needs at least one clip, since
		/// Random.Range(0, 0) gives index 0.
		/// </summary>
		public AudioClip[] zombieHitSounds;       
		/// <summary>
		/// Read only through the two index maps below, so it needs at least five clips: entry 0 is
		/// the long sound and entries 1 to 4 are the short ones.
		/// </summary>
		public AudioClip[] zombieVoiceSounds;     
        /// <summary>
        /// Keys 0 to Count-1, so a draw of Random.Range(0, Count) always finds a key; the values
        /// are the clip indexes in zombieVoiceSounds.
        /// </summary>
        private Dictionary<int, int> shortSoundIndexes = new Dictionary<int, int>();
	    private Dictionary<int, int> longSoundIndexes = new Dictionary<int, int>();
        /// <summary>
        /// Set once the first track has run to its end; after that, leaving adrenaline mode resumes
        /// the looping track instead of restarting the main one.
        /// </summary>
        private bool loopingSoundUsed;
        private int mainClipPosition;
        /// <summary>
        /// The loop setting saved when adrenaline mode starts and restored when it ends, because
        /// the adrenaline track forces looping on.
        /// </summary>
        private bool audioSourceWasLooping;
        
        private float previousGameplayAudioSFXVol;//Save sfx existing level 
        
        /// <summary>
        /// Fills the maps here so they exist before Start or any hit sound needs them.
        /// </summary>
        private void Awake() {
            audioSource = GetComponent<AudioSource>();
			//Short sound effect indexes for varying short zombie hit sounds.             
			shortSoundIndexes.Add(0, 1);
			shortSoundIndexes.Add(1, 2);
			shortSoundIndexes.Add(2, 3);
			shortSoundIndexes.Add(3, 4);

			//Long sound effect indexes for varying long zombie hit sounds.          
			longSoundIndexes.Add(0, 0);
        }
		// Use this for initialization
		void Start () {
            // Either track is later replaced by loopingGameplayMusicClip once WaitForFirstSongEnd
            // finishes.
            if (GameController.instance.firstTimeChapterPlay) {
                audioSource.clip = firstTimeGameplayMusicClip;
            } else {
                audioSource.clip = mainGameplayMusicClip;
            }
            PlayGamePlayMusic();
        }

        /// <summary>
        /// The coroutine is started by name so that ToggleAdrenalineModeMusic can stop it with
        /// StopCoroutine(string); calling this again while one is pending starts a second waiter.
        /// </summary>
        public void PlayGamePlayMusic() {
            audioSource.Play();
            StartCoroutine("WaitForFirstSongEnd");
        }

        public void ToggleAdrenalineModeMusic(bool isAdrenalineModeOn) {
            Debug.Log("ToggleAdrenalineModeMusic isAdrenalineModeOn: " + isAdrenalineModeOn);
            // The pending end-of-track wait is stopped first; otherwise it would fire during
            // adrenaline mode and replace the adrenaline loop with the regular loop.
            StopCoroutine("WaitForFirstSongEnd");
            audioSource.Stop();

            if (isAdrenalineModeOn) {
                // Saved before looping is forced on, so an off call with no earlier on call
                // restores the field's default, false.
                audioSourceWasLooping = audioSource.loop;
                audioSource.loop = true;
                audioSource.volume = 0.5f;
                audioSource.clip = adrenalineModeGameplayMusicClip;

            } else {
                audioSource.loop = audioSourceWasLooping;
                audioSource.volume = 0.7f;
                // The clip is assigned again, so the main track restarts from the beginning; once
                // the first wait has finished, the looping track plays instead.
                audioSource.clip = (loopingSoundUsed == false)? mainGameplayMusicClip : loopingGameplayMusicClip;
            }
            audioSource.Play();
            // The adrenaline track loops until the mode ends; only the regular track waits for its
            // end.
            if (!isAdrenalineModeOn) {
                StartCoroutine("WaitForFirstSongEnd");
            }
        }

        private IEnumerator WaitForFirstSongEnd() {
            yield return new WaitForSeconds(audioSource.clip.length);//Waits for playing clip to end
            // Set even when game over skips playing, so a later adrenaline exit picks the looping
            // clip.
            loopingSoundUsed = true;

            audioSource.Stop();
            // After game over the music stays stopped.
            if (zdgGameController.isGameOver == false) {
                audioSource.loop = true;
                audioSource.clip = loopingGameplayMusicClip;
                audioSource.Play();
            }
            //If we are pausing all sounds, pause again. Because at the end of the first song, it plays again.
            if (allSoundsPaused) {
                audioSource.Pause();
            }
        }

        /// <summary>
        /// For adrenaline mode this silences the car and lowers the effects' pitch, then restores
        /// them. The effects volume restored is the one saved by the most recent call with true,
        /// while the car volume is set to a fixed 0.2 and not to its earlier value.
        /// </summary>
        public void SetAdrenalineModeAudioLevels(bool isAdrenalineModeOn) {
        	if (isAdrenalineModeOn) {
        		playerAudioSource.volume = 0f;
            	if (GameController.instance.isChapterMode) {
                    zdgGameController.chapterController.PauseParticleSFXSounds(true);
                }
                //Lower sfx sound effect's volume.
            	previousGameplayAudioSFXVol = gameplayAudioSFX.volume;

                gameplayAudioSFX.outputAudioMixerGroup.audioMixer.SetFloat("MasterPitch", 0.7f);//Decrease Master Pitch instead of AudioSource Pitch to keep the same speed
                // Example: effects at 0.8 drop to 0.2 and return to 0.8 when the mode ends.
                gameplayAudioSFX.volume = 0.2f;

            } else {
                playerAudioSource.volume = 0.2f;
               	if (GameController.instance.isChapterMode) {
                    zdgGameController.chapterController.PauseParticleSFXSounds(false);//Resume playing particle sfx sounds as part of chapter
                }
                //Return master pitch to normal
        		gameplayAudioSFX.outputAudioMixerGroup.audioMixer.SetFloat("MasterPitch", 1f);
                gameplayAudioSFX.volume = previousGameplayAudioSFXVol;//Set back to previous audio clip volume
            }
            
        }

        public void StopMusic() {
            audioSource.Stop();
        }

        /// <summary>
        /// Read by WaitForFirstSongEnd and PlayCarMotorSoundCoroutine, which start clips that would
        /// otherwise be heard during a pause; only PauseAllSounds sets it.
        /// </summary>
        public bool allSoundsPaused;
        
       

        /// <summary>
        /// Pause and UnPause keep each source's position, so resumed clips continue where they
        /// stopped.
        /// </summary>
        public void PauseAllSounds (bool isOn) {
            allSoundsPaused = isOn;
            if (isOn) {
                if (GameController.instance.isChapterMode) {
                    zdgGameController.chapterController.PauseParticleSFXSounds(true);//Pause any particle SFX for chapter. 
                }
                gameplayAudioSFX.Pause();
                playerAudioSource.Pause();
                audioSource.Pause();
                heliCamAudioSource.Pause();
            } else {
                if (GameController.instance.isChapterMode) {
                    zdgGameController.chapterController.PauseParticleSFXSounds(false);//Resume playing particle sfx sounds as part of chapter 
                }
                gameplayAudioSFX.UnPause();
                playerAudioSource.UnPause();
                audioSource.UnPause();
                heliCamAudioSource.UnPause();
            }
            
        }

        /// <summary>
        /// Leaves allSoundsPaused and the music source untouched, so the music keeps playing and
        /// the coroutines don't pause anything again.
        /// </summary>
        public void PauseAllSoundsExceptMusic(bool isOn) {
            if (isOn) {
                if (GameController.instance.isChapterMode) {
                    zdgGameController.chapterController.PauseParticleSFXSounds(true);//Pause any particle SFX for chapter. 
                }
                gameplayAudioSFX.Pause();
                playerAudioSource.Pause();
                heliCamAudioSource.Pause();
            } else {
                if (GameController.instance.isChapterMode) {
                    zdgGameController.chapterController.PauseParticleSFXSounds(false);//Resume playing particle sfx sounds as part of chapter 
                }
                gameplayAudioSFX.UnPause();
                playerAudioSource.UnPause();
                heliCamAudioSource.UnPause();
            }
        }
        
        /// <summary>
        /// Here the flag means sound on: true unmutes music, effects, car and particle sounds, and
        /// false mutes them. The heli source is not changed.
        /// </summary>
        public void MuteAllSounds (bool isOn) {
            audioSource.mute = !isOn;
            gameplayAudioSFX.mute = !isOn;
            playerAudioSource.mute = !isOn;
            if (GameController.instance.isChapterMode) {
                zdgGameController.chapterController.MuteParticleSFXSounds(!isOn);
            }
            
        }

        /// <summary>
        /// Here the flag means muted, the opposite of MuteAllSounds.
        /// </summary>
        public void MuteMusic (bool isOn) {
            audioSource.mute = isOn;
        }

        /// <summary>
        /// True mutes the effects, the car and the chapter particles; the music source is left
        /// alone.
        /// </summary>
        public void MuteSFX (bool isOn) {
            gameplayAudioSFX.mute = isOn;
            playerAudioSource.mute = isOn;
            if (GameController.instance.isChapterMode) {
                zdgGameController.chapterController.MuteParticleSFXSounds(isOn);
            }
        }

        public void StopSFX() {
            gameplayAudioSFX.Stop();
        }

        public void StopPlayerAudioSource() {
            // Stopping the coroutine by name first keeps a pending gears-to-motor switch from
            // replacing a clip set just after this call.
            StopCoroutine("PlayCarMotorSoundCoroutine");
            playerAudioSource.Stop();
        }

        public void PlayCarMotorSound() {
            StartCoroutine("PlayCarMotorSoundCoroutine");
        }

        /// <summary>
        /// The gears play once and then the motor loops. Looping stays on afterwards, which is why
        /// the one-off clip methods below set it back to false.
        /// </summary>
        private IEnumerator PlayCarMotorSoundCoroutine() {
            playerAudioSource.clip = gearsClip;
            playerAudioSource.Play();
            yield return new WaitForSeconds(gearsClip.length);

            playerAudioSource.clip = motorClip;
            playerAudioSource.loop = true;
            playerAudioSource.Play();

            //Pause player audio if needed if we are muting all sounds.
            if (allSoundsPaused) {
                playerAudioSource.Pause();
            }
        }

        /// <summary>
        /// Each of these three one-off clips stops the motor sequence, clears the loop flag left by
        /// the motor and plays at full volume.
        /// </summary>
        public void PlayFlatTireClip() {
            StopPlayerAudioSource();

            playerAudioSource.clip = flatTireClip;
            playerAudioSource.loop = false;
            playerAudioSource.volume = 1.0f;
            playerAudioSource.Play();
        }

        public void PlayOutOfFuelClip() {
            StopPlayerAudioSource();

            playerAudioSource.clip = outOfFuelClip;
            playerAudioSource.loop = false;
            playerAudioSource.volume = 1.0f;
            playerAudioSource.Play();
        }

        public void PlayFailedEngineClip() {
            StopPlayerAudioSource();

            playerAudioSource.clip = failedEngineClip;
            playerAudioSource.loop = false;
            playerAudioSource.volume = 1.0f;
            playerAudioSource.Play();
        }

        /// <summary>
        /// Undoes PlayHeliSounds; outside chapter mode only the two mutes change.
        /// </summary>
        public void PlayRegularSounds() {

            if (GameController.instance.isChapterMode) {
                heliCamAudioSource.Stop();
                zdgGameController.chapterController.MuteParticleSFXSounds(false);//Resume playing particle sfx sounds as part of chapter
            }
            gameplayAudioSFX.mute = false;
            playerAudioSource.mute = false;
        }

        public void PlayHeliSounds() {
            if (GameController.instance.isChapterMode) {
                zdgGameController.chapterController.MuteParticleSFXSounds (true);//Mute any particle SFX for chapter. 
                heliCamAudioSource.clip = heliAudioClip;
                // Starts the heli clip 0.7 seconds in.
                heliCamAudioSource.time = 0.7f;
                heliCamAudioSource.Play();

            }
            gameplayAudioSFX.mute = true;
            playerAudioSource.mute = true;
        }

        public void PlayResultsSfxClip() {
            gameplayAudioSFX.PlayOneShot(resultsSfxClip);
        }

        public void PlayResultBarSfxClip() {
            gameplayAudioSFX.PlayOneShot(resultBarSfxClip);
        }

        public void PlayResultCounterSfxClip() {
            gameplayAudioSFX.PlayOneShot(resultCounterSfxClip);
        }

        public void PlayHighScoreStampClip() {
            gameplayAudioSFX.PlayOneShot(highScoreStampClip);
        }

        public void PlayBarrelExplodeClip() {
            gameplayAudioSFX.PlayOneShot(barrelExplodeClip);
        }

        public void PlayRockExplodeClip() {
            gameplayAudioSFX.PlayOneShot(rockExplodeClip);
        }

        public void PlayTreeExplodeClip() {
            gameplayAudioSFX.PlayOneShot(treeExplodeClip);
        }

        public void PlaySandClip() {
            gameplayAudioSFX.PlayOneShot(sandClip);
        }

        public void PlayZombieExplodeClip() {
            // Integer Random.Range(1, 100) gives 1 to 99, so values 1 to 49 (49 in 99) choose the
            // voiced coroutine, and the rest play a hit sound only.
            if (UnityEngine.Random.Range(1,100) < 50) {
                StartCoroutine("PlayZombieExplodeClipCoroutine");
            } else {
                gameplayAudioSFX.PlayOneShot(zombieHitSounds[UnityEngine.Random.Range(0,zombieHitSounds.Length)]);
            }
        }

        private IEnumerator PlayZombieExplodeClipCoroutine() {
            int randRareZombieSoundsIndex = 0;
            // Draws of 1 to 14 (14 in 99) use the long voice at index 0, and the others use a
            // short voice from 1 to 4.
            if (UnityEngine.Random.Range(1,100) < 15) {
                randRareZombieSoundsIndex = (longSoundIndexes[UnityEngine.Random.Range(0, longSoundIndexes.Count)]);
            } else {
                randRareZombieSoundsIndex = (shortSoundIndexes[UnityEngine.Random.Range(0, shortSoundIndexes.Count)]);
            }
            gameplayAudioSFX.PlayOneShot(zombieVoiceSounds[randRareZombieSoundsIndex]);

            // The hit sound starts 0.1 seconds after the voice, so the two starts are heard
            // separately.
            yield return new WaitForSeconds(0.1f);
            gameplayAudioSFX.PlayOneShot(zombieHitSounds[UnityEngine.Random.Range(0,zombieHitSounds.Length)]);
        }

        public void PlayPlayerExplodeClip() {
            gameplayAudioSFX.PlayOneShot(playerExplodeClip);
        }

        public void PlayPickupEffectClip() {
            gameplayAudioSFX.PlayOneShot(pickupEffectClip);
        }

        public void PlayAdrenalineModeTransitionClip() {
            gameplayAudioSFX.PlayOneShot(adrenalineModeTransitionClip);
        }

        public void PlayMoneyMultiplierChangeClip() {
            gameplayAudioSFX.PlayOneShot(moneyMultiplierChangeClip);
        }
    }
}
