/*
 * Switches the soundscape when the player enters. With playThisOne true it sets isHeliView and
 * plays the heli sounds; with false it clears isHeliView and plays the regular sounds.
 */
using UnityEngine;

namespace ZombDrive
{
    public class PlaySoundInPlayersPlace : MonoBehaviour
    {
        public ZDGGameController zdgGameController;
        public bool playThisOne;

        void OnTriggerEnter(Collider other) // when others (player)collider does something
        {
            if (other.gameObject.CompareTag("Player")) {
                if (playThisOne)
                {
                    zdgGameController.isHeliView = true;
                    zdgGameController.gameplayMusic.PlayHeliSounds();
                }
                else
                {
                    zdgGameController.isHeliView = false;
                    zdgGameController.gameplayMusic.PlayRegularSounds();
                }
            }
        }
    }
}
