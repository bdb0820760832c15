using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace ZombDrive
{
    /// <summary>
    /// Facebook sign-in for the Zombook panel. After login the player's data is loaded from the game
    /// server and the menu shows it.
    /// </summary>
    public class FBManager : MonoBehaviour
    {
        public MainMenuUIController mainMenuUIController;

        private static string fbFullName = string.Empty;

        void Awake()
        {
            if (!FB.IsInitialized)
            {
                FB.Init();
            }
        }

        public void Login()
        {
            FB.LogInWithReadPermissions(new List<string> { "public_profile" }, LoginCallback);
        }

        void LoginCallback(ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                FB.API("/me?fields=name", HttpMethod.GET, NameCallback);
            }
            else
            {
                Debug.Log("Facebook login failed: " + result.Error);
            }
        }

        void NameCallback(IGraphResult result)
        {
            if (result.Error == null)
            {
                fbFullName = System.Convert.ToString(result.ResultDictionary["name"]);
            }

            GameController.instance.LoadGameDataFromServer(RefreshMenu);
        }

        /// <summary>
        /// Shows what the server's data may have changed, and a daily reward that is now due.
        /// </summary>
        void RefreshMenu()
        {
            mainMenuUIController.FBFullName.text = GameController.instance.playerName.Length > 0 ? GameController.instance.playerName : fbFullName;
            mainMenuUIController.SetMoneyCountText();
            mainMenuUIController.SetChapterItems();
            mainMenuUIController.RefreshAcievementCountImage();
            mainMenuUIController.OpenFBPanel();
            mainMenuUIController.DailyRewards();
        }

        public static string GetFBUserId()
        {
            return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : string.Empty;
        }

        public static string GetFBFullName()
        {
            return fbFullName;
        }
    }
}
