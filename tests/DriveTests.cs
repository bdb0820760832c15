/*
 * Tests free-mode drives, each begun by Game.FreeModeDrive a second and a half into the run. They
 * place prefabs ahead of the car with Game.Place, move time with Do("wait …") or Drive, and read
 * the level controller, the player and UI text. Covered are damage, fuel, tire and engine failure,
 * adrenaline mode, the money multiplier, pause, and what a finished run saves. Drive closes
 * new-obstacle windows on its own, so it is used where a run lasts long enough to meet one.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZombDrive.Tests
{
    public class DriveTests
    {
        /// <summary>A run hits a zombie, earns money by the multiplier and ends with the results screen.</summary>
        [Fact]
        public void RunHitsZombieEarnsMoneyAndEndsWithResults()
        {
            using (Game game = Game.FreeModeDrive())
            {
                // A drive starts with the shield health the controller computes for the car.
                Assert.Equal(game.Controller.GetShieldHealth(), game.Player.health);
                // A zombie 4 units ahead is reached within the one second of Drive.
                game.Place("Zombie", 4f);
                game.Drive(1f);
                Assert.True(game.Level.currentZombiesHit >= 1);
                Assert.Equal(game.Level.earnedMoneyInThisRun + " $", game.Text("EarnedZombBucksText"));
                Assert.True(game.Level.earnedMoneyInThisRun >= 1);

                // Half a unit of fuel runs out within Drive(4), which ends the run and shows the
                // rewind panel.
                game.Player.fuel = 0.5f;
                game.Drive(4f);
                Assert.NotNull(game.Find("GameOverCanvas/RewindPanel"));
                // The player started with 0, so the run's earnings are the whole balance.
                Assert.Equal(game.Level.earnedMoneyInThisRun, game.Controller.zombBucks);
                // MiniJSON gives the saved number back as a long, hence the cast.
                Assert.Equal((long)game.Controller.zombBucks, game.SaveFile()["zombBucks"]);
                Assert.Equal("1", game.Controller.GetPlayerMetadataValue("driveCount"));
            }
        }

        [Fact]
        public void RockTakesShieldEngineAndTireDamage()
        {
            using (Game game = Game.FreeModeDrive())
            {
                // Values before the rock, to measure each loss.
                float health = game.Player.health, engine = game.Player.engine, tires = game.Player.tires;
                game.Place("Rock", 3f);
                game.Do("wait 0.5");
                // The shield loses exactly shieldDamageFromRock.
                Assert.Equal(health - game.Controller.shieldDamageFromRock, game.Player.health);
                // Wear may take one point more while the car drives on.
                Assert.InRange(engine - game.Player.engine, game.Controller.engineDamageFromRock, game.Controller.engineDamageFromRock + 1);
                Assert.InRange(tires - game.Player.tires, game.Controller.tireDamageFromRock, game.Controller.tireDamageFromRock + 1);
                // The damage slider's fill is the share of health left, health / healthMax.
                Assert.Equal(game.Player.health / game.Player.healthMax, game.Level.damageSliderFill.fillAmount);
            }
        }

        /// <summary>A rock that takes the last shield point wrecks the car: the death shake runs its full time, and confirm pressed before the results doesn't lose the run.</summary>
        [Fact]
        public void RockOnTheLastShieldPointWrecksTheCar()
        {
            using (Game game = Game.FreeModeDrive())
            {
                // With one point left, the rock's shield damage ends the run.
                game.Player.health = 1f;
                game.Place("Rock", 3f);
                // Submit is pressed right after the crash; the rewind panel and the drive count
                // below show the run still ends normally.
                game.Do("wait 0.5", "button Submit");
                Assert.True(game.Level.isGameOver);
                game.Do("wait 0.8");
                // Mid-shake the camera's yaw is off zero; 0.1 to 359.9 leaves out zero on both
                // sides of the wrap.
                Assert.InRange(game.Level.mainCameraTransform.localRotation.eulerAngles.y, 0.1f, 359.9f);
                game.Do("wait 1");
                Assert.NotNull(game.Find("GameOverCanvas/RewindPanel"));
                Assert.Equal("1", game.Controller.GetPlayerMetadataValue("driveCount"));
            }
        }

        [Fact]
        public void SteeringIntoTheEdgeBouncesAndDamages()
        {
            using (Game game = Game.FreeModeDrive())
            {
                float health = game.Player.health;
                // Steer left until health drops, for at most 30 × 0.1 = 3 seconds.
                game.Do("hold SteerLeft");
                for (int i = 0; i < 30 && game.Player.health == health; i++) game.Do("wait 0.1");
                // The bounce keeps the car left of centre but no further than streetEdge.
                Assert.True(game.Player.transform.position.x < 0f && game.Player.transform.position.x >= -game.Level.streetEdge);
                Assert.Equal(health - game.Controller.streetEdgeDamage, game.Player.health);
                // After the left button is released, the right arrow turns the car right.
                game.Do("release SteerLeft", "key RightArrow down", "wait 0.3");
                Assert.True(game.Level.turnDirection > 0f);
            }
        }

        [Fact]
        public void EmptyTankEndsTheRunOutOfFuel()
        {
            using (Game game = Game.FreeModeDrive())
            {
                // Half a unit of fuel is gone within one second.
                game.Player.fuel = 0.5f;
                game.Do("wait 1");
                Assert.Equal(0f, game.Player.fuel);
                Assert.True(game.Level.isGameOver);
                // After the skip, the out-of-fuel result is shown and the fuel tank upgrade tip is
                // due.
                game.Do("wait 3", "tap SkipButton");
                Assert.NotNull(game.Find("OutOfFuelTitle"));
                Assert.True(game.Controller.HasToShowUpgradeTip("fuelTank"));
            }
        }

        [Fact]
        public void WornTiresBlowAndWornEngineFails()
        {
            using (Game game = Game.FreeModeDrive())
            {
                // A separate game for each failure, since each one ends its run.
                game.Player.tires = 0f;
                game.Do("wait 4", "tap SkipButton");
                Assert.True(game.Level.tiresBlowed);
                Assert.NotNull(game.Find("TireBlowoutTitle"));
            }
            using (Game game = Game.FreeModeDrive())
            {
                game.Player.engine = 0f;
                // The engine needs longer than the tires to fail, hence seven seconds against
                // four.
                game.Do("wait 7", "tap SkipButton");
                Assert.True(game.Level.failedEngine);
                Assert.NotNull(game.Find("EngineFailureTitle"));
                Assert.Null(game.Find("TireBlowoutTitle"));
            }
        }

        /// <summary>Four small pickups fill the bar; the button switches to adrenaline mode, which runs out.</summary>
        [Fact]
        public void AdrenalineModeTurnsOnAndRunsOut()
        {
            using (Game game = Game.FreeModeDrive())
            {
                // Four pickups at 3, 6, 9 and 12 units ahead.
                for (int i = 1; i <= 4; i++) game.Place("AdrenalinePickup", 3f * i);
                game.Do("wait 2");
                Assert.True(game.Find("AdrenalineButton").GetComponent<Button>().interactable);
                float z = game.Player.transform.position.z;
                game.Do("tap AdrenalineButton", "wait 2.5");
                Assert.True(game.Level.adrenalineModeIsOn);
                // Time runs at the slow-motion scale while the mode is on.
                Assert.Equal(game.Level.adrenalineModeSlowmotionTime, Time.timeScale);
                // The car's x is 100, rounded to whole units.
                Assert.Equal(100f, game.Player.transform.position.x, 0);
                Assert.NotNull(game.Find("AdrenalineTimeLeftPanel"));

                // Forty seconds outlast the mode; time, lane and panel go back to normal while the
                // car has moved on.
                game.Do("wait 40");
                Assert.False(game.Level.adrenalineModeIsOn);
                Assert.Equal(1f, Time.timeScale);
                Assert.Equal(0f, game.Player.transform.position.x, 0);
                Assert.True(game.Player.transform.position.z > z);
                Assert.Null(game.Find("AdrenalineTimeLeftPanel"));
            }
        }

        /// <summary>Past the first multiplier distance the money per zombie doubles; a new obstacle's panel pays its reward.</summary>
        [Fact]
        public void MultiplierGrowsAndNewObstacleRewardIsPaid()
        {
            using (Game game = Game.FreeModeDrive())
            {
                // Up to 30 seconds for the first new obstacle; Do is used rather than Drive, which
                // would close the window before it is read.
                for (int i = 0; i < 60 && game.Find("NewObstacleCanvas") == null; i++) game.Do("wait 0.5");
                Assert.Equal("x2", game.Text("MoneyMultiplierDisplay/Text"));
                Assert.Equal("EXPLOSIVE BARREL", game.Text("NewObstacleCanvas/ContentPanel/ObstacleTitle"));
                int earned = game.Level.earnedMoneyInThisRun;
                game.Do("tap CollectButton");
                // Collecting pays the obstacle's reward of 50.
                Assert.Equal(earned + 50, game.Level.earnedMoneyInThisRun);
                Assert.Null(game.Find("NewObstacleCanvas"));
            }
        }

        [Fact]
        public void PauseStopsTimeAndItsMenuWorks()
        {
            using (Game game = Game.FreeModeDrive())
            {
                // Pause sets the time scale to 0, so a second's wait does not move the car.
                game.Do("tap PauseButton");
                Assert.Equal(0f, Time.timeScale);
                float z = game.Player.transform.position.z;
                // The sound toggle turns music off and mutes the gameplay music.
                game.Do("wait 1", "tap ToggleSoundButton");
                Assert.Equal(z, game.Player.transform.position.z);
                Assert.False(game.Controller.musicOn);
                Assert.True(game.Find("GameplayMusic").GetComponent<AudioSource>().mute);
                game.Do("tap ResumeButton", "wait 0.5");
                Assert.Equal(1f, Time.timeScale);
                Assert.True(game.Player.transform.position.z > z);
                // Main menu from the pause menu goes back to the menu scene's garage.
                game.Do("tap PauseButton", "tap MainMenuButton", "wait 1");
                Assert.Equal("MainMenu", Engine.ActiveScene);
                Assert.NotNull(game.Find("GaragePanel"));
            }
        }
    }
}
