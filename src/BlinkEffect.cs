/*
 * Fades the alpha of an Image on this object every frame while the Image is enabled: GoBlack eases
 * it toward a target alpha, and GoTransparent eases it to zero, then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
	public class BlinkEffect : MonoBehaviour 
	{
		private Image img;
		private bool goBlack = false;
		private bool goTransparent = false;
		private float speed = 5;
		private float howMuchAlpha;

		private void Awake()
		{
			img = GetComponent<Image>();
		}
		
		private void Update () 
		{
			if(img.enabled == true)
			{
				if(goTransparent == true)
				{
					// Each frame closes only a deltaTime*speed fraction of the remaining gap, so
					// alpha never reaches zero exactly; the 0.02 cutoff ends the fade.
					img.color = Color.Lerp(new Color(img.color.r, img.color.g, img.color.b, img.color.a), new Color(img.color.r ,img.color.g,img.color.b,0), Time.deltaTime*speed);
					
					if(img.color.a <=.02){Debug.Log("Turning img off");img.gameObject.SetActive(false);}
				}
				
				if (goBlack == true)
				{
					img.color = Color.Lerp(new Color(img.color.r , img.color.g, img.color.b,img.color.a), new Color(img.color.r,img.color.g,img.color.b,howMuchAlpha), Time.deltaTime*speed);
				}
			}
		}
		
		public void GoBlack()
		{
			howMuchAlpha = 1;
			speed = 2;
			goBlack = true;
			goTransparent = false;
		}

		public void GoBlack(float howMuch)
		{
			howMuchAlpha = howMuch;
			speed = 2;
			goBlack = true;
			goTransparent = false;
		}
		
		/// <summary>
		/// Speed stays as last set, which is 5 before any GoBlack call and 2 after one.
		/// </summary>
		public void GoTransparent()
		{
			goBlack = false;
			goTransparent = true;
		}
	}
}
