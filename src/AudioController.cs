using UnityEngine;

namespace ZombDrive
{
    /// <summary>
    /// The menu music player: one looping clip at a time on the AudioSource of its own object.
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        public void PlaySoundByLoading(AudioClip clip)
        {
            AudioSource musicSource = GetComponent<AudioSource>();
            musicSource.loop = true;
            musicSource.clip = clip;
            musicSource.Play();
        }
    }
}
