/*
 * Plays one gameplay sound when the object starts. It finds the object tagged "Sound" and calls
 * the GameplayMusic method that matches the chosen soundToPlay value.
 */
using UnityEngine;

/// <summary>
/// This script is used to play audio clips on objects
/// </summary>
namespace ZombDrive {
	public class ZDGPlaySound : MonoBehaviour {
		// The list of sounds that can be played
		public enum SoundToPlay {BarrelExplode, RockExplode, TreeExplode, ZombieExplode, PlayerExplode, PickupEffect, Sand}
		/// <summary>
		/// Set in the Inspector; each value selects exactly one Play...Clip call in Start.
		/// </summary>
		public SoundToPlay soundToPlay;
	
		public void Start () {
			// Every case looks up the "Sound" tag again, so an object with that tag and a
			// GameplayMusic component must exist before this starts; the clip plays once.
			switch (soundToPlay)
			{
				case SoundToPlay.BarrelExplode : GameObject.FindGameObjectWithTag("Sound").GetComponent<GameplayMusic>().PlayBarrelExplodeClip();
					break;
				case SoundToPlay.RockExplode : GameObject.FindGameObjectWithTag("Sound").GetComponent<GameplayMusic>().PlayRockExplodeClip();
					break;
				case SoundToPlay.TreeExplode : GameObject.FindGameObjectWithTag("Sound").GetComponent<GameplayMusic>().PlayTreeExplodeClip();
					break;
				case SoundToPlay.ZombieExplode : GameObject.FindGameObjectWithTag("Sound").GetComponent<GameplayMusic>().PlayZombieExplodeClip();
					break;
				case SoundToPlay.PlayerExplode : GameObject.FindGameObjectWithTag("Sound").GetComponent<GameplayMusic>().PlayPlayerExplodeClip();
					break;
				case SoundToPlay.PickupEffect : GameObject.FindGameObjectWithTag("Sound").GetComponent<GameplayMusic>().PlayPickupEffectClip();
					break;
				case SoundToPlay.Sand : GameObject.FindGameObjectWithTag("Sound").GetComponent<GameplayMusic>().PlaySandClip();
					break;
			}
		}
	}
}
