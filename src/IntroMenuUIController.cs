/*
 * Plays the intro movie full screen, then loads chapter one in chapter mode on a first chapter
 * play and the main menu otherwise; OpenURL hands a link to the system.
 */
using UnityEngine;
using System.Collections;

namespace ZombDrive
{
    public class IntroMenuUIController : MonoBehaviour
    {
        public AsyncPanelLoader asyncPanelLoader;

        void Start()
        {
            StartCoroutine("PlayVideo");
        }

        IEnumerator PlayVideo()
        {
            // Unity pauses during Handheld.PlayFullScreenMovie on mobile, so the scene choice
            // below runs once playback ends or input cancels it.
            Handheld.PlayFullScreenMovie("Story-intro-in-game-720p.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            yield return new WaitForEndOfFrame();          

            if (GameController.instance.firstTimeChapterPlay)
            {
                GameController.instance.isChapterMode = true;
                GameController.instance.currentlyActiveChapterName = "ZombRunChapter1";
                asyncPanelLoader.GoToScene("ZombRunChapter1");              
            }
            else
            {
                asyncPanelLoader.GoToScene("MainMenu");
            }
        }

        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }
    }
}
