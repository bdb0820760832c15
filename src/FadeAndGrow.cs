/*
 * Runs a pulse on the image: it grows by pulseAmplitude while its alpha rises from 0.4 to 1 over
 * pulseSpeed seconds, then fades to zero in 0.1 s. It then resets itself, activates other, and
 * deactivates. LerpMovement and FadeOut hand over to each other through InvokeRepeating at 0.05 s
 * ticks, and each uses its own flag and start time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
	public class FadeAndGrow : MonoBehaviour
	{
		public float pulseSpeed;
		public float pulseAmplitude;
		private float minX;
		private float minY;
		private float maxX;
		private float maxY;
		private Vector3 initialScale;
		private bool isLerping;
		private float startedLerpingTime;
		private Image img;
		public GameObject other;
		private bool isLerping2;
		private float startedLerpingTime2;

		private void Awake()
		{
			this.img = GetComponent<Image>();
			this.img.color = new Color(this.img.color.r, this.img.color.g, this.img.color.b, 0.4f);
			initialScale = transform.localScale;
			this.minX = transform.localScale.x;
			this.minY = transform.localScale.y;
			// Growth is added on both axes; for example, a scale of 1 with an amplitude of 0.2
			// grows to 1.2.
			this.maxX = transform.localScale.x + pulseAmplitude;
			this.maxY = transform.localScale.y + pulseAmplitude;
		}

		private void OnEnable()
		{
			this.isLerping = true;
			this.startedLerpingTime = Time.time;
			// Clears any leftover invokes, including the LerpMovement that FadeOut schedules just
			// before deactivating, so only one chain runs at a time.
			CancelInvoke();
			InvokeRepeating("LerpMovement", 0.05f, 0.05f);
		}

		private void LerpMovement()
		{
			if (this.isLerping)
			{
				float timeSinceStarted = Time.time - this.startedLerpingTime;
				float percentageComplete = timeSinceStarted / this.pulseSpeed;
				this.img.color = Color.Lerp(new Color(this.img.color.r, this.img.color.g, this.img.color.b, 0.4f), new Color(this.img.color.r, this.img.color.g, this.img.color.b, 1f), percentageComplete);
				transform.localScale = Vector2.Lerp(new Vector2(this.minX, this.minY), new Vector2(this.maxX, this.maxY), percentageComplete);
				if (percentageComplete >= 1f)
				{

					this.isLerping = false;
				}
			}
			else
			{
				// The switch happens on the tick after completion: FadeOut is started and this
				// repeat is stopped.
				this.isLerping2 = true;
				this.startedLerpingTime2 = Time.time;
				InvokeRepeating("FadeOut", 0.05f, 0.05f);
				CancelInvoke("LerpMovement");
			}
		}

		private void FadeOut()
		{
			if (this.isLerping2)
			{
				float timeSinceStarted = Time.time - this.startedLerpingTime2;
				float percentageComplete = timeSinceStarted / 0.1f;
				this.img.color = Color.Lerp(new Color(this.img.color.r, this.img.color.g, this.img.color.b, 1f), new Color(this.img.color.r, this.img.color.g, this.img.color.b, 0f), percentageComplete);
				if (percentageComplete >= 1f)
				{
					this.isLerping2 = false;
				}
			}
			else
			{
				this.isLerping = true;
				this.startedLerpingTime = Time.time;
				InvokeRepeating("LerpMovement", 0.05f, 0.05f);
				// Scale and alpha are restored so the next activation starts from the values set
				// in Awake.
				transform.localScale = initialScale;
				this.img.color = new Color(this.img.color.r, this.img.color.g, this.img.color.b, 0.4f);
				CancelInvoke("FadeOut");
				this.other.SetActive(true);
				gameObject.SetActive(false);
			}
		}
	}
}
