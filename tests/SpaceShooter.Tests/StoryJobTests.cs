using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// The intro, flight, the three levels' stories and the sound, each through Game1 as a player
    /// reaches it. The stories start from a save file at a checkpoint.
    /// </summary>
    public class StoryJobTests
    {
        /// <summary>
        /// Title, Start Game, and level one, the Ghoul and Normal taken as they are offered.
        /// </summary>
        internal static GameDriver StartLevelOne()
        {
            GameDriver game = new GameDriver();
            game.Press("Start");
            game.Press(Keys.Enter);
            game.Until(() => game.Mode == "shipSelection", 80, "level select");
            game.Press(Keys.Enter);
            game.Press(Keys.Enter);
            game.Press(Keys.Enter);
            game.Until(() => game.Mode == "introScene", 120, "intro");
            return game;
        }

        /// <summary>
        /// Writes save slot one at the checkpoint, loads it through Load Game (the test turns the
        /// trial off for that) and continues it through the level page's checkpoint item.
        /// </summary>
        static GameDriver ContinueFrom(int checkpoint)
        {
            GameDriver game = new GameDriver();
            string folder = Path.Combine(game.SaveRoot, GameData.containerName);
            Directory.CreateDirectory(folder);
            string[] progress = { "3", checkpoint.ToString(), "ghoul", "0", "0", "0", "True", "True", "False", "False", "False", "0" };
            File.WriteAllLines(Path.Combine(folder, GameData.saveOne), progress.Concat(Enumerable.Repeat("False", 26)));

            game.Press("Start");
            game.Until(() => GameData.SaveDevice != null, 30, "storage device");
            Guide.IsTrialMode = false;
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Until(() => game.Get<Color>("visuals", "loadSaveGameColor") == Color.White, 80, "load screen");
            game.Press("A");
            game.Press("B");
            game.Until(() => game.Mode == "mainMenu", 80, "main menu");
            game.Press(Keys.Up);
            game.Press(Keys.Enter);
            game.Until(() => game.Mode == "shipSelection", 80, "level select");
            game.Press(Keys.Left);
            game.Press(Keys.Enter);
            game.Press(Keys.Enter);
            game.Press(Keys.Enter);
            game.Until(() => game.Mode == "gameMode", 120, "flight");
            game.Frames(1);
            return game;
        }

        internal static string Objective()
        {
            return (string)typeof(StoryManager).GetField("currentObjective", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        static List<Cue> ActiveCues()
        {
            return (List<Cue>)typeof(AudioEngine).GetField("ActiveCues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AudioManager.engine);
        }

        [Fact]
        public void IntroSkippedWithAOnThePadStartsLevelOneFlight()
        {
            using (GameDriver game = StartLevelOne())
            {
                Assert.False(AudioManager.music.IsPlaying);
                game.Frames(2);
                game.Press("A");
                game.Until(() => game.Mode == "gameMode", 120, "flight");
                game.Frames(1);

                Assert.Equal("HIVII_level1", AudioManager.music.Name);
                Assert.Equal(12, StoryManager.currentCheckpoint);
                Assert.Equal("2", AudioManager.VO.Name);
                Assert.Equal(150, game.Get<Enemy[]>("enemyList").Count(enemy => enemy.isActive));
                Assert.All(game.Get<Ally[]>("allyList"), ally => Assert.True(ally.isActive));
                Assert.Equal(10, game.Get<Ship>("ship").health);
            }
        }

        [Fact]
        public void FlightSteersThrustsFiresAndPausesUnderItsOwnBloom()
        {
            using (GameDriver game = ContinueFrom(12))
            {
                BloomComponent bloom = game.Get<BloomComponent>("bloom");
                Ship ship = game.Get<Ship>("ship");
                Assert.Same(BloomSettings.PresetSettings[5], bloom.Settings);
                Assert.Contains(game.Get<Enemy[]>("enemyList"), enemy => enemy.isActive && enemy.radarPositionInRange);
                Assert.All(game.Get<Ally[]>("allyList"), ally => Assert.True(ally.isActive && ally.followingPlayer));

                VirtualGamePad.Set("RightTrigger", 1);
                VirtualGamePad.Set("LeftX", -1);
                game.Frames(10);
                VirtualGamePad.Set("RightTrigger", 0);
                VirtualGamePad.Set("LeftX", 0);
                Assert.True(ship.Velocity.Length() > 1000);
                Assert.True(ship.Direction.X < -0.1f);

                game.Press(Keys.Space);
                Assert.True(game.Get<int>("shotsFired") > 0);
                Assert.Contains(game.Get<Laserbolt>("Laserbolts").bolt, bolt => bolt.alive && bolt.playersBolt);
                Assert.Contains(ActiveCues(), cue => cue.Name == "spacesfx_ghoullaser");

                game.Press(Keys.P);
                Assert.Equal("pauseMenu", game.Mode);
                Assert.Same(BloomSettings.PresetSettings[7], bloom.Settings);
                Assert.False(game.Get<ParticleSystem>("explosionParticles").Enabled);
                Assert.True(ActiveCues().Single(cue => cue.Name == "spacesfx_ghoulengine").IsPaused);
                game.Press(Keys.P);
                Assert.Equal("gameMode", game.Mode);
                Assert.Same(BloomSettings.PresetSettings[5], bloom.Settings);
            }
        }

        [Fact]
        public void LevelOneEndsWhenVoiceOverFivePlayedOnARestoreAtFifteenStops()
        {
            using (GameDriver game = ContinueFrom(15))
            {
                Assert.True(AudioManager.VO.IsPlaying);
                Assert.Equal("5", AudioManager.VO.Name);
                Assert.Equal(-10, AudioManager.musicFadeVolume);
                Assert.False(StoryManager.missionAccomplished);

                game.Until(() => game.Mode == "missionAccomplished", 300, "mission accomplished");
                Assert.True(StoryManager.missionAccomplished);
                Assert.Equal("HIVII_missionaccomplishedintro", AudioManager.music.Name);
            }
        }

        [Fact]
        public void LevelTwoOpensOnVoiceOverSixWithGunsHeldThenItsMusicAndFighters()
        {
            using (GameDriver game = ContinueFrom(21))
            {
                Assert.Equal(22, StoryManager.currentCheckpoint);
                Assert.Equal("6", AudioManager.VO.Name);
                Assert.False(AudioManager.music.IsPlaying);
                Assert.Equal(3, game.Get<CapitalShip[]>("capitalList").Count(ship => ship.isActive && ship.name == "morena"));
                game.Press(Keys.Space);
                Assert.Equal(0, game.Get<int>("shotsFired"));

                game.Until(() => StoryManager.currentCheckpoint == 23, 200, "checkpoint 23");
                Assert.Equal("HIVII_level2", AudioManager.music.Name);
                Assert.True(AudioManager.music.IsPlaying);
                game.Frames(1);
                Assert.Equal("Destroy the fighters.", Objective());
            }
        }

        [Fact]
        public void LevelThreeRestoredAfterUrsaWarnsOnVoiceOverFifteenThenSendsToTheJammers()
        {
            using (GameDriver game = ContinueFrom(33))
            {
                Assert.Equal("15", AudioManager.VO.Name);
                Assert.Equal("HIVII_level3", AudioManager.music.Name);
                Assert.False(AudioManager.music.IsPlaying);
                Assert.True(StoryManager.ursaDestroyed);
                Assert.False(game.Get<CapitalShip[]>("capitalList")[3].isActive);
                Assert.Equal(1, game.Get<Ship>("ship").health);

                game.Until(() => StoryManager.currentCheckpoint == 34, 200, "checkpoint 34");
                game.Frames(1);
                Assert.Equal("Disable all radio jammers.", Objective());
            }
        }

        [Fact]
        public void EachScreenPlaysItsMusicAndTheMenusTheirEffects()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Frames(1);
                Assert.Equal("HIVII_mainmenuloop", AudioManager.music.Name);
                game.Press("Start");
                game.Press(Keys.Down);
                Assert.Contains(ActiveCues(), cue => cue.Name == "sfx_menumove");
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Equal("HIVII_awardmenuloop", AudioManager.music.Name);
                game.Until(() => game.Mode == "awards", 80, "awards");
                game.Press(Keys.B);
                Assert.Equal("HIVII_mainmenuloop", AudioManager.music.Name);
                Assert.Contains(ActiveCues(), cue => cue.Name == "sfx_menuselect");
                game.Until(() => game.Mode == "mainMenu", 80, "main menu");
                game.Press(Keys.Up);
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                Assert.Equal("HIVII_missionselect", AudioManager.music.Name);
                Assert.True(AudioManager.music.IsPlaying);
            }
        }
    }
}
