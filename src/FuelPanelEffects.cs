/*
 * Each frame, sets the fuel fill to one colour when it is under 10% full and another colour
 * otherwise; while the fuel is low it also pulses the fuel icon's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
	public class FuelPanelEffects : MonoBehaviour
	{
		public float fuelSliderPulseSpeed;
		public float fuelSliderPulseTransparency;
		private Image fuelSliderFillImage;
		private Image fuelIconImage;

		private void Start()
		{
			// Both children are looked up by path and must exist under this object.
			this.fuelSliderFillImage = transform.Find("FuelSlider/Fill").GetComponent<Image>();
			this.fuelIconImage = transform.Find("Image").GetComponent<Image>();
		}

		private void Update()
		{
			if (this.fuelSliderFillImage.fillAmount < 0.1f)
			{
				this.fuelSliderFillImage.color = new Color32(211, 84, 0, 200);
				// The sine is mapped to the range 0 to 1, so the icon's alpha swings between 1 and
				// fuelSliderPulseTransparency with a period of 2π / fuelSliderPulseSpeed seconds.
				float pulse = (Mathf.Sin(Time.time * this.fuelSliderPulseSpeed) + 1) / 2;
				this.fuelIconImage.color = Color.Lerp(new Color(this.fuelIconImage.color.r, this.fuelIconImage.color.g, this.fuelIconImage.color.b, 1f), new Color(this.fuelIconImage.color.r, this.fuelIconImage.color.g, this.fuelIconImage.color.b, this.fuelSliderPulseTransparency), pulse);
			}
			else
			{
				this.fuelSliderFillImage.color = new Color32(171, 20, 15, 200);
			}
		}
	}
}
