using UnityEngine;
using UnityEngine.EventSystems;

namespace ZombDrive
{
    /// <summary>
    /// The garage's car carousel, beside ChaptersSlider: each car tile of
    /// MainMenuUIController.carItems is a page, at the place SetCarItems laid it out. A swipe pages to
    /// the next or previous car, stores the page in GameController.carsSliderSelectedPosition and
    /// lets the controller select that car.
    /// </summary>
    public class CarsSlider : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public MainMenuUIController mainMenuUIController;
        [System.NonSerialized] public bool allowDrag = true;

        private Vector2 destinationPos = Vector2.zero;
        private float dragStartX;
        private bool isDragging;

        private RectTransform Content()
        {
            return transform.Find("Content").GetComponent<RectTransform>();
        }

        private Vector2 PagePosition(int page)
        {
            return new Vector2(-mainMenuUIController.carItems[page].GetComponent<RectTransform>().anchoredPosition.x, 0f);
        }

        /// <summary>
        /// Snaps to the page at once, as ChaptersSlider does, and lets the controller select its car.
        /// </summary>
        public void SetSelectedPosition(int selectedPositionParam)
        {
            Content().anchoredPosition = destinationPos = PagePosition(selectedPositionParam);
            mainMenuUIController.GarageSliderValueChange();
        }

        void Update()
        {
            if (!isDragging)
            {
                Content().anchoredPosition = Vector2.Lerp(Content().anchoredPosition, destinationPos, Time.deltaTime * 3f);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDragging = allowDrag;
            dragStartX = eventData.position.x;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (isDragging)
            {
                Content().anchoredPosition = new Vector2(destinationPos.x + eventData.position.x - dragStartX, 0f);
            }
        }

        /// <summary>
        /// A swipe of 100 units or less changes nothing; a longer one moves one page, within the cars.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            float drag = eventData.position.x - dragStartX;
            int page = GameController.instance.carsSliderSelectedPosition + (drag < 0 ? 1 : -1);

            if (isDragging && System.Math.Abs(drag) > 100 && page >= 0 && page < mainMenuUIController.carItems.Length)
            {
                GameController.instance.carsSliderSelectedPosition = page;
                destinationPos = PagePosition(page);
                mainMenuUIController.GarageSliderValueChange();
            }

            isDragging = false;
        }
    }
}
