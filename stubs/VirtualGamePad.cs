// Stand-in for the Xbox 360 controller: an SDL virtual game controller attached inside the game
// process, which MonoGame's GamePad reports like a plugged-in pad (PlayerIndex.One when it is the
// only one). Its controls are set by Set, and by lines on standard input, one control a line:
// a name and a value, such as "Start 1", "Start 0", "LeftX -0.5" or "RightTrigger 1";
// "Connected 0" unplugs the pad and "Connected 1" plugs it in again.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Stubs
{
    public static class VirtualGamePad
    {
        // The SDL that MonoGame loaded and started.
        const string Sdl = "libSDL2-2.0.so.0";

        // The names of GamePadState's buttons, D-pad, sticks and triggers, each at the number SDL
        // gives that control on a virtual game controller.
        static readonly string[] buttonNames = { "A", "B", "X", "Y", "Back", "BigButton", "Start", "LeftStick", "RightStick", "LeftShoulder", "RightShoulder", "DPadUp", "DPadDown", "DPadLeft", "DPadRight" };
        static readonly string[] axisNames = { "LeftX", "LeftY", "RightX", "RightY", "LeftTrigger", "RightTrigger" };

        static IntPtr joystick;
        static int deviceIndex;

        [DllImport(Sdl)]
        static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);

        [DllImport(Sdl)]
        static extern int SDL_JoystickDetachVirtual(int deviceIndex);

        [DllImport(Sdl)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(Sdl)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(Sdl)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(Sdl)]
        static extern void SDL_JoystickUpdate();

        /// <summary>
        /// Plugs the pad in. Call it after the Game is constructed (that starts SDL) and before
        /// Run or the first RunOneFrame, whose start registers the pad with GamePad.
        /// </summary>
        public static void Attach()
        {
            // 1 is SDL's game controller type.
            deviceIndex = SDL_JoystickAttachVirtual(1, axisNames.Length, buttonNames.Length, 0);
            joystick = SDL_JoystickOpen(deviceIndex);
            Set("LeftTrigger", 0);
            Set("RightTrigger", 0);
        }

        /// <summary>
        /// Sets one control by its name, with the value GamePadState reports for it: buttons 1
        /// (pressed) or 0, sticks -1 to 1 with Y up, triggers 0 to 1. The pad shows it at once.
        /// </summary>
        public static void Set(string control, float value)
        {
            int axis = Array.IndexOf(axisNames, control);
            if (control == "Connected")
            {
                if (value != 0)
                {
                    Attach();
                }
                else
                {
                    SDL_JoystickDetachVirtual(deviceIndex);
                }
            }
            else if (axis >= 4)
            {
                // A released trigger sits at SDL's lowest axis value.
                SDL_JoystickSetVirtualAxis(joystick, axis, (short)(Math.Clamp(value, 0, 1) * 65535 - 32768));
            }
            else if (axis >= 0)
            {
                // SDL's stick Y grows downwards.
                float stick = Math.Clamp(axis % 2 == 1 ? -value : value, -1, 1);
                SDL_JoystickSetVirtualAxis(joystick, axis, (short)(stick < 0 ? stick * 32768 : stick * 32767));
            }
            else if (Array.IndexOf(buttonNames, control) >= 0)
            {
                SDL_JoystickSetVirtualButton(joystick, Array.IndexOf(buttonNames, control), (byte)(value != 0 ? 1 : 0));
            }
            else
            {
                throw new ArgumentException("The pad has no control named " + control);
            }
            SDL_JoystickUpdate();
        }

        /// <summary>
        /// Sets the pad from the lines of standard input, on a thread of its own, until the input
        /// ends; the pad then stays as the last lines left it.
        /// </summary>
        public static void ReadStandardInput()
        {
            Thread reader = new Thread(() => Read(Console.In));
            reader.IsBackground = true;
            reader.Start();
        }

        internal static void Read(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                float value;
                if (words.Length == 2 && (Array.IndexOf(buttonNames, words[0]) >= 0 || Array.IndexOf(axisNames, words[0]) >= 0 || words[0] == "Connected") && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    Set(words[0], value);
                }
                else if (words.Length > 0)
                {
                    Console.Error.WriteLine("Not a controller line (name value): " + line);
                }
            }
        }
    }
}
