/*
 * Each frame, sets the damage slider's fill to one colour when it is under 20% full and another
 * colour otherwise; the DamageSlider/Fill child is found once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
	public class DamagePanelEffects : MonoBehaviour
	{
		private Image damageSliderFillImage;

		private void Start()
		{
			this.damageSliderFillImage = transform.Find("DamageSlider/Fill").GetComponent<Image>();
		}

		private void Update()
		{
			if (this.damageSliderFillImage.fillAmount < 0.2f)
			{
				this.damageSliderFillImage.color = new Color32(217, 30, 24, 200);
			}
			else
			{
				this.damageSliderFillImage.color = new Color32(18, 87, 45, 200);
			}
		}
	}
}
