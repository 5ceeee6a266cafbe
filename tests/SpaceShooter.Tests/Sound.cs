using System.Collections.Generic;
using System.Reflection;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework.Audio;

namespace SpaceShooter.Tests
{
    static class Sound
    {
        /// <summary>
        /// MonoGame 3.8.1 closes OpenAL when a Game is disposed and then never opens it again in
        /// the same process; the tests make several Games, so the next sound opens it anew.
        /// </summary>
        public static void Restart()
        {
            typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        }

        /// <summary>
        /// The cues XACT is playing, newest last (MonoGame keeps them in an internal list).
        /// </summary>
        public static List<Cue> ActiveCues()
        {
            return (List<Cue>)typeof(AudioEngine).GetField("ActiveCues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AudioManager.engine);
        }
    }
}
