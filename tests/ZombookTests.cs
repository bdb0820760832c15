/*
 * Checks the social login panel against a test server: saving and restoring player data, surviving
 * an outage, collecting achievements and choosing a player name. LogIn is the shared tap sequence
 * each test uses after reaching the menu. A new device is imitated by deleting playerData.dat
 * under game.Data and calling Start again, so anything later found on the Controller must have
 * come back from the server.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace ZombDrive.Tests
{
    public class ZombookTests
    {
        /// <summary>
        /// Opens the panel and logs in; the 0.5-second wait gives the login time to finish before
        /// callers read the panel.
        /// </summary>
        static void LogIn(Game game)
        {
            game.Do("tap ZombookButton", "tap LoginButton", "wait 0.5");
        }

        /// <summary>A first login sends the game's data to the server; the leaderboard lists the player, and a new device gets the data back.</summary>
        [Fact]
        public void LoginSavesToServerAndLeaderboardListsPlayer()
        {
            using (Game game = new Game(withServer: true))
            {
                game.ToMenu(zombBucks: 300);
                LogIn(game);
                Assert.Equal("Test Player", game.Text("FBFullName"));
                Assert.NotNull(game.Find("LeaderboardsChaptersPanel"));
                game.Do("tap Chapter1Button", "wait 0.5");
                Assert.Equal("Test Player", game.Text("LeaderboardsDistanceDrivenItem(Clone)/PlayerName"));
                // No run has been driven, so the player's chapter 1 distance is 0.
                Assert.Equal("0", game.Text("LeaderboardsDistanceDrivenItem(Clone)/StatsPanel/Text"));

                File.Delete(Path.Combine(game.Data, "playerData.dat"));
                game.Start();
                game.ToMenu();
                LogIn(game);
                // The balance of 300 comes back even though the menu was opened without money, and
                // the flag shows it was loaded from the server.
                Assert.Equal(300, game.Controller.zombBucks);
                Assert.True(game.Controller.dataLoadedFromServer);
            }
        }

        /// <summary>With the server out, login still shows the player, and what a failed save held reaches the server once it is back.</summary>
        [Fact]
        public void ServerOutageLosesNoProgress()
        {
            using (Game game = new Game(withServer: true))
            {
                string server = game.Controller.serverUrl;
                // While the address points elsewhere, login still shows the player's name and
                // leaderboards, and the engine upgrade's save cannot reach the server.
                game.Controller.serverUrl = "http://127.0.0.1:1";
                game.ToMenu(zombBucks: 300);
                LogIn(game);
                Assert.Equal("Test Player", game.Text("FBFullName"));
                Assert.NotNull(game.Find("LeaderboardsChaptersPanel"));
                game.Do("tap FBPanel/CloseButton", "tap Chapter1Item", "tap EngineUpgradeButton", "tap UpgradeButton", "wait 0.5");

                game.Controller.serverUrl = server;
                // The real address is restored, and the 31-second wait is the time the test gives
                // the held save to be sent.
                game.Do("wait 31");
                File.Delete(Path.Combine(game.Data, "playerData.dat"));
                game.Start();
                game.ToMenu();
                LogIn(game);
                // 300 minus the upgrade's price gives 210, so the upgrade cost 90 and raised the
                // engine to level 2.
                Assert.Equal(210, game.Controller.zombBucks);
                Assert.Equal(2, game.Controller.engineUpgradeLevel);
            }
        }

        /// <summary>A reached achievement is collected from its row: reward credited, marked collected, badge updated.</summary>
        [Fact]
        public void CollectingAnAchievementCreditsItsReward()
        {
            using (Game game = new Game(withServer: true))
            {
                // The achievement is added before the menu opens, so the badge counts one on
                // login.
                game.Controller.AddAchievementToPlayer(1);
                game.ToMenu(zombBucks: 100);
                LogIn(game);
                Assert.Equal("1", game.Text("AchievementCountImage/Text"));
                game.Do("tap AchievementsTabButton", "wait 0.5");
                Assert.Equal("DRIVE 5 MILES", game.Text("AchievementItem(Clone)/Text"));
                game.Do("tap AchievementItem(Clone)/CollectButton", "wait 4");
                // 100 plus the reward gives 600, which makes the reward 500; the badge is gone
                // once the only reached achievement is collected.
                Assert.Equal(600, game.Controller.zombBucks);
                Assert.Equal("true", game.Controller.AchievementCollected(1));
                Assert.Null(game.Find("AchievementCountImage"));
                Assert.Equal("600", game.Text("StatsPanel/ZombBucksText"));
                List<string> rows = new List<string>();
                foreach (UnityEngine.Transform row in game.Find("AchievementsPanel/ScrollView/Content").transform) rows.Add(row.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
                // The collected achievement drops out of the list, leaving the three other rows in
                // this order.
                Assert.Equal(new[] { "HIT 10 ZOMBIES", "DRIVE 50 MILES", "COLLECT 5 GIFTS" }, rows);

                game.Do("tap CollectedAchievementsButton", "wait 0.5");
                Assert.Equal("5", game.Text("CollectedAchievements/Content/CollectedAchievementItem(Clone)/Text"));
            }
        }

        /// <summary>A name another player has is refused and the editor opens again; a free one is shown.</summary>
        [Fact]
        public async Task TakenPlayerNameIsRefused()
        {
            using (Game game = new Game(withServer: true))
            {
                using (HttpClient http = new HttpClient())
                {
                    string json = "{\"fbUserId\":\"200\",\"playerName\":\"Bob\"}";
                    // Posts a name for another user straight to the server, with the data as a
                    // form field named json, so Bob is taken before this player tries it.
                    await http.PostAsync("http://127.0.0.1:" + game.Port + "/api/save-player-name/key", new FormUrlEncodedContent(new Dictionary<string, string> { ["json"] = json }));
                }
                game.ToMenu();
                LogIn(game);
                game.Do("tap ChangePlayerNameButton", "type PlayerNameInput Bob", "tap SavePlayerNameButton", "wait 0.5");
                // The refusal shows a message and leaves the name input open for another try.
                Assert.Equal("Sorry, this name is already taken", game.Text("MessagePanel/MessageText"));
                Assert.NotNull(game.Find("PlayerNameInput"));
                game.Do("type PlayerNameInput Ann", "tap SavePlayerNameButton", "wait 0.5");
                Assert.Equal("Ann", game.Text("FBFullName"));
                // Cancelling discards the typed name, so the shown name stays Ann.
                game.Do("tap ChangePlayerNameButton", "type PlayerNameInput Zed", "tap CancelPlayerNameButton");
                Assert.Equal("Ann", game.Text("FBFullName"));
            }
        }
    }
}
