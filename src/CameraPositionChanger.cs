/*
 * Space toggles between two camera poses: height 4 with a 30-degree tilt, or height 9 with a
 * 50-degree tilt.
 */
using UnityEngine;

namespace ZombDrive
{
	public class CameraPositionChanger : MonoBehaviour {

		bool zoomCamera = false;

		// Use this for initialization
		void Start () {

		}

		// Update is called once per frame
		void Update () {

			if (Input.GetKeyDown (KeyCode.Space)) {
				zoomCamera = !zoomCamera;
			}

			if (zoomCamera) {
				// Each frame covers deltaTime * 5 of the remaining gap, about 0.083 at 60 fps, so
				// the motion eases out and slows as it nears the pose.
				transform.position = Vector3.Lerp (transform.position, new Vector3 (transform.position.x, 4f, transform.position.z), Time.deltaTime * 5f);
				transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (30, 0, 0), Time.deltaTime * 5f);

			}
			if (!zoomCamera) {
				transform.position = Vector3.Lerp (transform.position, new Vector3 (transform.position.x, 9f, transform.position.z), Time.deltaTime * 5f);
				transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (50, 0, 0), Time.deltaTime * 5f);
			}
		
		}
	}

}
