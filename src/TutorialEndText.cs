/*
 * After each enable, waits one second, then allows the zombie-kill text and hides this object;
 * enabling it again restarts the one-second timer.
 */
using UnityEngine;

namespace ZombDrive
{
    public class TutorialEndText : MonoBehaviour
    {
        public ZDGGameController zdgGameController;

        void OnEnable()
        {
            CancelInvoke("DisableMyself");
            Invoke("DisableMyself", 1f);
        }

        void DisableMyself()
        {
            zdgGameController.allowZombKillText = true;
            gameObject.SetActive(false);
        }
    }
}
