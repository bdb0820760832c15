/*
 * Drives the pause screen. On Start it sets the sound button from the saved music and sfx flags
 * and fills the help list with one text per tip string; ToggleSound flips that state, passes it to
 * the gameplay music and writes it back to both flags.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
    public class PauseUIController : MonoBehaviour
    {
        public ZDGGameController zdgGameController;
        public GameObject toggleSoundButton;
        public Transform helpLinesScrollViewContent;
        public GameObject helpLineTextPrefab;

        bool soundOn;

        private void Start()
        {
            // Sound counts as on if either music or sfx is on, so this one button stands for both
            // settings.
            if (GameController.instance.musicOn || GameController.instance.sfxOn) {
                // This relies on child objects named exactly ImageOn and ImageOff under the
                // button.
                toggleSoundButton.transform.Find("ImageOn").gameObject.SetActive(true);
                toggleSoundButton.transform.Find("ImageOff").gameObject.SetActive(false);
                soundOn = true;
            } else {
                toggleSoundButton.transform.Find("ImageOn").gameObject.SetActive(false);
                toggleSoundButton.transform.Find("ImageOff").gameObject.SetActive(true);
                soundOn = false;
            }

            foreach (var item in GameController.instance.tipsTexts) {
                // Each line is instantiated under the scroll content, so the layout places the
                // lines in the order of the tips collection.
                GameObject helpLineText = Instantiate(helpLineTextPrefab, helpLinesScrollViewContent);
                helpLineText.GetComponent<Text>().text = item;
            }
        }

        public void ToggleSound()
        {
            soundOn = !soundOn;

            // The new state is passed after the flip, so the music controller gets the value the
            // button is about to show.
            zdgGameController.gameplayMusic.MuteAllSounds(soundOn);

            if (soundOn) {
                toggleSoundButton.transform.Find("ImageOn").gameObject.SetActive(true);
                toggleSoundButton.transform.Find("ImageOff").gameObject.SetActive(false);
            } else {
                toggleSoundButton.transform.Find("ImageOn").gameObject.SetActive(false);
                toggleSoundButton.transform.Find("ImageOff").gameObject.SetActive(true);
            }

            // Both flags receive the same value, so after a toggle music and sfx always agree.
            GameController.instance.musicOn = soundOn;
            GameController.instance.sfxOn = soundOn;
        }
    }
}
