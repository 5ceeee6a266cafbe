/*
 * Drives the static AudioManager and checks which cues it starts and stops and how loud it plays
 * the music category. Every test runs after the constructor has set the audio up again. Results
 * are read from Sound.ActiveCues, where the tests take the last entry as the cue just started,
 * from AudioManager's music and VO cues, and from the Music category's private volume through
 * MusicVolume. The last test moves time on by calling MonitorMusicEngineVolume in a loop, the same
 * call that flight makes each frame.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceShooter.Tests
{
    public class AudioManagerTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from newly initialized
        /// audio and not from cues left by an earlier test.
        /// </summary>
        public AudioManagerTests()
        {
            // Loads the settings, wave bank and sound bank that the XACT stand-in wrote.
            Sound.Restart();
            AudioManager.InitializeAudio();
        }

        /// <summary>
        /// Reads the Music category's volume through reflection, taking the first element of
        /// AudioCategory's private _volume array. If the field name doesn't match the audio library
        /// in use, GetField returns null and the call fails.
        /// </summary>
        static float MusicVolume()
        {
            object music = AudioManager.engine.GetCategory("Music");
            return ((float[])typeof(AudioCategory).GetField("_volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(music))[0];
        }

        [Fact]
        public void EveryCueTheCallersNameIsInTheSoundBank()
        {
            // The names passed in Game1.cs, Visuals.cs, IntroScene.cs and StoryManager.cs.
            foreach (string name in new[] { "HIVII_mainmenuloop", "HIVII_missionselect", "HIVII_awardmenuloop", "HIVII_missionaccomplishedintro", "HIVII_missionaccomplished" })
            {
                // This test has no assertion: it passes as long as none of these calls throws for
                // its name.
                AudioManager.PlayMusic(name);
            }
            for (int voiceOver = 1; voiceOver <= 17; voiceOver++)
            {
                AudioManager.PlayVO(voiceOver.ToString());
            }
            foreach (string name in new[] { "sfx_menuselect", "sfx_menumove", "sfx_powerupactivationfailed", "sfx_powerupavailable", "sfx_powerupbought", "sfx_powerupdepleted", "sfx_powerupused", "sfx_gamenotification", "spacesfx_missilefire", "spacesfx_shipcollide", "spacesfx_laserimpact", "spacesfx_explosion1", "castordeath", "corvusdeath" })
            {
                AudioManager.PlaySoundEffect(name);
            }
            foreach (string name in new[] { "spacesfx_mediumlaser", "spacesfx_missileexplode", "spacesfx_enemylaser3" })
            {
                AudioManager.Play3DSoundEffect(name, new Vector3(0, 0, -20000), Vector3.Zero);
            }
        }

        [Fact]
        public void ShipsEnemiesAndWingmenPickTheirOwnCues()
        {
            foreach (string ship in new[] { "ghoul", "numa", "jarter" })
            {
                AudioManager.PlayLaserSoundEffect(ship);
                // The ship's name goes into the cue name, so ghoul plays spacesfx_ghoullaser and
                // then spacesfx_ghoulengine.
                Assert.Equal("spacesfx_" + ship + "laser", Sound.ActiveCues().Last().Name);
                AudioManager.StartPlayerEngine(ship);
                Assert.Equal("spacesfx_" + ship + "engine", Sound.ActiveCues().Last().Name);
            }
            // Each engine was the newest active cue when it started, yet only one engine cue is
            // left after three starts, so starting an engine ends the one before it.
            Assert.Single(Sound.ActiveCues(), cue => cue.Name.EndsWith("engine"));

            string[] enemies = { "cobra", "xarian", "glider" };
            for (int i = 0; i < enemies.Length; i++)
            {
                AudioManager.PlayEnemyLaserSoundEffect(enemies[i], new Vector3(5000, 0, 0), Vector3.Zero);
                // Enemies are numbered by their order here: cobra gets enemylaser1, xarian
                // enemylaser2 and glider enemylaser3.
                Assert.Equal("spacesfx_enemylaser" + (i + 1), Sound.ActiveCues().Last().Name);
            }

            AudioManager.PlayAllyFormationChange(true, true, true);
            // The three flags pick both the wingman and the order: (true, true, true) gives
            // castorbreakformation and (false, true, false) gives corvusformup.
            Assert.Equal("castorbreakformation", Sound.ActiveCues().Last().Name);
            AudioManager.PlayAllyFormationChange(false, true, false);
            Assert.Equal("corvusformup", Sound.ActiveCues().Last().Name);

            AudioManager.Play3DExplosionSoundEffect(Vector3.One, Vector3.Zero);
            Assert.Equal("spacesfx_explosion2", Sound.ActiveCues().Last().Name);
        }

        [Fact]
        public void MusicPausesResumesAndTakesTheFadeVolume()
        {
            AudioManager.PlayMusic("HIVII_level1");
            AudioManager.PauseMusic();
            Assert.True(AudioManager.music.IsPaused);
            AudioManager.ResumeMusic();
            Assert.False(AudioManager.music.IsPaused);
            Assert.True(AudioManager.music.IsPlaying);

            // Voice-over 5 lowers the music by 10 dB; the next music plays at full volume.
            AudioManager.musicFadeVolume = -10;
            AudioManager.MonitorMusicEngineVolume();
            // -10 dB as an amplitude is 10^(-10/20) ≈ 0.316, which is checked to three decimal
            // places.
            Assert.Equal(0.316f, MusicVolume(), 3);
            AudioManager.PlayMusic("HIVII_missionaccomplishedintro");
            // Starting new music must set the category back to 1, or music after a voice-over
            // would stay quiet.
            Assert.Equal(1f, MusicVolume());
        }

        [Fact]
        public void VoiceOverAndJingleEndWithTheirSoundsWhileTheEngineLoops()
        {
            AudioManager.PlayMusic("HIVII_missionaccomplishedintro");
            AudioManager.StartPlayerEngine("ghoul");
            // A state with the right trigger fully pressed, given to ManagePlayerEngine as one
            // frame of flight input.
            AudioManager.ManagePlayerEngine(new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(0, 1), new GamePadButtons(), new GamePadDPad()));
            AudioManager.PlayVO("4");
            Cue previous = AudioManager.VO;
            AudioManager.PlayVO("5");
            // Starting voice-over 5 must stop voice-over 4, so two voice-overs never overlap.
            Assert.False(previous.IsPlaying);
            Assert.True(AudioManager.VO.IsPlaying);

            // The placeholder waves last two seconds; flight updates XACT every frame.
            for (int frame = 0; frame < 130; frame++)
            {
                AudioManager.MonitorMusicEngineVolume();
                Thread.Sleep(20);
            }

            Assert.False(AudioManager.VO.IsPlaying);
            Assert.False(AudioManager.music.IsPlaying);
            Assert.True(Sound.ActiveCues().Single(cue => cue.Name == "spacesfx_ghoulengine").IsPlaying);
        }
    }
}
