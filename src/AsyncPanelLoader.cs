using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZombDrive
{
    /// <summary>
    /// Shows the loading panel, with its tip, and loads the scene a frame later. An empty scene name
    /// loads the chapter that is active in GameController.
    /// </summary>
    public class AsyncPanelLoader : MonoBehaviour
    {
        public GameObject loadingPanel;

        public void GoToScene(string sceneName)
        {
            if (sceneName.Length == 0)
            {
                sceneName = GameController.instance.currentlyActiveChapterName;
            }

            loadingPanel.SetActive(true);
            StartCoroutine(LoadSceneAfterPanel(sceneName));
        }

        IEnumerator LoadSceneAfterPanel(string sceneName)
        {
            yield return null;
            SceneManager.LoadScene(sceneName);
        }
    }
}
