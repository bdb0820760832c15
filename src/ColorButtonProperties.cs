/*
 * Holds a color button's name, unlock method and lock state, and on Start shows the LockedImage
 * child only while isLocked is set.
 */
using UnityEngine;

namespace ZombDrive
{
    public class ColorButtonProperties : MonoBehaviour
    {
        public enum UnlockMethod
        {
            FBLike,
            HitZombies
        }

        public string colorName;
        public UnlockMethod unlockMethod;
        public bool isLocked;


        void Start()
        {
            gameObject.transform.Find("LockedImage").gameObject.SetActive(isLocked);
        }      
    }
}
