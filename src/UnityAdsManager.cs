/*
 * Each public entry point hands ShowRewardedAd a callback for the ad's result. ShowRewardedAd
 * waits for GameController's connection check, then shows the network error, the no-ads message or
 * the ad itself, and Unity Ads calls the callback with the outcome once the ad closes. The two
 * gift callbacks share one reward amount on GameController and differ only in the panel they open.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace ZombDrive
{
    /// <summary>
    /// Rewarded videos through Unity Ads for the doubled gift, the doubled-again gift and free zomb
    /// bucks. The connection to the game server is checked first.
    /// </summary>
    public class UnityAdsManager : MonoBehaviour
    {
        public MainMenuUIController mainMenuUIController;
        /// <summary>
        /// The placement id passed to both Advertisement.IsReady and Advertisement.Show, so both
        /// calls ask about the same placement.
        /// </summary>
        public string rewardedVideoPlacementId = "rewardedVideo";

        public void ShowRewardedAdForDoubledGift()
        {
            ShowRewardedAd(result => OpenDoubledGiftPanel(result, mainMenuUIController.giftDoubledPanel));
        }

        public void ShowRewardedAdForDoubledAgainGift()
        {
            ShowRewardedAd(result => OpenDoubledGiftPanel(result, mainMenuUIController.giftDoubledAgainPanel));
        }

        public void ShowFreeZombBucksRewardedAd()
        {
            // Free bucks are collected only when the ad finished; a skipped or failed ad gives
            // nothing.
            ShowRewardedAd(result =>
            {
                if (result == ShowResult.Finished)
                {
                    mainMenuUIController.CollectFreeZombBucks();
                }
            });
        }

        void ShowRewardedAd(Action<ShowResult> resultCallback)
        {
            // Nothing happens until the connection check calls back, and each branch then gives
            // the player something visible.
            GameController.instance.CheckInternetConnection((isConnected) =>
            {
                if (!isConnected)
                {
                    mainMenuUIController.ShowNetworkError();
                }
                else if (!Advertisement.IsReady(rewardedVideoPlacementId))
                {
                    mainMenuUIController.ShowMessage(GameController.instance.noAdsMessage);
                }
                else
                {
                    // The resultCallback runs when the ad closes, not during this call.
                    Advertisement.Show(rewardedVideoPlacementId, new ShowOptions { resultCallback = resultCallback });
                }
            });
        }

        /// <summary>
        /// A watched ad doubles the gift; the doubled panel offers doubling once more.
        /// </summary>
        void OpenDoubledGiftPanel(ShowResult result, GameObject panel)
        {
            // A skipped or failed ad stops here, leaving the amount unchanged and no panel open.
            if (result != ShowResult.Finished)
                return;

            // Doubles in place, so watching again from the doubled panel gives four times the
            // first amount: 25 becomes 50, then 100.
            GameController.instance.randomCalculatedZombBucksRewardAmount *= 2;
            // Only the first doubled panel gets its DoubleAgainButton made interactable.
            if (panel == mainMenuUIController.giftDoubledPanel)
            {
                panel.transform.Find("DoubleAgainButton").GetComponent<Button>().interactable = true;
            }
            panel.SetActive(true);
            // The text is written after the doubling, so it shows the new amount.
            panel.transform.Find("Image/Text").GetComponent<Text>().text = Convert.ToString(GameController.instance.randomCalculatedZombBucksRewardAmount);
        }
    }
}
