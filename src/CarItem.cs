using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
    /// <summary>
    /// A car tile in the garage slider; its button hands the tile to MainMenuUIController.ClickOnCar.
    /// States: 1 owned, 2 no action, 3 buyable for price, 4 locked until the first chapter is done.
    /// </summary>
    public class CarItem : MonoBehaviour
    {
        public string carId;
        public int price;
        public string carForChapterName;
        [System.NonSerialized] public int state;

        public void SetState(int newState)
        {
            state = newState;
            transform.Find("LockedImage").gameObject.SetActive(state == 4);
            transform.Find("PricePanel").gameObject.SetActive(state == 3);
            transform.Find("PricePanel/Text").GetComponent<Text>().text = price.ToString();
        }
    }
}
