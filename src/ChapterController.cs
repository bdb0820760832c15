/*
 * Base chapter controller whose particle-sound pause and mute hooks do nothing unless a subclass
 * overrides them.
 */
using UnityEngine;

namespace ZombDrive
{
	public class ChapterController : MonoBehaviour {

		public ChapterController() {
		}

		public virtual void PauseParticleSFXSounds(bool isOn){
		}

		public virtual void MuteParticleSFXSounds(bool isOn){
		}

	}

}
