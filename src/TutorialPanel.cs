using UnityEngine;

namespace ZombDrive
{
    /// <summary>
    /// A tutorial panel. It is activeInSystem from when it is shown until Hide, which slides its
    /// "Content" away; MoveInObject then deactivates the panel.
    /// </summary>
    public class TutorialPanel : MonoBehaviour
    {
        [System.NonSerialized] public bool activeInSystem;

        void OnEnable()
        {
            activeInSystem = true;
        }

        public void Hide()
        {
            activeInSystem = false;
            transform.Find("Content").GetComponent<MoveInObject>().Hide();
        }
    }
}
