/*
 * Enables the glitch effect analogGlitchStartTime seconds after Start and loads the IntroMenu
 * scene half a second after the length of logoPlaySound's clip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Kino;

namespace ZombDrive
{
    public class IntroUIController : MonoBehaviour
    {
        public AnalogGlitch analogGlitch;
        public PlaySound logoPlaySound;
        public float analogGlitchStartTime = 1f;

        private AudioClip logoSoundClip;
     
        void Start()
        {
            logoSoundClip = logoPlaySound.clip;
            Invoke("StartGlitchEffect", analogGlitchStartTime);
            // With a 3 second clip the scene loads at 3.5 seconds, independent of when the glitch
            // starts.
            Invoke("LoadScene", logoSoundClip.length + 0.5f);
        }

        void StartGlitchEffect()
        {
            analogGlitch.enabled = true;
        }

        void LoadScene()
        {
            SceneManager.LoadScene("IntroMenu");
        }
    }
}
