using GoogleMobileAds.Api;
using UnityEngine;

namespace ZombDrive
{
    /// <summary>
    /// Interstitial ads through Google AdMob: one is loaded ahead, shown on request, and the next one
    /// is loaded.
    /// </summary>
    public class AdmobManager : MonoBehaviour
    {
        public string interstitialAdUnitId = "interstitial";

        private InterstitialAd interstitial;

        void Start()
        {
            RequestInterstitial();
        }

        void RequestInterstitial()
        {
            interstitial = new InterstitialAd(interstitialAdUnitId);
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }

        public void ShowIntersitialAd()
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
            RequestInterstitial();
        }
    }
}
