/*
 * Points the save directory at a fresh temporary folder through an environment variable and sets
 * up a SharedSaveDevice for GameData. It then saves slot two through the load and save screen,
 * wipes the in-memory state, and loads it back with a second Visuals. The Awards flags are written
 * in an alternating pattern and flipped before loading, so a value read into the wrong line shows
 * up. Dispose detaches the device, clears the variable and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EasyStorage;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// The save file through the game's own load and save screen, as the game reaches it once the
    /// trial check lets Load Game through.
    /// </summary>
    public class SaveFileTests : IDisposable
    {
        /// <summary>
        /// The A button alone pressed, with sticks, triggers and D-pad at rest.
        /// </summary>
        static readonly GamePadState APressed = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(Buttons.A), new GamePadDPad());

        /// <summary>
        /// A new GUID for each test instance keeps every test's saves apart.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "saves-" + Guid.NewGuid());

        public SaveFileTests()
        {
            // The saved file is later read from root joined with the container and slot names, so
            // this variable decides where the device writes.
            Environment.SetEnvironmentVariable("SPACESHOOTER_SAVES", root);
            Sound.Restart();
            AudioManager.InitializeAudio();
            SharedSaveDevice device = new SharedSaveDevice();
            // The device is prompted and updated once before GameData gets it, so it has been
            // through its selection step before any save or load.
            device.PromptForDevice();
            device.Update(new GameTime());
            GameData.SaveDevice = device;
        }

        public void Dispose()
        {
            GameData.SaveDevice = null;
            Environment.SetEnvironmentVariable("SPACESHOOTER_SAVES", null);
            // The delete is recursive and removes the container folders the save created.
            Directory.Delete(root, true);
        }

        /// <summary>
        /// The slot is chosen on the release of A after a press.
        /// </summary>
        static void PressAndReleaseA(Visuals visuals, string gameMode)
        {
            foreach (GamePadState pad in new[] { APressed, new GamePadState() })
            {
                // The values 3, 14, "numa", 120, 7, true, false and 33 are what a save writes. The
                // load assertions map them to levels unlocked, checkpoint, ship, enemies
                // destroyed, enemies destroyed this level, ally one alive, ally two alive and
                // shots fired this level.
                visuals.UpdateLoadSaveScreen(new KeyboardState(), pad, gameMode, 3, 14, "numa", 120, 7, true, false, 33);
            }
        }

        [Fact]
        public void ASavedSlotLoadsBackItsProgressAndAwards()
        {
            // Alternating flags, so a line out of place shows.
            FieldInfo[] flags = typeof(Awards).GetFields(BindingFlags.Public | BindingFlags.Static);
            // Even-indexed flags are true and odd-indexed ones false.
            bool[] saved = flags.Select((flag, i) => i % 2 == 0).ToArray();
            for (int i = 0; i < flags.Length; i++)
            {
                flags[i].SetValue(null, saved[i]);
            }

            Visuals saving = new Visuals();
            // Item 2 picks the second slot, whose file name is GameData.saveTwo.
            saving.selectedLoadSaveItem = 2;
            saving.missilesAvailable = true;
            saving.powerupMeter = 40;
            saving.saveFilePlayerIsANoob = true;
            PressAndReleaseA(saving, "saveGame");

            Assert.True(GameData.SaveDevice.FileExists(GameData.containerName, GameData.saveTwo));
            // The save file is written as 38 lines.
            Assert.Equal(38, File.ReadAllLines(Path.Combine(root, GameData.containerName, GameData.saveTwo)).Length);

            for (int i = 0; i < flags.Length; i++)
            {
                // Every flag is inverted, so a passing load must have rewritten each one from the
                // file.
                flags[i].SetValue(null, !saved[i]);
            }
            Visuals loading = new Visuals();
            loading.selectedLoadSaveItem = 2;
            PressAndReleaseA(loading, "loadGame");

            Assert.True(loading.dataLoaded);
            // The saving Visuals' powerupMeter of 40 comes back as checkpointPowerUpMeter.
            Assert.Equal(new[] { 3, 14, 120, 7, 33, 40 }, new[] { loading.saveFileLevelsUnlocked, loading.saveFileCheckpointNumber, loading.saveFileNumOfEnemiesDestroyed, loading.saveFileNumOfEnemiesDestroyedThisLevel, loading.saveFileShotsFiredThisLevel, loading.checkpointPowerUpMeter });
            Assert.Equal("numa", loading.saveFileCheckpointShip);
            // missilesAvailable and saveFilePlayerIsANoob, both set on the saving side, come back
            // as checkpointMissilesAvailable and saveFilePlayerIsANoob. Rapid fire and
            // invincibility were never set, so they stay false.
            Assert.Equal(new[] { true, false, false, true, false, true }, new[] { loading.saveFileAllyOneAlive, loading.saveFileAllyTwoAlive, loading.checkpointRapidFireAvailable, loading.checkpointMissilesAvailable, loading.checkpointInvincibilityAvailable, loading.saveFilePlayerIsANoob });
            Assert.Equal(saved, flags.Select(flag => (bool)flag.GetValue(null)));
        }
    }
}
