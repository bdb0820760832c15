/*
 * Pages a row of menu items horizontally: the pointer drags the Content child directly, a release
 * after more than 100 units of travel moves the target one page (page k sits at x = -k *
 * unitLength), clamped to the pages counted in OnEnable, and Update eases the content toward that
 * target. The page index is mirrored in GameController.instance.menuSliderSelectedPosition, and a
 * drag under 15 pixels counts as a tap on the pressed Button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZombDrive
{
    public class ChaptersSlider : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform contentRectTransform;
        public MainMenuUIController mainMenuUIController;
        public string positionChangeCallback;
        public float unitLength = 900f;

        private RectTransform contentTransform;
        private float offsetX;
        private bool isDragging;
        private Vector2 startContentTransformPos;
        private Vector2 endContentTransformPos;
        /// <summary>
        /// Sum of unitLength over active pages; with three pages of 900 it is 2700, so the valid
        /// targets are 0, -900 and -1800.
        /// </summary>
        private float totalLength;
        private Vector2 dragStartPos;
        private Vector2 destinationPos = Vector2.zero;
        private List<Transform> contentItems = new List<Transform>();

        void OnEnable()
        {
            contentTransform = transform.Find("Content").GetComponent<RectTransform>();

            contentItems.Clear();
            totalLength = 0f;

            foreach (Transform child in transform.Find("Content"))
            {
                if (child.gameObject.activeInHierarchy)
                {
                    contentItems.Add(child);
                    totalLength += unitLength;
                }

            }
        }

        public void SetSelectedPosition(int selectedPositionParam)
        {
            // Snaps at once with no easing, and sets the easing target too so Update does not pull
            // it back; position 2 with a unitLength of 900 gives x = -1800.
            contentRectTransform.anchoredPosition = destinationPos = new Vector2(unitLength * selectedPositionParam * -1, 0f);
            mainMenuUIController.SendMessage(positionChangeCallback);
        }

        void Update()
        {
            if (!isDragging)
            {
                // Moves a fixed fraction of the remaining gap each frame (0.05 at 60 fps), so the
                // motion slows as it nears the target and never overshoots.
                contentTransform.anchoredPosition = Vector2.Lerp(contentTransform.anchoredPosition, destinationPos, Time.deltaTime * 3f);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragStartPos = eventData.position;
            startContentTransformPos = contentTransform.anchoredPosition;
            // Keeping the gap between content x and pointer x lets OnDrag move the content by
            // exactly the pointer's horizontal travel.
            offsetX = contentTransform.anchoredPosition.x - Input.mousePosition.x;
            isDragging = true;
        }
        public void OnDrag(PointerEventData eventData)
        {
            if (isDragging)
            {
                contentTransform.anchoredPosition = new Vector2(offsetX + Input.mousePosition.x, contentTransform.anchoredPosition.y);
            }
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            if (isDragging)
            {
                endContentTransformPos = contentTransform.anchoredPosition;

                if (endContentTransformPos.x < startContentTransformPos.x && Vector3.Distance(startContentTransformPos, endContentTransformPos) > 100)
                {
                    destinationPos = new Vector2(destinationPos.x - unitLength, 0f);
                    GameController.instance.menuSliderSelectedPosition++;
                }

                if (endContentTransformPos.x > startContentTransformPos.x && Vector3.Distance(startContentTransformPos, endContentTransformPos) > 100)
                {
                    destinationPos = new Vector2(destinationPos.x + unitLength, 0f);
                    GameController.instance.menuSliderSelectedPosition--;
                }

                // Clamps past either end: swiping right on page 0 gives 900 and is reset to 0, and
                // with three pages swiping left from -1800 gives -2700 and is set back to -1800,
                // index 2.
                if (destinationPos.x >= unitLength)
                {
                    destinationPos = new Vector2(0, 0);
                    GameController.instance.menuSliderSelectedPosition = 0;
                }

                if (destinationPos.x <= -totalLength)
                {
                    destinationPos = new Vector2(-totalLength + unitLength, 0);
                    GameController.instance.menuSliderSelectedPosition = contentItems.Count - 1;
                }

                float drag = Vector2.Distance(dragStartPos, eventData.position);

                if (drag < 15f) // click instead of swipe
                {
                    GameObject pressedObject = eventData.pointerPressRaycast.gameObject;
                    Button pressedButton = pressedObject != null ? pressedObject.GetComponent<Button>() : null;
                    if (pressedButton != null)
                    {
                        pressedButton.onClick.Invoke();
                    }
                }
            }

            isDragging = false;
        }
    }
}
