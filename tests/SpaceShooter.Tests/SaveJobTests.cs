using System.Collections.Generic;
using System.IO;
using System.Linq;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// Saving, loading and continuing, death and retry, the end of a mission and the power-ups,
    /// played through Game1. All but the save start from a slot's file loaded behind the trial
    /// check and continued through the level page's checkpoint item.
    /// </summary>
    public class SaveJobTests
    {
        /// <summary>
        /// Writes slot one in the 38-line save format: the twelve progress values (levels
        /// unlocked, checkpoint, ship, kills, kills and shots this level, the two wingmen, the
        /// three power-ups, the meter), then the 25 award and level flags and the tutorial flag,
        /// true at the given indexes (7 is awardEight100Enemies, 18 playerNeverDied).
        /// </summary>
        static void WriteSlotOne(GameDriver game, string progress, params int[] flagsSet)
        {
            string folder = Path.Combine(game.SaveRoot, GameData.containerName);
            Directory.CreateDirectory(folder);
            IEnumerable<string> flags = Enumerable.Range(0, 26).Select(i => flagsSet.Contains(i).ToString());
            File.WriteAllLines(Path.Combine(folder, GameData.saveOne), progress.Split(' ').Concat(flags));
        }

        /// <summary>
        /// From the main menu's first item, with trial off: Load Game, slot one, back.
        /// </summary>
        static void LoadSlotOne(GameDriver game)
        {
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Until(() => game.Get<Color>("visuals", "loadSaveGameColor") == Color.White, 100, "the load screen");
            game.Press("A");
        }

        /// <summary>
        /// From the load screen: back to the menu, Start Game, the checkpoint item (14), the ship
        /// and difficulty pages as they stand, and into flight.
        /// </summary>
        static void StartFromCheckpoint(GameDriver game)
        {
            game.Press("B");
            game.Until(() => game.Mode == "mainMenu", 100, "the menu");
            game.Press(Keys.Up);
            game.Press(Keys.Enter);
            game.Until(() => game.Mode == "shipSelection", 100, "the level page");
            game.Press(Keys.Left);
            game.Press(Keys.Enter);
            game.Press(Keys.Enter);
            game.Press(Keys.Enter);
            game.Until(() => game.Mode == "gameMode", 200, "flight");
        }

        static void Continue(GameDriver game, string progress, params int[] flagsSet)
        {
            WriteSlotOne(game, progress, flagsSet);
            game.Press("Start");
            Guide.IsTrialMode = false;
            LoadSlotOne(game);
            StartFromCheckpoint(game);
        }

        static Ship Ship(GameDriver game)
        {
            return game.Get<Ship>("ship");
        }

        [Fact]
        public void SavingFromThePauseMenuWritesTheSlotThroughTheStorageDevice()
        {
            using (GameDriver game = new GameDriver())
            {
                // Start picks the pad and asks for the storage device, which answers the handler
                // Game1 attaches after asking.
                game.Press("Start");
                Assert.True(GameData.SaveDevice.IsReady);

                game.Press(Keys.Enter);
                game.Until(() => game.Mode == "shipSelection", 100, "the level page");
                game.Press(Keys.Enter);
                game.Press(Keys.Enter);
                game.Press(Keys.Enter);
                game.Until(() => game.Mode == "introScene", 200, "the intro");
                game.Frames(1);
                game.Press("A");
                game.Until(() => game.Mode == "gameMode" && !game.Get<bool>("transitionIntroToGame"), 200, "flight");

                game.Press(Keys.P);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Equal("saveGame", game.Mode);
                game.Until(() => game.Get<Color>("visuals", "loadSaveGameColor") == Color.White, 100, "the save screen");
                game.Press("DPadDown");
                game.Press("A");

                // The screen reads the slots back through the device after the save.
                Assert.True(game.Get<bool>("visuals", "dataSaved"));
                Assert.Equal("The Battle Above Earth", game.Get<string>("visuals", "saveFileTwoCurrentLevel"));
                string[] lines = File.ReadAllLines(Path.Combine(game.SaveRoot, GameData.containerName, GameData.saveTwo));
                Assert.Equal(38, lines.Length);
                Assert.Equal(new[] { "1", "12", "ghoul" }, lines.Take(3));
            }
        }

        [Fact]
        public void LoadGameIsRefusedInTrialAndBehindItASlotContinuesFromItsCheckpoint()
        {
            using (GameDriver game = new GameDriver())
            {
                WriteSlotOne(game, "2 24 numa 120 37 80 True False False True False 6", 7, 18);
                game.Press("Start");
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Equal("mainMenu", game.Mode);
                Assert.Contains(Sound.ActiveCues(), cue => cue.Name == "sfx_powerupactivationfailed");

                game.Press(Keys.Up);
                Guide.IsTrialMode = false;
                LoadSlotOne(game);
                Assert.True(game.Get<bool>("visuals", "dataLoaded"));
                Assert.True(Awards.awardEight100Enemies);
                Assert.True(Awards.playerNeverDied);
                Assert.Equal(2, game.Get<int>("levelsUnlocked"));

                StartFromCheckpoint(game);
                Assert.Equal(2, game.Get<int>("level"));
                Assert.Equal(24, StoryManager.currentCheckpoint);
                Assert.Equal(new[] { 120, 37, 80, 6 }, new[] { game.Get<int>("enemiesDestroyed"), game.Get<int>("enemiesDestroyedThisLevel"), game.Get<int>("shotsFired"), game.Get<int>("visuals", "powerupMeter") });
                Assert.True(game.Get<bool>("visuals", "missilesAvailable"));
                Assert.Equal(new[] { true, false }, game.Get<Ally[]>("allyList").Select(ally => ally.isActive));
                // Before checkpoint 25 the transports are back.
                Assert.Contains(game.Get<CapitalShip[]>("capitalList"), ship => ship.name == "morena" && ship.isActive);
            }
        }

        [Fact]
        public void DeathOffersARetryFromTheLastCheckpointOrAQuitToTheMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                Continue(game, "3 32 ghoul 120 0 80 False False False False False 6", 18);
                game.Frames(2);
                VirtualGamePad.Set("A", 1);
                game.Until(() => game.Get<int>("shotsFired") > 80, 50, "a shot");
                VirtualGamePad.Set("A", 0);

                // The placeholder models are small, so a hit is rare (a minute of ramming the
                // fighters gave one): the test takes the last hit point itself.
                Ship(game).health = 0;
                game.Frames(2);
                Assert.False(Awards.playerNeverDied);
                game.Press(Keys.Space);
                game.Until(() => game.Mode == "gameMode" && !game.Get<bool>("transitionGameReset"), 200, "the retry");
                Assert.Equal(32, StoryManager.currentCheckpoint);
                Assert.Equal(3, game.Get<int>("level"));
                Assert.Equal(80, game.Get<int>("shotsFired"));
                Assert.Equal(10, Ship(game).health);

                Ship(game).health = 0;
                game.Frames(2);
                game.Press("B");
                game.Until(() => game.Mode == "mainMenu", 200, "the menu");
            }
        }

        [Fact]
        public void AFinishedMissionEvaluatesTheAwardsAndAGoesToTheNextLevel()
        {
            using (GameDriver game = new GameDriver())
            {
                // At checkpoint 15 the mission ends with voice-over 5.
                Continue(game, "1 15 ghoul 120 40 90 True True False False False 0");
                game.Until(() => game.Mode == "missionAccomplished", 300, "the results screen");
                game.Frames(2);
                Assert.True(Awards.levelOneBeatenGhoul);
                Assert.True(Awards.noAllyCasualtiesOne);
                Assert.True(Awards.awardEight100Enemies);

                game.Press("A");
                game.Until(() => game.Mode == "gameMode" && !game.Get<bool>("transitionMissionToGame"), 200, "level two");
                Assert.Equal(2, game.Get<int>("level"));
                Assert.Equal(2, game.Get<int>("levelsUnlocked"));
                Assert.Equal(22, StoryManager.currentCheckpoint);
                Assert.Equal(0, game.Get<int>("shotsFired"));
            }
        }

        [Fact]
        public void AFullMeterBuysAPowerUpThatXActivatesAndTheBumperCycles()
        {
            using (GameDriver game = new GameDriver())
            {
                Continue(game, "1 14 ghoul 120 0 0 True True False False False 10");
                game.Press(Keys.T);
                game.Press(Keys.X);
                Assert.True(game.Get<bool>("visuals", "missilesAvailable"));
                Assert.Equal(0, game.Get<int>("visuals", "powerupMeter"));

                game.Press("X");
                Assert.Equal("Missiles", game.Get<string>("visuals", "activePowerUp"));
                VirtualGamePad.Set("A", 1);
                game.Until(() => game.Get<List<Game1.Missile>>("missileList").Count > 0, 20, "a missile");
                VirtualGamePad.Set("A", 0);

                game.Press("LeftShoulder");
                game.Press("LeftShoulder");
                Assert.Equal(1, game.Get<int>("visuals", "selectedPowerUp"));
            }
        }
    }
}
