/*
 * After DisableLayer is called, fades the image from the alpha it had at Start down to zero over
 * two seconds, ticking every 0.05 s, and then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
	public class DustLayerController : MonoBehaviour
	{
		private Image img;
		private bool isLerping;
		private float startedLerpingTime;
		private float startAlphaValue;

		private void Start()
		{
			this.img = GetComponent<Image>();
			this.startAlphaValue = this.img.color.a;
		}

		public void DisableLayer()
		{
			this.isLerping = true;
			this.startedLerpingTime = Time.time;
			InvokeRepeating("LerpMovement", 0.05f, 0.05f);
		}

		private void LerpMovement()
		{
			if (this.isLerping)
			{
				float timeSinceStarted = Time.time - this.startedLerpingTime;
				// Lerp clamps at 1, so one second in gives half the starting alpha; on the tick
				// after completion the object is deactivated and the invoke is cancelled.
				float percentageComplete = timeSinceStarted / 2f;
				this.img.color = Color.Lerp(new Color(this.img.color.r, this.img.color.g, this.img.color.b, this.startAlphaValue), new Color(this.img.color.r, this.img.color.g, this.img.color.b, 0f), percentageComplete);
				if (percentageComplete >= 1f)
				{
					this.isLerping = false;
				}
			}
			else
			{
				gameObject.SetActive(false);
				CancelInvoke();
			}
		}
	}
}
