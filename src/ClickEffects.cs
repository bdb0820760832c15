/*
 * Tracks whether the pointer is held on this UI element, set on pointer down and cleared on
 * pointer up; Update reads that flag with makeOpaqueOnClick each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZombDrive
{
    public class ClickEffects : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool makeOpaqueOnClick;

        private bool isPressed;

        void Start()
        {

        }

        void Update()
        {
            if (isPressed)
            {
                if (makeOpaqueOnClick)
                {
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }
    }
}
