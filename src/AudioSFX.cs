using UnityEngine;

namespace ZombDrive
{
    /// <summary>
    /// Plays sound effects on the AudioSource of its own object.
    /// </summary>
    public class AudioSFX : MonoBehaviour
    {
        public void PlaySound(AudioClip clip)
        {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }

        /// <summary>
        /// Loads the clip into the source, replacing what it played, and plays it from the start.
        /// </summary>
        public void PlaySoundByLoading(AudioClip clip)
        {
            AudioSource audioSource = GetComponent<AudioSource>();
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}
