/*
 * Plays Game1 end to end through GameDriver, which feeds key, pad and VirtualGamePad input,
 * advances frames and reads private fields by name. Tests start either from the menus or from a
 * save line at a chosen checkpoint. They check StoryManager's checkpoint and objective, the music
 * and voice-over cues, and the state of the ships and weapons as frames pass. Until keeps stepping
 * until its condition holds, gives up after the frame count, and is labelled with what it waits
 * for.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ChaseCameraSample;
using Stubs;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// The intro, flight, the three levels' stories and the sound, each through Game1 as a player
    /// reaches it. The stories start from a save file at a checkpoint.
    /// </summary>
    public class StoryPlayTests
    {
        static GameDriver ContinueFrom(int checkpoint)
        {
            // The checkpoint sits second in the save line, after 3 and before the ship name ghoul.
            // The one frame afterwards lets the restore and the story's first step run before any
            // assertion.
            GameDriver game = GameDriver.Continue("3 " + checkpoint + " ghoul 0 0 0 True True False False False 0");
            game.Frames(1);
            return game;
        }

        internal static string Objective()
        {
            // currentObjective is private and static, so it is read from the type with a null
            // target.
            return (string)typeof(StoryManager).GetField("currentObjective", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void IntroSkippedWithAOnThePadStartsLevelOneFlight()
        {
            using (GameDriver game = GameDriver.StartLevelOne())
            {
                // No music plays before the first frames.
                Assert.False(AudioManager.music.IsPlaying);
                game.Frames(2);
                // A string names a pad button, while a Keys value presses a keyboard key.
                game.Press("A");
                game.Until(() => game.Mode == "gameMode", 120, "flight");
                game.Frames(1);

                // Skipping the intro lands on checkpoint 12, with the level music, voice-over "2",
                // 150 active enemies, every wingman active and full health of 10.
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
                // Flight runs under bloom preset 5. The pause menu switches it to preset 7, and
                // unpausing switches it back.
                Assert.Same(BloomSettings.PresetSettings[5], bloom.Settings);
                Assert.Contains(game.Get<Enemy[]>("enemyList"), enemy => enemy.isActive && enemy.radarPositionInRange);
                Assert.All(game.Get<Ally[]>("allyList"), ally => Assert.True(ally.isActive && ally.followingPlayer));

                // Full right trigger thrusts and full left on the stick turns left. Ten frames of
                // both must build speed past 1000 and swing the nose toward -X.
                VirtualGamePad.Set("RightTrigger", 1);
                VirtualGamePad.Set("LeftX", -1);
                game.Frames(10);
                VirtualGamePad.Set("RightTrigger", 0);
                VirtualGamePad.Set("LeftX", 0);
                Assert.True(ship.Velocity.Length() > 1000);
                Assert.True(ship.Direction.X < -0.1f);

                game.Press(Keys.Space);
                // One Space press must fire a player bolt and count it in shotsFired, along with
                // the ghoul's laser cue.
                Assert.True(game.Get<int>("shotsFired") > 0);
                Assert.Contains(game.Get<Laserbolt>("Laserbolts").bolt, bolt => bolt.alive && bolt.playersBolt);
                Assert.Contains(Sound.ActiveCues(), cue => cue.Name == "spacesfx_ghoullaser");

                // Pausing is refused while the fade into flight lasts.
                game.Until(() => !game.Get<bool>("transitionLevelToGame"), 200, "the end of the fade");
                game.Press(Keys.P);
                Assert.Equal("pauseMenu", game.Mode);
                Assert.Same(BloomSettings.PresetSettings[7], bloom.Settings);
                // Pausing disables the explosion particles and pauses the engine cue. Single
                // requires exactly one engine cue to be present.
                Assert.False(game.Get<ParticleSystem>("explosionParticles").Enabled);
                Assert.True(Sound.ActiveCues().Single(cue => cue.Name == "spacesfx_ghoulengine").IsPaused);
                game.Press(Keys.P);
                Assert.Equal("gameMode", game.Mode);
                Assert.Same(BloomSettings.PresetSettings[5], bloom.Settings);
            }
        }

        /// <summary>
        /// Steers so the crosshair's ray (which Game1 casts from the far plane back through the
        /// camera) runs through the nearest fighter ahead, as a player lines up a shot.
        /// </summary>
        static void AimAtNearestFighter(GameDriver game)
        {
            Ship ship = game.Get<Ship>("ship");
            Vector3 camera = game.Get<ChaseCamera>("camera").Position;
            // hudRay runs from the far plane back toward the camera, so its direction is negated
            // to point out along the crosshair.
            Vector3 aim = -game.Get<Ray>("hudRay").Direction;
            // Only active enemies in front of the ship count, ranked by distance. First throws if
            // none is in front.
            Enemy target = game.Get<Enemy[]>("enemyList").Where(enemy => enemy.isActive && Vector3.Dot(enemy.position - ship.Position, ship.Direction) > 0).OrderBy(enemy => Vector3.Distance(enemy.position, ship.Position)).First();
            // The error is the gap between the unit vector from the camera to the target's centre
            // and the current aim direction.
            Vector3 error = Vector3.Normalize(target.boundingSphere.Center - camera) - aim;
            // The error's part along the ship's right, Cross(Direction, Up), times 8 and clamped
            // to [-1, 1], sets the stick. For example, an error of 0.05 gives 0.4.
            VirtualGamePad.Set("LeftX", MathHelper.Clamp(Vector3.Dot(error, Vector3.Cross(ship.Direction, ship.Up)) * 8, -1, 1));
            // The vertical part is negated before it sets the stick's Y, with the same gain of 8
            // and clamp.
            VirtualGamePad.Set("LeftY", MathHelper.Clamp(-Vector3.Dot(error, ship.Up) * 8, -1, 1));
        }

        [Fact]
        public void LevelOneSendsThePlayerToTheTowerOnTheThirtySeventhKill()
        {
            // 36 kills this level, and homing missiles bought.
            using (GameDriver game = GameDriver.Continue("1 12 ghoul 120 36 0 True True False True False 0"))
            {
                // T moves the selection to missiles and X activates them, since the save line
                // already owns them.
                game.Press(Keys.T);
                game.Press(Keys.X);
                Assert.Equal("Missiles", game.Get<string>("visuals", "activePowerUp"));

                // A stays held as the fire button while the ship steers. The loop stops as soon as
                // the checkpoint leaves 12, or after 300 frames.
                VirtualGamePad.Set("A", 1);
                for (int i = 0; i < 300 && StoryManager.currentCheckpoint == 12; i++)
                {
                    AimAtNearestFighter(game);
                    game.Frames(1);
                }
                VirtualGamePad.Set("A", 0);

                // The 37th kill moves the story to checkpoint 13 with voice-over "3".
                Assert.Equal(13, StoryManager.currentCheckpoint);
                Assert.Equal(37, game.Get<int>("enemiesDestroyedThisLevel"));
                Assert.Equal("3", AudioManager.VO.Name);
                // The fighter's death throws an explosion projectile.
                Assert.NotEmpty(game.Get<List<Projectile>>("projectiles"));
                // The objective text updates a frame after the checkpoint changes.
                game.Frames(1);
                Assert.Equal("Disable the lookout tower.", Objective());
            }
        }

        [Fact]
        public void LevelTwoOpensOnVoiceOverSixWithGunsHeldThenItsMusicAndFighters()
        {
            using (GameDriver game = ContinueFrom(21))
            {
                // A continue from 21 has moved on to 22 after its first frame.
                Assert.Equal(22, StoryManager.currentCheckpoint);
                Assert.Equal("6", AudioManager.VO.Name);
                Assert.False(AudioManager.music.IsPlaying);
                Assert.Equal(3, game.Get<CapitalShip[]>("capitalList").Count(ship => ship.isActive && ship.name == "morena"));
                // Guns are held during the voice-over: Space fires nothing.
                game.Press(Keys.Space);
                Assert.Equal(0, game.Get<int>("shotsFired"));

                // At checkpoint 23 the level music starts, and the objective follows a frame
                // later.
                game.Until(() => StoryManager.currentCheckpoint == 23, 200, "checkpoint 23");
                Assert.Equal("HIVII_level2", AudioManager.music.Name);
                Assert.True(AudioManager.music.IsPlaying);
                game.Frames(1);
                Assert.Equal("Destroy the fighters.", Objective());
            }
        }

        [Fact]
        public void LevelTwoRestoredAtTheTransportsKeepsThemToDestroyAndUrsaIsGone()
        {
            using (GameDriver game = ContinueFrom(24))
            {
                game.Frames(30);
                CapitalShip[] capitalShips = game.Get<CapitalShip[]>("capitalList");
                // Thirty frames in, the first three capital ships are active at 200 health, and
                // the ship in slot 3 is inactive.
                Assert.All(capitalShips.Take(3), transport => Assert.True(transport.isActive && transport.health == 200));
                Assert.False(capitalShips[3].isActive);
                Assert.Equal(24, StoryManager.currentCheckpoint);
                Assert.False(StoryManager.transportsDestroyed);
            }
        }

        [Fact]
        public void LevelThreeAfterALevelTwoRestorePastUrsasLeavingOpensOnUrsa()
        {
            using (GameDriver game = ContinueFrom(25))
            {
                // Sky City's range, reached in a moment rather than flown.
                game.Get<Ship>("ship").Position.Z = -600001;
                // The results screen can take up to 300 frames to appear once the ship is in
                // range.
                game.Until(() => game.Mode == "missionAccomplished", 300, "the results screen");
                game.Frames(2);
                game.Press("A");
                // A on the results screen moves on to the next level. The wait also covers the
                // fade from the mission screen into flight.
                game.Until(() => StoryManager.currentCheckpoint == 32 && !game.Get<bool>("transitionMissionToGame"), 200, "Ursa's checkpoint");
                game.Frames(10);

                // Slot 3 of capitalList holds Ursa, which must come back active at 350 health.
                CapitalShip ursa = game.Get<CapitalShip[]>("capitalList")[3];
                Assert.True(ursa.isActive);
                Assert.Equal(350, ursa.health);
            }
        }

        [Fact]
        public void LevelThreeRestoredAfterUrsaWarnsOnVoiceOverFifteenThenSendsToTheJammers()
        {
            using (GameDriver game = ContinueFrom(33))
            {
                // A restore from 33 plays voice-over "15" while the level music stays silent,
                // marks Ursa destroyed and leaves the ship on one hit point.
                Assert.Equal("15", AudioManager.VO.Name);
                Assert.Equal("HIVII_level3", AudioManager.music.Name);
                Assert.False(AudioManager.music.IsPlaying);
                Assert.True(StoryManager.ursaDestroyed);
                Assert.False(game.Get<CapitalShip[]>("capitalList")[3].isActive);
                Assert.Equal(1, game.Get<Ship>("ship").health);

                // The story reaches checkpoint 34 on its own within 200 frames, and the objective
                // follows a frame later.
                game.Until(() => StoryManager.currentCheckpoint == 34, 200, "checkpoint 34");
                game.Frames(1);
                Assert.Equal("Disable all radio jammers.", Objective());
            }
        }

        [Fact]
        public void AJammerBehindTheShipOnTheCrosshairsRayGetsNoLockAndNoBolts()
        {
            using (GameDriver game = ContinueFrom(34))
            {
                // Jammer three moved onto the crosshair's ray where it runs on behind the camera.
                game.Frames(30);
                Ship ship = game.Get<Ship>("ship");
                Ray ray = game.Get<Ray>("hudRay");
                // Because the ray's direction points back through the camera, 20000 units along it
                // from the camera lands the jammer behind the camera.
                LevelScenery.jammerThreeWorld.Translation = game.Get<ChaseCamera>("camera").Position + ray.Direction * 20000;
                // A dot product below -0.9 puts the jammer almost straight behind the ship.
                Assert.True(Vector3.Dot(Vector3.Normalize(LevelScenery.jammerThreeWorld.Translation - ship.Position), ship.Direction) < -0.9f);
                game.Frames(1);
                // The crosshair ray still hits the jammer, yet no firing-range lock is taken on
                // it.
                Assert.True(LevelScenery.JammerRayCollisionCheck(game.Get<Ray>("hudRay")));
                Assert.False(game.Get<bool>("enemyInFireingRange"));

                // Space held for 20 frames fires several bolts.
                game.Hold(Keys.Space);
                game.Frames(20);
                game.Release(Keys.Space);
                Laserbolt.bolt_manager[] bolts = game.Get<Laserbolt>("Laserbolts").bolt.Where(bolt => bolt.alive && bolt.playersBolt).ToArray();
                Assert.NotEmpty(bolts);
                // Every bolt flies along the ship's heading, none back toward the jammer, and
                // jammer three's health stays at 5.
                Assert.All(bolts, bolt => Assert.True(Vector3.Dot(bolt.direction, ship.Direction) > 0.9f));
                Assert.Equal(5, LevelScenery.jammerThreeHealth);
            }
        }

        [Fact]
        public void EachScreenPlaysItsMusicAndTheMenusTheirEffects()
        {
            using (GameDriver game = new GameDriver())
            {
                // A new GameDriver starts on the main menu, with its menu loop playing.
                game.Frames(1);
                Assert.Equal("HIVII_mainmenuloop", AudioManager.music.Name);
                game.Press("Start");
                // From the title screen, Down twice and Enter open the awards screen. Each move
                // plays the move cue, and the new music starts on Enter.
                game.Press(Keys.Down);
                Assert.Contains(Sound.ActiveCues(), cue => cue.Name == "sfx_menumove");
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Equal("HIVII_awardmenuloop", AudioManager.music.Name);
                game.Until(() => game.Mode == "awards", 80, "awards");
                // B leaves the awards screen with the select cue and brings back the main menu
                // music.
                game.Press(Keys.B);
                Assert.Equal("HIVII_mainmenuloop", AudioManager.music.Name);
                Assert.Contains(Sound.ActiveCues(), cue => cue.Name == "sfx_menuselect");
                game.Until(() => game.Mode == "mainMenu", 80, "main menu");
                // Up twice and Enter from the main menu start the mission select music playing.
                game.Press(Keys.Up);
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                Assert.Equal("HIVII_missionselect", AudioManager.music.Name);
                Assert.True(AudioManager.music.IsPlaying);
            }
        }
    }
}
