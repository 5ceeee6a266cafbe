#region Using Declarations
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Plays all of the game's sound through XACT: the settings, wave bank and sound bank in
    /// Content/Audio. Music, voice-overs, the player's engine and the alarm each keep their
    /// current cue, so a new one replaces the one before.
    /// </summary>
    public static class AudioManager
    {
        public static AudioEngine engine;
        public static Cue music;
        /// <summary>
        /// The current voice-over. Null until the first one plays; the story waits on IsPlaying.
        /// </summary>
        public static Cue VO;
        /// <summary>
        /// Volume of the music category in decibels, applied by MonitorMusicEngineVolume. Each new
        /// piece of music sets it back to 0.
        /// </summary>
        public static float musicFadeVolume;

        static WaveBank waveBank;
        static SoundBank soundBank;
        static Cue playerEngine;
        static Cue alarm;
        static AudioEmitter emitter = new AudioEmitter();
        static AudioListener listener = new AudioListener();

        static Dictionary<string, string> enemyLaserCues = new Dictionary<string, string>
        {
            { "cobra", "spacesfx_enemylaser1" },
            { "xarian", "spacesfx_enemylaser2" },
            { "glider", "spacesfx_enemylaser3" }
        };

        public static void InitializeAudio()
        {
            engine = new AudioEngine("Content/Audio/Audio.xgs");
            waveBank = new WaveBank(engine, "Content/Audio/Audio.xwb");
            soundBank = new SoundBank(engine, "Content/Audio/Audio.xsb");
        }

        #region Music
        public static void PlayMusic(string name)
        {
            StopMusic();
            musicFadeVolume = 0;
            MonitorMusicEngineVolume();
            music = soundBank.GetCue(name);
            music.Play();
        }

        public static void StopMusic()
        {
            if (music != null) { music.Stop(AudioStopOptions.Immediate); }
        }

        public static void PauseMusic()
        {
            if (music != null) { music.Pause(); }
        }

        public static void ResumeMusic()
        {
            if (music != null) { music.Resume(); }
        }

        /// <summary>
        /// Levels 1 to 3 have the cues HIVII_level1 to HIVII_level3.
        /// </summary>
        public static void SelectLevelMusic(int level)
        {
            PlayMusic("HIVII_level" + level);
        }

        /// <summary>
        /// Called on every flight frame: moves XACT's cues on (ended cues stop, the engine's pitch
        /// follows the throttle) and sets the music category to musicFadeVolume.
        /// </summary>
        public static void MonitorMusicEngineVolume()
        {
            engine.Update();
            engine.GetCategory("Music").SetVolume((float)Math.Pow(10, musicFadeVolume / 20));
        }
        #endregion

        #region Voice-overs
        public static void PlayVO(string name)
        {
            StopVO();
            VO = soundBank.GetCue(name);
            VO.Play();
        }

        public static void StopVO()
        {
            if (VO != null) { VO.Stop(AudioStopOptions.Immediate); }
        }

        public static void PauseVO()
        {
            if (VO != null) { VO.Pause(); }
        }

        public static void ResumeVO()
        {
            if (VO != null) { VO.Resume(); }
        }
        #endregion

        #region Sound Effects
        public static void PlaySoundEffect(string name)
        {
            soundBank.PlayCue(name);
        }

        /// <summary>
        /// Plays the cue from the emitter's position as heard at the listener's; it pans with the
        /// direction and grows quieter with the distance.
        /// </summary>
        public static void Play3DSoundEffect(string name, Vector3 emitterPosition, Vector3 listenerPosition)
        {
            emitter.Position = emitterPosition;
            listener.Position = listenerPosition;
            soundBank.PlayCue(name, listener, emitter);
        }

        public static void Play3DExplosionSoundEffect(Vector3 emitterPosition, Vector3 listenerPosition)
        {
            Play3DSoundEffect("spacesfx_explosion2", emitterPosition, listenerPosition);
        }

        /// <summary>
        /// Each fighter has its own laser: spacesfx_ghoullaser, spacesfx_numalaser and
        /// spacesfx_jarterlaser.
        /// </summary>
        public static void PlayLaserSoundEffect(string shipName)
        {
            PlaySoundEffect("spacesfx_" + shipName + "laser");
        }

        public static void PlayEnemyLaserSoundEffect(string enemyName, Vector3 emitterPosition, Vector3 listenerPosition)
        {
            Play3DSoundEffect(enemyLaserCues[enemyName], emitterPosition, listenerPosition);
        }

        /// <summary>
        /// One wingman answers a formation command: Castor (slot 0) while he flies, else Corvus.
        /// Wingmen that were following break formation; the others form up again. The caller
        /// calls this only while at least one wingman is active.
        /// </summary>
        public static void PlayAllyFormationChange(bool allyOneActive, bool allyTwoActive, bool allyFollowing)
        {
            PlaySoundEffect((allyOneActive ? "castor" : "corvus") + (allyFollowing ? "breakformation" : "formup"));
        }

        public static void PlayAlarm()
        {
            StopAlarm();
            alarm = soundBank.GetCue("sfx_alarm");
            alarm.Play();
        }

        public static void StopAlarm()
        {
            if (alarm != null) { alarm.Stop(AudioStopOptions.Immediate); }
        }
        #endregion

        #region Player Engine
        /// <summary>
        /// Loops the fighter's engine (spacesfx_ghoulengine, spacesfx_numaengine or
        /// spacesfx_jarterengine) until it is stopped.
        /// </summary>
        public static void StartPlayerEngine(string shipName)
        {
            StopPlayerEngine();
            playerEngine = soundBank.GetCue("spacesfx_" + shipName + "engine");
            playerEngine.Play();
        }

        public static void StopPlayerEngine()
        {
            if (playerEngine != null) { playerEngine.Stop(AudioStopOptions.Immediate); }
        }

        public static void PausePlayerEngine()
        {
            if (playerEngine != null) { playerEngine.Pause(); }
        }

        public static void ResumePlayerEngine()
        {
            if (playerEngine != null) { playerEngine.Resume(); }
        }

        /// <summary>
        /// The engine's pitch rises with the right trigger, the throttle. XACT applies it on the
        /// next engine.Update.
        /// </summary>
        public static void ManagePlayerEngine(GamePadState gamePadState)
        {
            playerEngine.SetVariable("EngineThrust", gamePadState.Triggers.Right);
        }
        #endregion
    }
}
