/*
 * Tests the save file between program starts: Game.Start runs the program again over the same save
 * folder, so what it reads back shows what was written. The tests cover garage and option changes,
 * a save edited behind its checksum, and the music setting carried from the menu to a drive.
 */
using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

namespace ZombDrive.Tests
{
    public class ProgressTests
    {
        /// <summary>What the garage changed is saved, and a second start reads it back.</summary>
        [Fact]
        public void ProgressIsKeptBetweenStarts()
        {
            using (Game game = new Game())
            {
                // A new save: first play, with car1 owned.
                Assert.True(game.Controller.firstTimePlay);
                Assert.True(game.Controller.HasCar("car1"));
                game.ToMenu(zombBucks: 1000);
                // Vibrations are switched off and the chapters slider is moved to position 1, to
                // be checked after the restart.
                game.Do("tap OptionsButton", "toggle VibrationsToggle", "tap OptionsPanel/CloseButton", "drag ChaptersSlider -300");
                game.Do("tap Chapter1Item", "tap EngineUpgradeButton", "tap UpgradeButton");

                // A second start over the same save folder.
                game.Start();
                Assert.False(game.Controller.firstTimePlay);
                Assert.Equal(910, game.Controller.zombBucks);
                Assert.Equal(2, game.Controller.engineUpgradeLevel);
                // The level is also in car1's own data.
                Assert.Equal("2", game.Controller.GetCarData("car1").GetField("engineUpgradeLevel").ToString());
                Assert.False(game.Controller.vibrationsOn);
                Assert.Equal(1, game.Controller.menuSliderSelectedPosition);
                Assert.True(game.Controller.HasChapter("ZombRunChapter1"));
            }
        }

        /// <summary>A save file changed behind the checksum's back is deleted, its values unused, and the game quits; the next start is a new game's.</summary>
        [Fact]
        public void TamperedSaveIsDeletedAndTheGameQuits()
        {
            using (Game game = new Game())
            {
                string file = Path.Combine(game.Data, "playerData.dat");
                // Decrypts the save, turns "zombBucks":0 into 99999 and encrypts it again, leaving
                // the checksum unchanged.
                File.WriteAllText(file, Cipher.Encrypt(Cipher.Decrypt(File.ReadAllText(file)).Replace("\"zombBucks\":0", "\"zombBucks\":99999")));

                game.Start();
                // The edited value is not loaded, and the game asks to quit.
                Assert.True(Engine.QuitRequested);
                Assert.Equal(0, game.Controller.zombBucks);
                // The next start finds no save and begins a new game.
                game.Start();
                Assert.True(game.Controller.HasCar("car1"));
                Assert.Equal(0, game.Controller.zombBucks);
            }
        }

        /// <summary>Music off mutes the menu's music and, saved, the drive's.</summary>
        [Fact]
        public void MusicSettingMutesMenuAndDrive()
        {
            using (Game game = new Game())
            {
                game.ToMenu(freeMode: true);
                // Music off mutes only the music source; effects still play, and the setting is
                // saved at once.
                game.Do("tap OptionsButton", "toggle MusicToggle");
                Assert.True(game.Find("MainMenuAudio").GetComponent<AudioSource>().mute);
                Assert.False(game.Find("MainMenuAudioSFX").GetComponent<AudioSource>().mute);
                Assert.False((bool)game.SaveFile()["musicOn"]);

                game.Do("tap CloseButton");
                game.ToDrive("FreeModeItem");
                // The drive reads the saved setting and mutes its music as well.
                Assert.True(game.Find("GameplayMusic").GetComponent<AudioSource>().mute);
                Assert.False(game.Find("GameplayAudioSFX").GetComponent<AudioSource>().mute);
            }
        }
    }
}
