/*
 * Tests chapter 1 through the Game harness: a brand-new player's way from the intro into the
 * tutorial, and upgraded drives that meet the road's fuel, tire and level-end triggers.
 * ChapterDrive sets all four car1 parts to one upgrade level, goes through the menu into chapter 1
 * and makes the car nearly unbreakable. DriveTo then advances time until the car reaches a z
 * position, so only fuel, tires or the level end can stop it. Each test holds its Game in a using
 * block, so the save folder is deleted at the end.
 */
using StandIn;
using Xunit;

namespace ZombDrive.Tests
{
    public class ChapterTests
    {
        /// <summary>A new player goes from the intro to chapter 1, where the tutorial stops the car until the turn button.</summary>
        [Fact]
        public void NewPlayerReachesChapterOneTutorial()
        {
            // The constructor does not call ToMenu, so firstTimeChapterPlay keeps the new save's
            // value; this is why this test gets the tutorial and the other tests do not.
            using (Game game = new Game())
            {
                // Two seconds in, the intro is still playing; after three more the game has moved
                // to chapter 1 by itself.
                game.Do("wait 2");
                Assert.Equal("Intro", Engine.ActiveScene);
                Assert.True(game.Find("IntroCanvas/Camera").GetComponent<Kino.AnalogGlitch>().enabled);
                game.Do("wait 3");
                Assert.Equal("ZombRunChapter1", Engine.ActiveScene);
                Assert.True(game.Controller.isChapterMode);
                Assert.NotNull(game.Find("StartObstacles"));
                Assert.NotNull(game.Find("Tutorial1Panel"));
                // The tutorial holds the car still until the first Fire1 press.
                Assert.False(game.Level.moveForward);

                game.Do("wait 3", "button Fire1");
                Assert.True(game.Level.moveForward);
                // Three more presses finish the tutorial; the flag is then cleared in memory and
                // in the decrypted playerData.dat.
                game.Do("wait 5", "button Fire1", "wait 7", "button Fire1", "wait 4");
                Assert.False(game.Controller.firstTimeChapterPlay);
                Assert.False((bool)game.SaveFile()["firstTimeChapterPlay"]);
                Assert.Equal(1, game.Controller.GetChapterPathsShown("ZombRunChapter1"));
            }
        }

        /// <summary>
        /// Part levels are written before ToMenu, so the garage and the drive start from them;
        /// level defaults to the base stage 1.
        /// </summary>
        static Game ChapterDrive(int zombBucks = 0, int level = 1)
        {
            Game game = new Game();
            foreach (string part in new[] { "engineUpgradeLevel", "tireUpgradeLevel", "shieldUpgradeLevel", "fuelTankUpgradeLevel" }) game.Controller.SetCarData("car1", part, level);
            game.ToMenu(zombBucks);
            game.Do("tap Chapter1Item", "tap PlayButton", "wait 0.5");
            // Set only after the half-second wait, when the drive's player exists; both values are
            // set so health is not capped by the old maximum.
            game.Player.health = game.Player.healthMax = 100000f;
            return game;
        }

        static void DriveTo(Game game, float z)
        {
            // At most 400 half-second steps (200 seconds of game time), and it also stops on game
            // over, so a stopped car can't loop forever; callers check the position themselves.
            for (int i = 0; i < 400 && !game.Level.isGameOver && game.Player.transform.position.z < z; i++) game.Do("wait 0.5");
        }

        /// <summary>A held touch reads through the heli camera; the tank runs dry at the first fuel end; one upgrade later the car passes it and the tires blow.</summary>
        [Fact]
        public void RoadTriggersActByUpgradeStage()
        {
            // 1000 zombBucks pays for the fuel tank upgrade in the second half.
            using (Game game = ChapterDrive(zombBucks: 1000))
            {
                // Five percent of the way from start to level end; for a start at 0 and an end at
                // 1000 this is z 50.
                DriveTo(game, Start.Drive.PlayerStartZ + (Start.Drive.LevelEndZ - Start.Drive.PlayerStartZ) * 0.05f);
                Assert.True(game.Controller.HasAchievement(1));
                Assert.Equal("NEW DISTANCE ACHIEVEMENT UNLOCKED", game.Text("AchievementsNotificationsText"));
                DriveTo(game, 200f);
                Assert.NotNull(game.Find("HeliCamera"));
                game.Do("touch 960 540");
                Assert.NotEqual("", game.Text("SteerText"));
                DriveTo(game, 450f);
                // At the base stage the tank empties and the car stops between z 400 and 420.
                Assert.Equal(0f, game.Player.fuel);
                Assert.InRange(game.Player.transform.position.z, 400f, 420f);
                game.Do("wait 4");
                Assert.NotNull(game.Find("OutOfFuelTitle"));

                // The new drive has a new player, so its health is raised again on the next line.
                game.Do("tap GarageButton", "wait 0.5", "tap FuelTankUpgradeButton", "tap UpgradeButton", "tap PlayButton", "wait 0.5");
                game.Player.health = game.Player.healthMax = 100000f;
                // With one tank upgrade the car gets past 420 and the tires blow between 500 and
                // 520.
                DriveTo(game, 550f);
                Assert.True(game.Level.tiresBlowed);
                Assert.InRange(game.Player.transform.position.z, 500f, 520f);
            }
        }

        /// <summary>The level end completes chapter 1, opens free mode and car2, and leads to the free mode's garage.</summary>
        [Fact]
        public void LevelEndOpensFreeMode()
        {
            using (Game game = ChapterDrive(level: 5))
            {
                // One unit past LevelEndZ so the end trigger is surely crossed.
                DriveTo(game, Start.Drive.LevelEndZ + 1f);
                Assert.True(game.Level.chapterEndReached);
                // The completed flag is read from the chaptersUnlocked JSON and compared as text.
                Assert.Equal("true", new JSONObject(game.Controller.chaptersUnlocked).GetField("ZombRunChapter1").GetField("completed").ToString());
                Assert.True(game.Controller.HasChapter("ZombRunFreeMode1"));
                Assert.True(game.Controller.HasCar("car2"));
                game.Do("wait 3");
                Assert.NotNull(game.Find("ChapterEndTitle"));
                // The garage button switches to free mode and selects the newly opened car2.
                game.Do("tap GarageButton", "wait 0.5");
                Assert.Equal("ZombRunFreeMode1", game.Controller.currentlyActiveChapterName);
                Assert.Equal("car2", game.Controller.selectedCarId);
                Assert.NotNull(game.Find("GaragePanel"));
            }
        }
    }
}
