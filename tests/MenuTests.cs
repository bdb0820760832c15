/*
 * Tests the main menu and garage: buying part upgrades and cars, what chapter mode hides, maxed
 * parts, locked chapters and quitting. Each test starts a new game, reaches the menu through
 * ToMenu with the money it needs, and works the UI by tap, drag and key verbs, then reads the
 * controller and UI text.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZombDrive.Tests
{
    public class MenuTests
    {
        /// <summary>In the garage an upgrade is bought: the money goes down and the part's level up.</summary>
        [Fact]
        public void GarageUpgradeTakesMoneyAndRaisesLevel()
        {
            using (Game game = new Game())
            {
                game.ToMenu(zombBucks: 1000);
                game.Do("tap Chapter1Item");
                // Engine stage 2 costs 90.
                Assert.Equal("90", game.Text("EngineUpgradeButton/CostPanel/Text"));
                game.Do("tap EngineUpgradeButton");
                Assert.Equal("UPGRADE ENGINE", game.Text("UpgradePanel/Title"));
                Assert.Equal("STAGE 2", game.Text("UpgradePanel/StageText"));
                // The upgrade finishes within 4.5 seconds: 1000 − 90 leaves 910, and stage 3 then
                // costs 350.
                game.Do("tap UpgradeButton", "wait 4.5");
                Assert.Equal(910, game.Controller.zombBucks);
                Assert.Equal("910", game.Text("MoneyCountText"));
                Assert.Equal("2", game.Text("EngineUpgradeButton/LevelImage/Text"));
                Assert.Equal("350", game.Text("EngineUpgradeButton/CostPanel/Text"));

                // Play first shows the loading panel; the chapter scene is active half a second
                // later.
                game.Do("tap PlayButton");
                Assert.NotNull(game.Find("LoadingPanel"));
                game.Do("wait 0.5");
                Assert.Equal("ZombRunChapter1", Engine.ActiveScene);
            }
        }

        [Fact]
        public void UpgradeWithoutEnoughMoneyIsDeclined()
        {
            using (Game game = new Game())
            {
                game.ToMenu(zombBucks: 50);
                // 50 is less than the tire upgrade's price, so the purchase is declined and
                // nothing changes.
                game.Do("tap Chapter1Item", "tap TireUpgradeButton", "tap UpgradeButton");
                Assert.NotNull(game.Find("PaymentDeclinedPanel"));
                Assert.Equal(1, game.Controller.tireUpgradeLevel);
                Assert.Equal(50, game.Controller.zombBucks);
            }
        }

        /// <summary>In free mode car2 stays locked until chapter 1 is done; car3 is bought for its price.</summary>
        [Fact]
        public void LockedCarShowsMessageAndBuyableCarIsBought()
        {
            using (Game game = new Game())
            {
                game.ToMenu(zombBucks: 6000, freeMode: true);
                // The chapters slider is dragged so that the free-mode item can be tapped.
                game.Do("drag ChaptersSlider -300", "tap FreeModeItem", "tap Car2");
                Assert.Equal("You have to complete the first chapter to unlock this car", game.Text("MessagePanel/MessageText"));

                // Dragging onto car2 selects it though it is locked, so Play stays disabled.
                game.Do("drag CarsSlider -300");
                Assert.Equal("car2", game.Controller.selectedCarId);
                Assert.False(game.Find("PlayButton").GetComponent<Button>().interactable);
                // Buying car3 takes 5000 of the 6000.
                game.Do("tap Car3");
                Assert.Equal(1000, game.Controller.zombBucks);
                Assert.True(game.Controller.HasCar("car3"));
                game.Do("drag CarsSlider -300");
                Assert.Equal("car3", game.Controller.selectedCarId);
                Assert.True(game.Find("PlayButton").GetComponent<Button>().interactable);
                // Position 2 is the third car on the slider.
                Assert.Equal(2, game.Controller.carsSliderSelectedPosition);
            }
        }

        /// <summary>In chapter mode only the chapter's car is shown and the slider does not move.</summary>
        [Fact]
        public void ChapterModeShowsOnlyTheChaptersCar()
        {
            using (Game game = new Game())
            {
                game.ToMenu();
                // Chapter mode has no Car2, and the drag leaves the slider at position 0.
                game.Do("tap Chapter1Item", "drag CarsSlider -300");
                Assert.Null(game.Find("Car2"));
                Assert.Equal("car1", game.Controller.selectedCarId);
                Assert.Equal(0, game.Controller.carsSliderSelectedPosition);
            }
        }

        [Fact]
        public void PartAtItsLastLevelShowsAsMaxed()
        {
            using (Game game = new Game())
            {
                game.ToMenu();
                // Engine at level 15 is shown as upgraded; the tires at their first level are not.
                game.Controller.SetCarData("car1", "engineUpgradeLevel", 15);
                game.Do("tap Chapter1Item");
                Assert.NotNull(game.Find("EngineUpgradeButton/UpgradedPanel"));
                Assert.Null(game.Find("TireUpgradeButton/UpgradedPanel"));
            }
        }

        /// <summary>A locked chapter does nothing; Escape asks to quit, and yes ends the program.</summary>
        [Fact]
        public void LockedChapterStaysAndEscapeQuits()
        {
            using (Game game = new Game())
            {
                game.ToMenu();
                // ToMenu without freeMode leaves free mode locked, so the tap keeps the menu.
                game.Do("tap FreeModeItem");
                Assert.NotNull(game.Find("MenuPanel"));
                Assert.NotNull(game.Find("FreeModeItem/LockedImage"));
                // Escape opens the quit question; yes asks the engine to quit.
                game.Do("key Escape down", "tap YesButton");
                Assert.True(Engine.QuitRequested);
            }
        }
    }
}
