/*
 * Plays the assigned clip through the AudioSFX component whenever enabled.
 */
using UnityEngine;

namespace ZombDrive
{
    public class PlaySound : MonoBehaviour
    {
        public AudioClip clip;
        public AudioSFX audioSFX;

        void OnEnable()
        {
            audioSFX.PlaySoundByLoading(clip);
        }
    }
}
