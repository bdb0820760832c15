/*
 * Turns the particle container on or off, as isOn says, when the player enters the trigger, so one
 * trigger can start the effects and a later one stop them.
 */
using UnityEngine;

namespace ZombDrive
{
    public class ParticlesTrigger : MonoBehaviour
    {
        public GameObject particlesContainer;
        public bool isOn; 

        void OnTriggerEnter(Collider other) // when others (player)collider does something
        {
            if (other.gameObject.CompareTag("Player"))
            {
                particlesContainer.SetActive(isOn);
            }
        }
    }
}
