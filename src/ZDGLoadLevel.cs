using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZombDrive {
	/// <summary>
	/// This class is used for loading scenes or URLs after a delay
	/// </summary>
	public class ZDGLoadLevel : MonoBehaviour {

		[Tooltip("How many seconds to wait before loading a level or URL")]
		public float loadDelay = 1;

		[Tooltip("The name of the URL to be loaded")]
		public string urlName = string.Empty;

		[Tooltip("The name of the level to be loaded")]
		public string levelName = string.Empty;

		[Tooltip("The sound that plays when loading/restarting/etc")]
		public AudioClip soundLoad;

		[Tooltip("The source object from which sounds play. You can assign this from the scene")]
		public GameObject soundSource;

		[Tooltip("The tag of the source object from which sounds play")]
		public string soundSourceTag = "GameController";

		void Start () {
			if (!soundSource)
			{
				// The tag lookup only fills an empty slot and leaves it empty when nothing carries
				// the tag.
				if (GameObject.FindGameObjectWithTag(soundSourceTag))
				{
					soundSource = GameObject.FindGameObjectWithTag(soundSourceTag);
				}
			}
		}

		/// <summary>
		/// Loads a URL after a delay
		/// </summary>
		public void LoadURL ()
		{
			// Invoke runs on scaled time, so timeScale is reset first; at a paused scale of 0 the
			// delayed load would never fire.
			Time.timeScale = 1;
			if (soundSource && soundLoad)
			{
				// The sound source must carry an AudioSource for the clip to play.
				soundSource.GetComponent<AudioSource>().PlayOneShot(soundLoad);
			}
			// The target method is named as a string, so renaming ExecuteLoadURL breaks this call
			// without a compile error.
			Invoke("ExecuteLoadURL", loadDelay);
		}

		void ExecuteLoadURL () {
			Application.OpenURL(urlName);
		}

		/// <summary>
		/// Loads a specified scene after a delay
		/// </summary>
		public void LoadLevel ()
		{
			Time.timeScale = 1;
			if (soundSource && soundLoad)
			{
				soundSource.GetComponent<AudioSource>().PlayOneShot(soundLoad);
			}
			Invoke("ExecuteLoadLevel", loadDelay);
		}

		void ExecuteLoadLevel () {
			SceneManager.LoadScene(levelName);
		}

		/// <summary>
		/// Reloads the current scene after a delay
		/// </summary>
		public void RestartLevel ()
		{
			Time.timeScale = 1;
			if (soundSource && soundLoad)
			{
				soundSource.GetComponent<AudioSource>().PlayOneShot(soundLoad);
			}
			Invoke("ExecuteRestartLevel", loadDelay);
		}

		void ExecuteRestartLevel () {
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
	}
}
