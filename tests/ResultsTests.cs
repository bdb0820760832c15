/*
 * Checks what happens after a free-mode run ends: the rewind offer, the counted-up results screen,
 * the double-earnings button and the rating prompt. Each test builds its run through EndedRun or a
 * fresh Game, drives it with scripted taps and waits through Do, and reads labels with Text and
 * objects with Find. Balances are compared against earnedMoneyInThisRun and Controller.zombBucks,
 * so the starting money passed to EndedRun decides what each assertion expects.
 */
using StandIn;
using UnityEngine;
using Xunit;

namespace ZombDrive.Tests
{
    public class ResultsTests
    {
        /// <summary>A free-mode run that has hit zombies, ended by an empty tank.</summary>
        static Game EndedRun(int zombBucks = 0, int zombies = 2)
        {
            Game game = Game.FreeModeDrive(zombBucks);
            // Zombies are placed 3 apart starting at 3, so the default of 2 puts them at 3 and 6.
            for (int i = 1; i <= zombies; i++) game.Place("Zombie", 3f * i);
            game.Do("wait 1");
            // Dropping fuel to 0.5 and waiting 4 more ends the run by an empty tank, leaving the
            // game-over screens up for the caller.
            game.Player.fuel = 0.5f;
            game.Do("wait 4");
            return game;
        }

        /// <summary>After the rewind offer is skipped, the results count up to what was earned and saved.</summary>
        [Fact]
        public void ResultsCountUpToTheSavedMoney()
        {
            using (Game game = EndedRun())
            {
                int earned = game.Level.earnedMoneyInThisRun;
                Assert.True(earned > 0);
                // EndedRun starts from 0 zomb bucks by default, so the whole balance is this run's
                // earnings.
                Assert.Equal(earned, game.Controller.zombBucks);
                Assert.Equal("1000", game.Text("RewindForMoneyButton/Text"));
                // Skipping the rewind offer moves on to the results, and the 5-second wait lets
                // them finish counting up before the labels are read.
                game.Do("tap SkipButton", "wait 5");
                Assert.Equal((int)game.Level.drivenDistanceInThisRun + " mi", game.Text("DistanceImage/Text"));
                Assert.Equal(game.Level.currentZombiesHit.ToString(), game.Text("ZombiesHitImage/Text"));
                Assert.Equal(earned.ToString(), game.Text("ZombBucksEarnedImage/Text"));
                Assert.NotNull(game.Find("HighScorePanel"));

                game.Do("tap GarageButton", "wait 0.5");
                Assert.Equal("MainMenu", Engine.ActiveScene);
                Assert.NotNull(game.Find("GaragePanel"));
            }
        }

        /// <summary>Rewinding costs 1000, then 2000; without the money the no-money panel offers the shop.</summary>
        [Fact]
        public void RewindForMoneyDoublesItsCostAndIsRefusedWithoutMoney()
        {
            using (Game game = EndedRun(zombBucks: 1200))
            {
                int money = game.Controller.zombBucks;
                game.Do("tap RewindForMoneyButton", "wait 0.5");
                // With 1200 to start plus this run's earnings, the first rewind takes exactly 1000
                // and keeps the run going with the tank refilled to within 5 of full.
                Assert.Equal(money - 1000, game.Controller.zombBucks);
                Assert.False(game.Level.isGameOver);
                Assert.True(game.Player.fuel > game.Player.fuelMax - 5f);
                Assert.True(game.Player.transform.position.z > -50f);

                game.Player.fuel = 0.5f;
                game.Do("wait 4");
                // The second game over asks 2000 and offers no ad rewind; the test relies on the
                // remaining 200 plus earnings being below 2000, so the next tap brings up the
                // no-money message.
                Assert.Equal("2000", game.Text("RewindForMoneyButton/Text"));
                Assert.Null(game.Find("RewindForAdButton"));
                game.Do("tap RewindForMoneyButton");
                Assert.Equal(game.Controller.notEnoughZombBucksMessage, game.Text("NoMoneyMessagePanel/MessageText"));
                game.Do("tap ShopButton", "wait 0.5");
                Assert.Equal("MainMenu", Engine.ActiveScene);
                Assert.NotNull(game.Find("GetZombBucksPanel"));
            }
        }

        [Fact]
        public void EarnDoubleCreditsTheRunsMoneyAgain()
        {
            using (Game game = EndedRun())
            {
                int earned = game.Level.earnedMoneyInThisRun;
                game.Do("tap SkipButton", "wait 5", "tap EarnDoubleButton", "wait 2");
                // From a 0 start the run's earnings are credited twice: earning 40 gives a balance
                // and a label of 80.
                Assert.Equal(2 * earned, game.Controller.zombBucks);
                Assert.Equal((2 * earned).ToString(), game.Text("ZombBucksEarnedImage/Text"));
            }
        }

        [Fact]
        public void FifthDriveAsksForARating()
        {
            using (Game game = new Game())
            {
                // Raising driveCount by 4 before the single drive below makes that drive the
                // fifth, so its game over shows the rating panel in place of the rewind panel
                // until RateUsButton is tapped.
                game.Controller.IncreasePlayerMetadataValue("driveCount", 4);
                game.ToMenu(freeMode: true);
                game.ToDrive("FreeModeItem");
                game.Player.fuel = 0.5f;
                game.Do("wait 5");
                Assert.NotNull(game.Find("RateUsPanel"));
                Assert.Null(game.Find("RewindPanel"));
                game.Do("tap RateUsButton");
                Assert.Null(game.Find("RateUsPanel"));
                Assert.NotNull(game.Find("RewindPanel"));
            }
        }
    }
}
