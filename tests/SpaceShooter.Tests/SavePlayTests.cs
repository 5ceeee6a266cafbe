using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EasyStorage;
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
    public class SavePlayTests
    {
        static Ship Ship(GameDriver game)
        {
            return game.Get<Ship>("ship");
        }

        /// <summary>
        /// On the death screen: Space, held until the retry's fade starts.
        /// </summary>
        static void Retry(GameDriver game)
        {
            game.Hold(Keys.Space);
            game.Until(() => game.Get<bool>("transitionGameReset"), 50, "Space's retry");
            game.Release(Keys.Space);
        }

        [Fact]
        public void SavingFromThePauseMenuWritesTheSlotThroughTheStorageDevice()
        {
            using (GameDriver game = GameDriver.StartLevelOne())
            {
                // Start picked the pad and asked for the storage device, which answered the
                // handler Game1 attaches after asking.
                Assert.True(GameData.SaveDevice.IsReady);

                game.Frames(1);
                game.Press("A");
                game.Until(() => game.Mode == "gameMode" && !game.Get<bool>("transitionIntroToGame"), 200, "flight");

                game.Press(Keys.P);
                game.Press(Keys.Down);
                // With no storage device set, the save screen goes back to the pause menu.
                IAsyncSaveDevice device = GameData.SaveDevice;
                GameData.SaveDevice = null;
                game.Press(Keys.Enter);
                Assert.Equal("pauseMenu", game.Mode);
                GameData.SaveDevice = device;
                game.Press(Keys.Enter);
                Assert.Equal("saveGame", game.Mode);
                game.Until(() => game.Get<Color>("visuals", "loadSaveGameColor") == Color.White, 100, "the save screen");
                game.Press("DPadDown");

                // A device that is no longer ready when A is released saves nothing and reports
                // nothing.
                VirtualGamePad.Set("A", 1);
                game.Frames(3);
                GameData.SaveDevice = new SaveDevice();
                VirtualGamePad.Set("A", 0);
                game.Frames(1);
                Assert.False(game.Get<bool>("visuals", "dataSaved"));
                Assert.DoesNotContain(Sound.ActiveCues(), cue => cue.Name == "sfx_gamenotification");
                Assert.Equal("pauseMenu", game.Mode);
                GameData.SaveDevice = device;
                game.Press(Keys.Enter);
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
                game.WriteSlotOne("2 24 numa 120 37 80 True False False True False 6", 7, 18);
                game.Press("Start");
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Equal("mainMenu", game.Mode);
                Assert.Contains(Sound.ActiveCues(), cue => cue.Name == "sfx_powerupactivationfailed");

                // Behind it, before the storage device is chosen, Load Game stays on the menu.
                Guide.IsTrialMode = false;
                FieldInfo storageConfigured = typeof(Game1).GetField("storageConfigured", BindingFlags.NonPublic | BindingFlags.Instance);
                GameData.SaveDevice = null;
                storageConfigured.SetValue(game.Game, 1);
                game.Press(Keys.Enter);
                Assert.Equal("mainMenu", game.Mode);
                storageConfigured.SetValue(game.Game, 0);

                game.Press(Keys.Up);
                game.LoadSlotOne();
                Assert.True(game.Get<bool>("visuals", "dataLoaded"));
                Assert.True(Awards.awardEight100Enemies);
                Assert.True(Awards.playerNeverDied);
                Assert.Equal(2, game.Get<int>("levelsUnlocked"));

                game.StartFromCheckpoint();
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
                // Level three at Ursa, on Hardcore, where her cannons find a ship that waits.
                game.WriteSlotOne("3 32 ghoul 120 0 80 False False False False False 6", 18);
                game.Press("Start");
                Guide.IsTrialMode = false;
                game.LoadSlotOne();
                game.StartFromCheckpoint(Keys.Right);
                Assert.Equal(5, Ship(game).health);

                game.Until(() => Ship(game).health <= 0, 600, "Ursa's cannons");
                game.Frames(2);
                Assert.False(Awards.playerNeverDied);
                Retry(game);
                // The retry refills the health behind the full fade; the fade back out is flown,
                // under fire.
                game.Until(() => Ship(game).health > 0, 200, "the retry");
                Assert.Equal(32, StoryManager.currentCheckpoint);
                Assert.Equal(3, game.Get<int>("level"));
                Assert.Equal(80, game.Get<int>("shotsFired"));
                // Refilled to Hardcore's 5, less any bolt of Ursa's already on its way.
                Assert.InRange(Ship(game).health, 1, 5);
                game.Until(() => game.Mode == "gameMode" && !game.Get<bool>("transitionGameReset"), 200, "the end of the fade");

                game.Until(() => Ship(game).health <= 0, 600, "Ursa's cannons");
                game.Frames(2);
                game.Press("B");
                game.Until(() => game.Mode == "mainMenu", 200, "the menu");
            }
        }

        [Fact]
        public void AtLevelOneTheFightersTallyFollowsTowerCrashesAndRetriesAndDeathSendsTheWingmenBack()
        {
            using (GameDriver game = GameDriver.Continue("1 12 ghoul 120 0 0 True True False False False 0"))
            {
                Enemy[] enemies = game.Get<Enemy[]>("enemyList");
                Ally[] allies = game.Get<Ally[]>("allyList");
                Func<int> tally = () => game.Get<int>("numOfAliveEnemies");
                game.Frames(2);
                Assert.Equal(enemies.Count(enemy => enemy.isActive), tally());

                // A fighter with its last point of health flown into the tower's leg.
                BoundingSphere leg = (BoundingSphere)typeof(LevelScenery).GetField("lookoutTowerSphereFifteen", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                enemies[0].position = leg.Center;
                enemies[0].health = 1;
                game.Until(() => !enemies[0].isActive, 5, "the crash");
                Assert.Equal(enemies.Count(enemy => enemy.isActive), tally());

                // At the player's death the wingmen back off for ten updates, then fly free.
                Ship(game).health = 0;
                game.Frames(1);
                Assert.All(allies, ally => Assert.True(ally.followingPlayer && ally.refreshMovements && ally.thrust < 0));
                game.Until(() => allies.All(ally => !ally.followingPlayer), 20, "free flight");

                // The retry's new wave is counted once.
                game.Frames(2);
                Retry(game);
                game.Until(() => game.Mode == "gameMode" && !game.Get<bool>("transitionGameReset"), 300, "the end of the fade");
                Assert.Equal(enemies.Count(enemy => enemy.isActive), tally());
            }
        }

        [Fact]
        public void ARetryAtTheJammersLeavesUrsaDestroyed()
        {
            using (GameDriver game = GameDriver.Continue("3 34 ghoul 120 0 80 False False False False False 0"))
            {
                // The checkpoint is snapshotted on the first update of flight; then a hit takes
                // the last point of health.
                game.Frames(2);
                Ship(game).health = 0;
                game.Frames(2);
                Retry(game);
                game.Until(() => game.Mode == "gameMode" && !game.Get<bool>("transitionGameReset"), 300, "the end of the fade");
                game.Frames(10);

                Assert.Equal(34, StoryManager.currentCheckpoint);
                Assert.False(game.Get<CapitalShip[]>("capitalList")[3].isActive);
                Assert.True(Ship(game).health > 0);
            }
        }

        [Theory]
        [InlineData(1, 2)]
        [InlineData(3, 3)]
        public void AFinishedMissionEvaluatesTheAwardsAndAGoesToTheNextLevel(int unlocked, int unlockedAfter)
        {
            // At checkpoint 15 the mission ends with voice-over 5; a replay with all three levels
            // unlocked keeps them.
            using (GameDriver game = GameDriver.Continue(unlocked + " 15 ghoul 120 40 90 True True False False False 0"))
            {
                game.Until(() => game.Mode == "missionAccomplished", 300, "the results screen");
                game.Frames(2);
                Assert.True(Awards.levelOneBeatenGhoul);
                Assert.True(Awards.noAllyCasualtiesOne);
                Assert.True(Awards.awardEight100Enemies);

                game.Press("A");
                game.Until(() => game.Mode == "gameMode" && !game.Get<bool>("transitionMissionToGame"), 200, "level two");
                Assert.Equal(2, game.Get<int>("level"));
                Assert.Equal(unlockedAfter, game.Get<int>("levelsUnlocked"));
                // Level two opens at 21, which moves on to 22 at once and to 23 when voice-over 6
                // ends.
                Assert.InRange(StoryManager.currentCheckpoint, 22, 23);
                Assert.Equal(0, game.Get<int>("shotsFired"));
            }
        }

        [Fact]
        public void AFullMeterBuysAPowerUpThatXActivatesAndTheBumperCycles()
        {
            using (GameDriver game = GameDriver.Continue("1 14 ghoul 120 0 0 True True False False False 10"))
            {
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
