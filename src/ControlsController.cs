/*
 * While the first touch is held still, casts a ray from the main camera through it every frame and
 * shows the name of the nearest object hit, or "no hit", in the steer text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
	public class ControlsController : MonoBehaviour {

		public Transform steerLeftButton;
		public Transform steerRightButton;

		public Text steerText;

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {

			if (Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Stationary) {
					Ray ray = Camera.main.ScreenPointToRay (Input.GetTouch (0).position);
					RaycastHit hit = new RaycastHit ();
					if (Physics.Raycast (ray, out hit)) {
						steerText.text = hit.transform.name;
					} else {
						steerText.text = "no hit";
					}
				}
			}
		
		}
	}

}
