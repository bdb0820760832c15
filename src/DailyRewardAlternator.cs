/*
 * Flips a reward tile between two faces every second: the Text, Image and PriceText children
 * together, or the ClaimNowText child alone.
 */
using UnityEngine;

namespace ZombDrive
{
    public class DailyRewardAlternator : MonoBehaviour
    {

        private int showingSide;
        private GameObject text;
        private GameObject image;
        private GameObject priceText;
        private GameObject claimNowText;

        void OnEnable()
        {
            text = transform.Find("Text").gameObject;
            image = transform.Find("Image").gameObject;
            priceText = transform.Find("PriceText").gameObject;
            claimNowText = transform.Find("ClaimNowText").gameObject;

            // Runs immediately at 0 seconds, so side 1 (details) shows first. The repeat of an
            // earlier enable is cancelled first, so only one runs.
            CancelInvoke("RotateSides");
            InvokeRepeating("RotateSides", 0f, 1f);
        }

        /// <summary>
        /// showingSide starts at 0, so the first call shows the details face; each call shows the
        /// face opposite to the one recorded. Children are looked up in OnEnable, so they must
        /// exist under these exact names.
        /// </summary>
        void RotateSides()
        {
            if (showingSide == 0)
            {
                showingSide = 1;
                text.SetActive(true);
                image.SetActive(true);
                priceText.SetActive(true);
                claimNowText.SetActive(false);
            }
            else
            {
                showingSide = 0;
                text.SetActive(false);
                image.SetActive(false);
                priceText.SetActive(false);
                claimNowText.SetActive(true);
            }
        }
    }
}
