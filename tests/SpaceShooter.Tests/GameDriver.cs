using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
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
        readonly Action pumpEvents;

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
            object platform = typeof(Game).GetField("Platform", Any).GetValue(Game);
            pumpEvents = platform.GetType().GetMethod("SdlRunLoop", Any).CreateDelegate<Action>(platform);
        }

        /// <summary>
        /// Writes save slot one in the 38-line save format: the twelve progress values (levels
        /// unlocked, checkpoint, ship, kills, kills and shots this level, the two wingmen, the
        /// three power-ups, the meter), then the 25 award and level flags and the tutorial flag,
        /// true at the given indexes (7 is awardEight100Enemies, 18 playerNeverDied).
        /// </summary>
        public void WriteSlotOne(string progress, params int[] flagsSet)
        {
            string folder = Path.Combine(SaveRoot, GameData.containerName);
            Directory.CreateDirectory(folder);
            IEnumerable<string> flags = Enumerable.Range(0, 26).Select(i => flagsSet.Contains(i).ToString());
            File.WriteAllLines(Path.Combine(folder, GameData.saveOne), progress.Split(' ').Concat(flags));
        }

        /// <summary>
        /// From the main menu's first item, with trial off: Load Game, slot one.
        /// </summary>
        public void LoadSlotOne()
        {
            Press(Keys.Down);
            Press(Keys.Enter);
            Until(() => Get<Color>("visuals", "loadSaveGameColor") == Color.White, 100, "the load screen");
            Press("A");
        }

        /// <summary>
        /// From the load screen: back to the menu, Start Game, the checkpoint item (14), the ship
        /// page as it stands, the difficulty page after the given presses, and into flight.
        /// </summary>
        public void StartFromCheckpoint(params Keys[] difficulty)
        {
            Press("B");
            Until(() => Mode == "mainMenu", 100, "the menu");
            Press(Keys.Up);
            Press(Keys.Enter);
            Until(() => Mode == "shipSelection", 100, "the level page");
            Press(Keys.Left);
            Press(Keys.Enter);
            Press(Keys.Enter);
            foreach (Keys key in difficulty)
            {
                Press(key);
            }
            Press(Keys.Enter);
            Until(() => Mode == "gameMode", 200, "flight");
        }

        /// <summary>
        /// A new game from the title screen: Start on the pad, Start Game, and level one, the
        /// Ghoul and Normal taken as they are offered, up to the intro.
        /// </summary>
        public static GameDriver StartLevelOne()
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
        /// A new game that continues slot one, written at the given progress: Start on the pad,
        /// Load Game behind the trial check (the test turns the trial off for that), and the
        /// level page's checkpoint item.
        /// </summary>
        public static GameDriver Continue(string progress, params int[] flagsSet)
        {
            GameDriver game = new GameDriver();
            game.WriteSlotOne(progress, flagsSet);
            game.Press("Start");
            Guide.IsTrialMode = false;
            game.LoadSlotOne();
            game.StartFromCheckpoint();
            return game;
        }

        public void Dispose()
        {
            Game.Dispose();
            // The tests after this one start signed out and in trial, as a new process does (the
            // stand-in keeps its profiles in a readonly static, which the reset skips).
            Array.Clear(Gamer.SignedInGamers.gamers);
            Guide.IsTrialMode = true;
            if (Directory.Exists(SaveRoot))
            {
                Directory.Delete(SaveRoot, true);
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Step();
            }
        }

        /// <summary>
        /// One turn of Game.Run's loop: SDL's events (a pad plugged in or out) are handled before
        /// the frame, which RunOneFrame alone does not do.
        /// </summary>
        void Step()
        {
            pumpEvents();
            Game.RunOneFrame();
        }

        /// <summary>
        /// Steps until the condition holds, failing after the given number of frames.
        /// </summary>
        public void Until(Func<bool> condition, int frames, string what)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                Step();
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
            SetKeys(keys);
        }

        /// <summary>
        /// The keys held down, through MonoGame's internal Keyboard.SetKeys, as its SDL platform
        /// sets them from key events.
        /// </summary>
        public static void SetKeys(IEnumerable<Keys> held)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new List<Keys>(held) });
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
