using Xunit;

namespace ZombDrive.Tests
{
    public class DevelopmentTests
    {
        /// <summary>A level typed into the development panel is set, and closing the panel saves it.</summary>
        [Fact]
        public void DevelopmentPanelSetsALevelAndSavesOnClose()
        {
            using (Game game = new Game())
            {
                game.ToMenu();
                game.Do("tap DevelopmentButton");
                Assert.Equal("1", game.Find("EngineUpgradeLevelInputField").GetComponent<UnityEngine.UI.InputField>().text);
                game.Do("type EngineUpgradeLevelInputField 7", "tap DevelopmentPanel/CloseButton");
                Assert.Equal(7L, game.SaveFile()["engineUpgradeLevel"]);
            }
        }

        [Fact]
        public void TextThatIsNotANumberLeavesTheValue()
        {
            using (Game game = new Game())
            {
                game.ToMenu();
                game.Do("tap DevelopmentButton", "type DamageFromRockInputField rocks");
                Assert.Equal(-8, game.Controller.damageFromRock);
                game.Do("type DamageFromRockInputField 12");
                Assert.Equal(12, game.Controller.damageFromRock);
            }
        }

        /// <summary>Below the frame-rate threshold the sampler turns the pretty effects off; a held touch names the object under it.</summary>
        [Fact]
        public void SlowFrameRateDisablesEffectsAndTouchNamesTheObject()
        {
            using (Game game = new Game())
            {
                game.ToMenu(freeMode: true);
                game.ToDrive("FreeModeItem");
                game.Level.GetComponent<FPSSampler>().averageFPSTreshold = 100f;
                game.Do("wait 1.5");
                game.Place("Zombie", 6f);
                game.Do("touch 960 700");
                Assert.Equal("Zombie(Clone)", game.Text("SteerText"));

                game.Do("wait 5");
                Assert.Null(game.Find("ParticleEffects"));
                game.Do("wait 2.5");
                Assert.Null(game.Find("DustLayer"));
            }
        }
    }
}
