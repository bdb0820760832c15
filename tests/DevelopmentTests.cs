/*
 * Tests the garage's development panel: what is typed into its input fields changes the
 * controller's values and the next drive, and text that is not a number leaves a value as it was.
 * A third test lowers the frame-rate sampler's threshold during a free-mode drive and checks the
 * effects it removes.
 */
using Xunit;

namespace ZombDrive.Tests
{
    public class DevelopmentTests
    {
        /// <summary>A level typed into the garage's development panel is the one the next drive starts with.</summary>
        [Fact]
        public void DevelopmentPanelLevelReachesTheDrive()
        {
            using (Game game = new Game())
            {
                game.ToMenu();
                game.Do("tap Chapter1Item", "tap DevelopmentButton");
                // The panel opens showing the shield's current level, 1.
                Assert.Equal("1", game.Find("ShieldUpgradeLevelInputField").GetComponent<UnityEngine.UI.InputField>().text);
                game.Do("type ShieldUpgradeLevelInputField 40", "tap DevelopmentPanel/CloseButton", "tap PlayButton", "wait 0.5");
                ShieldStats shield = game.Controller.carStats["car1"].shieldStats;
                // Level 40 is 39 steps above level 1; with startQty 100 and additionalPerLevel 10,
                // healthMax would be 100 + 39 × 10 = 490.
                Assert.Equal(shield.startQty + 39 * shield.additionalPerLevel, game.Player.healthMax);
            }
        }

        [Fact]
        public void TextThatIsNotANumberLeavesTheValue()
        {
            using (Game game = new Game())
            {
                game.ToMenu();
                game.Do("tap Chapter1Item", "tap DevelopmentButton", "type DamageFromRockInputField rocks");
                // The value is still the one it had before "rocks" was typed.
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
                // A threshold of 100 FPS makes the sampled average fall below it.
                game.Level.GetComponent<FPSSampler>().averageFPSTreshold = 100f;
                game.Do("wait 1.5");
                // A zombie 6 units ahead lies under the touch at 960, 700, so SteerText names its
                // clone.
                game.Place("Zombie", 6f);
                game.Do("touch 960 700");
                Assert.Equal("Zombie(Clone)", game.Text("SteerText"));

                // The effects go one at a time: particles after five more seconds, the dust layer
                // after two and a half more.
                game.Do("wait 5");
                Assert.Null(game.Find("ParticleEffects"));
                game.Do("wait 2.5");
                Assert.Null(game.Find("DustLayer"));
            }
        }
    }
}
