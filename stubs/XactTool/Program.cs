// Stand-in for the XACT authoring tool, which runs only on Windows (and the game's XACT project
// and waves are missing). It writes the global settings (.xgs), a wave bank (.xwb) holding two
// seconds of silence and a sound bank (.xsb) with a cue for every line of Cues.txt, in the layouts
// that MonoGame's AudioEngine, WaveBank and SoundBank read.
// Usage: XactTool <cue list> <output folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace XactTool
{
    class Program
    {
        // Category 0 is XACT's Global; the others are its children.
        static readonly string[] categories = { "Global", "Default", "Music" };
        // Cue instance variables. Cue.Apply3D sets Distance and OrientationAngle; AudioManager
        // sets EngineThrust.
        static readonly string[] variables = { "Distance", "OrientationAngle", "EngineThrust" };

        const int sampleRate = 22050;
        // XACT's volume byte for 0 dB.
        const byte zeroDecibels = 180;

        static int Main(string[] args)
        {
            List<string[]> cues = File.ReadAllLines(args[0])
                .Where(line => line.Trim().Length > 0 && !line.StartsWith("#"))
                .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();

            Directory.CreateDirectory(args[1]);
            uint[] curveOffsets;
            File.WriteAllBytes(Path.Combine(args[1], "Audio.xgs"), WriteSettings(out curveOffsets));
            File.WriteAllBytes(Path.Combine(args[1], "Audio.xwb"), WriteWaveBank());
            File.WriteAllBytes(Path.Combine(args[1], "Audio.xsb"), WriteSoundBank(cues, curveOffsets));
            return 0;
        }

        /// <summary>
        /// Categories, variables and two RPC curves: volume falling with Distance, for the "3d"
        /// cues, and pitch rising with EngineThrust, for the "thrust" cues. curveOffsets gets the
        /// file offset of each curve, which is how sounds name their curves.
        /// </summary>
        static byte[] WriteSettings(out uint[] curveOffsets)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            WriteHeader(writer, "XGSF", 42);
            writer.Write((ushort)categories.Length);
            writer.Write((ushort)variables.Length);
            writer.Write(0);
            writer.Write((ushort)2);    // RPC curves
            writer.Write(0);            // DSP presets and parameters
            // Offsets: categories, variables, four unused, category names, variable names, RPC
            // curves, DSP presets, DSP parameters.
            long offsetTable = stream.Position;
            uint[] offsets = new uint[11];
            writer.Write(new byte[offsets.Length * 4]);

            offsets[0] = (uint)stream.Position;
            for (int i = 0; i < categories.Length; i++)
            {
                writer.Write((byte)255);                        // no instance limit
                writer.Write(0);                                // fade in and out
                writer.Write((byte)0);                          // crossfade and limit behaviour
                writer.Write((ushort)(i == 0 ? 0xFFFF : 0));    // parent
                writer.Write(zeroDecibels);
                writer.Write((byte)(categories[i] == "Music" ? 3 : 2));  // public, background music
            }

            offsets[1] = (uint)stream.Position;
            foreach (string variable in variables)
            {
                // Public and per cue instance; the two that Apply3D sets are also reserved.
                writer.Write((byte)(variable == "EngineThrust" ? 5 : 13));
                writer.Write(0f);
                writer.Write(0f);
                writer.Write(variable == "Distance" ? float.MaxValue : variable == "OrientationAngle" ? 180f : 1f);
            }

            offsets[6] = (uint)stream.Position;
            writer.Write(Encoding.ASCII.GetBytes(string.Concat(categories.Select(name => name + "\0"))));
            offsets[7] = (uint)stream.Position;
            writer.Write(Encoding.ASCII.GetBytes(string.Concat(variables.Select(name => name + "\0"))));

            // Curve points are (variable value, parameter value): volume in hundredths of a
            // decibel, pitch in the thousandths of an octave that MonoGame reads.
            offsets[8] = (uint)stream.Position;
            curveOffsets = new uint[2];
            curveOffsets[0] = WriteCurve(writer, 0, 0, 0f, 0f, 100000f, -6000f);
            curveOffsets[1] = WriteCurve(writer, 2, 1, 0f, 0f, 1f, 500f);

            stream.Position = offsetTable;
            foreach (uint offset in offsets)
            {
                writer.Write(offset);
            }

            return stream.ToArray();
        }

        static void WriteHeader(BinaryWriter writer, string magic, ushort formatVersion)
        {
            writer.Write(Encoding.ASCII.GetBytes(magic));
            writer.Write((ushort)46);   // tool version
            writer.Write(formatVersion);
            writer.Write((ushort)0);    // checksum
            writer.Write(0L);           // last modified
            writer.Write((byte)1);      // platform
        }

        static uint WriteCurve(BinaryWriter writer, ushort variable, ushort parameter, float x1, float y1, float x2, float y2)
        {
            uint start = (uint)writer.BaseStream.Position;
            writer.Write(variable);
            writer.Write((byte)2);
            writer.Write(parameter);
            writer.Write(x1); writer.Write(y1); writer.Write((byte)0);
            writer.Write(x2); writer.Write(y2); writer.Write((byte)0);
            return start;
        }

        /// <summary>
        /// One in-memory wave: two seconds of 16-bit mono PCM silence.
        /// </summary>
        static byte[] WriteWaveBank()
        {
            byte[] wave = new byte[sampleRate * 2 * 2];
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("WBND"));
            writer.Write(46);   // version
            writer.Write(44);   // header version

            // Segments: bank data, entry metadata, seek tables, entry names, wave data.
            writer.Write(52); writer.Write(96);
            writer.Write(148); writer.Write(24);
            writer.Write(0L);
            writer.Write(0L);
            writer.Write(172); writer.Write(wave.Length);

            writer.Write(0);    // flags
            writer.Write(1);    // entries
            writer.Write(Encoding.ASCII.GetBytes("Audio".PadRight(64, '\0')));
            writer.Write(24);   // entry metadata size
            writer.Write(64);   // entry name size
            writer.Write(4);    // alignment
            writer.Write(0);    // compact format
            writer.Write(0L);   // build time

            // Format: PCM, one channel, the sample rate, two bytes a block, 16 bits.
            writer.Write(sampleRate << 4);  // flags and length in samples
            writer.Write(1 << 2 | sampleRate << 5 | 2 << 23 | 1 << 31);
            writer.Write(0);
            writer.Write(wave.Length);
            writer.Write(0L);   // loop region
            writer.Write(wave);
            return stream.ToArray();
        }

        /// <summary>
        /// A simple cue a line, each with its own sound on the one wave. "loop" sounds are one clip
        /// whose Play Wave event has XACT's endless loop count, 255.
        /// </summary>
        static byte[] WriteSoundBank(List<string[]> cues, uint[] curveOffsets)
        {
            byte[] names = Encoding.ASCII.GetBytes(string.Concat(cues.Select(cue => cue[0] + "\0")));
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            WriteHeader(writer, "SDBK", 43);
            writer.Write((ushort)cues.Count);   // simple cues
            writer.Write((ushort)0);            // complex cues
            writer.Write((ushort)0);
            writer.Write((ushort)cues.Count);   // all cues
            writer.Write((byte)1);              // wave banks
            writer.Write((ushort)cues.Count);   // sounds
            writer.Write((ushort)names.Length);
            writer.Write((ushort)0);
            const int headerLength = 74;
            const int simpleCuesAt = headerLength + 64;
            int namesAt = simpleCuesAt + cues.Count * 5;
            // Offsets: simple cues, complex cues, cue names, three unused, wave bank names, three unused.
            foreach (uint offset in new uint[] { simpleCuesAt, 0, (uint)namesAt, 0, 0, 0, headerLength, 0, 0, 0 })
            {
                writer.Write(offset);
            }

            writer.Write(Encoding.ASCII.GetBytes("Audio".PadRight(64, '\0')));
            uint soundAt = (uint)(namesAt + names.Length);
            MemoryStream sounds = new MemoryStream();
            foreach (string[] cue in cues)
            {
                writer.Write((byte)0);
                writer.Write(soundAt + (uint)sounds.Position);
                WriteSound(new BinaryWriter(sounds), soundAt, cue, curveOffsets);
            }

            writer.Write(names);
            writer.Write(sounds.ToArray());
            return stream.ToArray();
        }

        static void WriteSound(BinaryWriter writer, uint soundsAt, string[] cue, uint[] curveOffsets)
        {
            bool loop = cue.Contains("loop");
            List<uint> curves = new List<uint>();
            if (cue.Contains("3d")) { curves.Add(curveOffsets[0]); }
            if (cue.Contains("thrust")) { curves.Add(curveOffsets[1]); }

            writer.Write((byte)((loop ? 1 : 0) | (curves.Count > 0 ? 2 : 0)));  // complex, has curves
            writer.Write((ushort)Array.IndexOf(categories, cue[1]));
            writer.Write(zeroDecibels);
            writer.Write((short)0);     // pitch
            writer.Write((byte)0);      // priority
            writer.Write((ushort)0);
            if (loop)
            {
                writer.Write((byte)1);  // clips
            }
            else
            {
                writer.Write((ushort)0);    // track
                writer.Write((byte)0);      // wave bank
            }

            if (curves.Count > 0)
            {
                writer.Write((ushort)(3 + curves.Count * 4));
                writer.Write((byte)curves.Count);
                curves.ForEach(writer.Write);
            }

            if (loop)
            {
                writer.Write(zeroDecibels);
                writer.Write(soundsAt + (uint)writer.BaseStream.Position + 8);  // its events follow
                writer.Write(0);    // filter

                writer.Write((byte)1);  // events
                writer.Write(1);        // Play Wave at time 0
                writer.Write((ushort)0);
                writer.Write((ushort)0);
                writer.Write((ushort)0);    // track
                writer.Write((byte)0);      // wave bank
                writer.Write((byte)255);    // loop count
                writer.Write(0);
            }
        }
    }
}
