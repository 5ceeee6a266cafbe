using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Stubs;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// Game1 started as Program starts it (the pad plugged in after the constructor), stepped
    /// one frame at a time and driven through the pad stand-in and the keyboard.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        // The game keeps its state in statics; each game starts from their first values, as a
        // new process would.
        static readonly List<(FieldInfo Field, object Value)> firstStatics = new List<(FieldInfo, object)>();

        [ModuleInitializer]
        internal static void RecordFirstStatics()
        {
            foreach (Type type in typeof(Game1).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Where(f => !f.IsLiteral && !f.IsInitOnly))
                {
                    object value = field.GetValue(null);
                    firstStatics.Add((field, value is Array array ? array.Clone() : value));
                }
            }
        }

        public readonly Game1 Game;
        public readonly string SaveRoot = Path.Combine(Path.GetTempPath(), "saves-" + Guid.NewGuid());
        readonly List<Keys> keys = new List<Keys>();

        public GameDriver()
        {
            foreach ((FieldInfo field, object value) in firstStatics)
            {
                field.SetValue(null, value is Array array ? array.Clone() : value);
            }
            Environment.SetEnvironmentVariable("SPACESHOOTER_SAVES", SaveRoot);
            Sound.Restart();
            SetKeys();

            Game = new Game1();
            VirtualGamePad.Attach();
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
            // The profiles are no static field's value; the next process starts signed out.
            Array.Clear(Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.gamers);
            if (Directory.Exists(SaveRoot))
            {
                Directory.Delete(SaveRoot, true);
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Steps until the condition holds, failing after the given number of frames.
        /// </summary>
        public void Until(Func<bool> condition, int frames, string what)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                Game.RunOneFrame();
            }
            if (!condition())
            {
                throw new TimeoutException("Not reached in " + frames + " frames: " + what);
            }
        }

        /// <summary>
        /// Presses a pad control (or a key) for a few frames, then releases it for a few.
        /// </summary>
        public void Press(string control, int frames = 3)
        {
            VirtualGamePad.Set(control, 1);
            Frames(frames);
            VirtualGamePad.Set(control, 0);
            Frames(frames);
        }

        public void Press(Keys key, int frames = 3)
        {
            Hold(key);
            Frames(frames);
            Release(key);
            Frames(frames);
        }

        public void Hold(Keys key)
        {
            keys.Add(key);
            SetKeys();
        }

        public void Release(Keys key)
        {
            keys.Remove(key);
            SetKeys();
        }

        void SetKeys()
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new List<Keys>(keys) });
        }

        public string Mode
        {
            get { return Get<string>("gameMode"); }
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Game1).GetField(field, Any).GetValue(Game);
        }

        /// <summary>
        /// A field of one of the game's objects (the visuals, the ship, the camera ...).
        /// </summary>
        public T Get<T>(string owner, string field)
        {
            object value = typeof(Game1).GetField(owner, Any).GetValue(Game);
            return (T)value.GetType().GetField(field, Any).GetValue(value);
        }

        /// <summary>
        /// Saves the last drawn frame as a PNG, for looking at what a test sees.
        /// </summary>
        public void Screenshot(string path)
        {
            GraphicsDevice device = Game.GraphicsDevice;
            Color[] pixels = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
            device.GetBackBufferData(pixels);
            using (Texture2D texture = new Texture2D(device, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight))
            using (FileStream file = File.Create(path))
            {
                texture.SetData(pixels);
                texture.SaveAsPng(file, texture.Width, texture.Height);
            }
        }
    }
}
