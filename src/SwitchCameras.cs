/*
 * Swaps from one camera to another when any collider enters this trigger, unless the tires have
 * blown; the collider's tag is not checked.
 */
using UnityEngine;

namespace ZombDrive
{
    public class SwitchCameras : MonoBehaviour
    {
        public ZDGGameController zdgGameController;
        public GameObject uiCamera;
        public Camera camerasFrom;
        public Camera camerasTo;


        void OnTriggerEnter(Collider other) // when others (player)collider does something
        {
            if (!zdgGameController.tiresBlowed) {
                camerasFrom.gameObject.SetActive(false);
                camerasTo.gameObject.SetActive(true);
            }
        }
    }
}
