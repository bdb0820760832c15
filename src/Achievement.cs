using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
    /// <summary>
    /// One row of the achievements list. Its collect button is usable once the player has reached
    /// the achievement; collecting credits the reward, marks it collected and refreshes the menu.
    /// </summary>
    public class Achievement : MonoBehaviour
    {
        public int achievementId;
        public string type;
        public string achievementText;
        public int achievementCondition;
        public int rewardAmount;

        void Start()
        {
            transform.Find("Text").GetComponent<Text>().text = achievementText;
            transform.Find("RewardText").GetComponent<Text>().text = rewardAmount.ToString();
            transform.Find("CollectButton").GetComponent<Button>().onClick.AddListener(Collect);
        }

        public void SetAbleToCollect(bool ableToCollect)
        {
            transform.Find("CollectButton").GetComponent<Button>().interactable = ableToCollect;
        }

        void Collect()
        {
            MainMenuUIController mainMenuUIController = transform.root.GetComponent<MainMenuUIController>();

            GameController.instance.zombBucks += rewardAmount;
            GameController.instance.SetAchievementCollected(achievementId);

            mainMenuUIController.RefreshAcievementCountImage();
            mainMenuUIController.SetMoneyCountText();
            mainMenuUIController.RefreshFBStatsZombBucksText();
            mainMenuUIController.ShowAchievementsPanel();
        }
    }
}
