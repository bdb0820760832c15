using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This script is used for joystick to be able to select the right button on the screens
/// </summary>
namespace ZombDrive {
	public class ZDGSelectButton : MonoBehaviour {

		public GameObject selectedButton;

		/// <summary>
		/// Runs on every enable, so the button is selected again each time the screen reopens.
		/// </summary>
		void OnEnable ()
		{
			if (selectedButton && EventSystem.current)
			{
				EventSystem.current.SetSelectedGameObject(selectedButton);
			}
		}
	}
}
