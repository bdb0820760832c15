/*
 * Measures the frame rate once: after a five-second delay it records twenty smoothed readings, one
 * per frame, and averages them. If the average is below the threshold and callbackFunction is not
 * empty, it sends that message to the ZDGGameController on the same object, and then it disables
 * itself.
 */
using UnityEngine;

namespace ZombDrive
{
	public class FPSSampler : MonoBehaviour
	{
		public float averageFPSTreshold;
		public string callbackFunction;

		[System.NonSerialized]
		public float averageFPS;

		private ZDGGameController zdgGameController;
		private float fpsDeltaTime;
		private bool sampleFPS = true;
		private float[] sampleFPSValues = new float[20];
		private int sampleFPSValuesKey;
		private float sampleFPSDelay = 5f;

		private void Awake()
		{
			this.zdgGameController = gameObject.GetComponent<ZDGGameController>();
		}

		private void Update()
		{
			float fps = 0f;
			if (sampleFPS)
			{
				this.sampleFPSDelay -= Time.deltaTime;
				// An exponential moving average of frame time that starts at zero, so early
				// readings run high, the first being ten times the real rate; the delay gives the
				// average time to settle.
				this.fpsDeltaTime += (Time.deltaTime - this.fpsDeltaTime) * 0.1f;
				fps = 1f / this.fpsDeltaTime;
			}

			if (sampleFPS && sampleFPSDelay <= 0f)
			{
				// The frame after the twentieth reading computes the average instead of storing
				// another value.
				if (this.sampleFPSValuesKey < this.sampleFPSValues.Length)
				{
					this.sampleFPSValues[this.sampleFPSValuesKey] = fps;
					this.sampleFPSValuesKey++;
				}
				else
				{
					sampleFPS = false;
					float sumFPS = 0f;
					for (int i = 0; i < this.sampleFPSValues.Length; i++)
					{
						sumFPS += this.sampleFPSValues[i];
					}
					this.averageFPS = sumFPS / this.sampleFPSValues.Length;
					if (this.averageFPS < averageFPSTreshold && callbackFunction.Length > 0)
					{
						this.zdgGameController.SendMessage(callbackFunction);
					}
					enabled = false;
					Debug.Log("Stoping SampleFPS with average: " + this.averageFPS);
				}
			}
		}
	}
}
