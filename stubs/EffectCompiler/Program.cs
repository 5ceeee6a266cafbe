// Stand-in for MonoGame's effect compiler (mgfxc), which needs Wine and Microsoft's HLSL compiler.
// It packs effects written in GLSL into MonoGame's OpenGL effect format (MGFX version 10, profile
// 0) inside an .xnb, which ContentManager.Load<Effect> reads on DesktopGL.
//
// Usage: EffectCompiler <source folder> <output folder>. Every *.glfx file under the source folder
// becomes an .xnb at the same relative path under the output folder.
//
// A .glfx file is a header, one declaration a line (// starts a comment), then its shaders:
//   parameter float|float2|float3|float4|float4x4|texture NAME[COUNT]
//   sampler NAME SLOT          a sampler2D reading the texture slot the caller fills itself
//   technique NAME
//   pass NAME VERTEX PIXEL     shader names, - for none
//   [vertex NAME] or [pixel NAME], then that shader's GLSL 1.10 up to the next [ line
// Each shader gets a prelude: the parameters it names packed into one uniform vec4 array and
// #defined by name as values of their own type (arrays as NAME(i)); texture parameters as
// sampler2D uniforms, which Apply fills from the parameter; the sampler lines as samplers bound to
// their slot in the GLSL (MonoGame's Apply would empty a slot it knows of). Vertex attributes are
// named after their usage and index (Position0, BlendWeight3). A vertex shader writes gl_Position
// as XNA's matrices give it; the compiler appends MonoGame's posFixup (flip on render targets,
// half-pixel offset, depth 0..1 to -1..1). A pass with no vertex shader under SpriteBatch keeps
// SpriteBatch's, whose varyings are vFrontColor (the sprite's colour) and vTexCoord0.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace EffectCompiler
{
    class Parameter
    {
        public string Type;
        public string Name;
        public int Count;

        // A float4x4 takes four vec4 registers, one for each column; anything else takes one.
        public int Registers { get { return Type == "float4x4" ? 4 : 1; } }

        public int Size { get { return Registers * Math.Max(Count, 1); } }
    }

    class Shader
    {
        public bool IsVertex;
        public string Name;
        public string Glsl = "";
    }

    class Pass
    {
        public string Name;
        public string Vertex;
        public string Pixel;
    }

    class Program
    {
        // MonoGame's VertexElementUsage, in its order.
        static readonly string[] Usages = { "Position", "Color", "TextureCoordinate", "Normal", "Binormal", "Tangent", "BlendIndices", "BlendWeight", "Depth", "Fog", "PointSize", "Sample", "TessellateFactor" };

        List<Parameter> parameters = new List<Parameter>();
        Dictionary<string, int> samplers = new Dictionary<string, int>();
        List<KeyValuePair<string, List<Pass>>> techniques = new List<KeyValuePair<string, List<Pass>>>();
        List<Shader> shaders = new List<Shader>();

        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: EffectCompiler <source folder> <output folder>");
                return 1;
            }

            foreach (string source in Directory.GetFiles(args[0], "*.glfx", SearchOption.AllDirectories))
            {
                string output = Path.Combine(args[1], Path.ChangeExtension(Path.GetRelativePath(args[0], source), ".xnb"));
                Directory.CreateDirectory(Path.GetDirectoryName(output));

                try
                {
                    File.WriteAllBytes(output, Xnb(new Program().Compile(File.ReadAllLines(source))));
                }
                catch (FormatException e)
                {
                    Console.Error.WriteLine(source + ": error: " + e.Message);
                    return 1;
                }
            }

            return 0;
        }

        byte[] Compile(string[] lines)
        {
            Shader shader = null;

            foreach (string line in lines)
            {
                if (line.StartsWith("["))
                {
                    string[] head = line.Trim('[', ']', ' ').Split(' ');
                    shader = new Shader { IsVertex = head[0] == "vertex", Name = head[1] };
                    shaders.Add(shader);
                }
                else if (shader != null)
                {
                    shader.Glsl += line + "\n";
                }
                else
                {
                    Declare(line.Split("//")[0].Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
            }

            return Mgfx();
        }

        void Declare(string[] words)
        {
            if (words.Length == 0)
            {
                return;
            }

            switch (words[0])
            {
                case "parameter":
                    Match m = Regex.Match(words[2], @"^(\w+)(?:\[(\d+)\])?$");
                    parameters.Add(new Parameter { Type = words[1], Name = m.Groups[1].Value, Count = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0 });
                    break;
                case "sampler":
                    samplers.Add(words[1], int.Parse(words[2]));
                    break;
                case "technique":
                    techniques.Add(new KeyValuePair<string, List<Pass>>(words[1], new List<Pass>()));
                    break;
                case "pass":
                    techniques.Last().Value.Add(new Pass { Name = words[1], Vertex = words[2], Pixel = words[3] });
                    break;
                default:
                    throw new FormatException("unknown declaration " + words[0]);
            }
        }

        static bool Names(Shader shader, string name)
        {
            return Regex.IsMatch(shader.Glsl, @"\b" + name + @"\b");
        }

        // The parameters a shader names, but for textures, which are not constants.
        List<Parameter> Constants(Shader shader)
        {
            return parameters.Where(p => p.Type != "texture" && Names(shader, p.Name)).ToList();
        }

        byte[] Mgfx()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter body = new BinaryWriter(stream);

            // One constant buffer a shader, holding the parameters it names, one after another
            // from a vec4 boundary. MonoGame uploads it whole into the uniform named after it.
            body.Write(shaders.Count);
            foreach (Shader shader in shaders)
            {
                List<Parameter> constants = Constants(shader);
                body.Write(Uniforms(shader));
                body.Write((short)(constants.Sum(p => p.Size) * 16));
                body.Write(constants.Count);
                int offset = 0;
                foreach (Parameter p in constants)
                {
                    body.Write(parameters.IndexOf(p));
                    body.Write((ushort)offset);
                    offset += p.Size * 16;
                }
            }

            body.Write(shaders.Count);
            for (int i = 0; i < shaders.Count; i++)
            {
                WriteShader(body, shaders[i], i);
            }

            body.Write(parameters.Count);
            foreach (Parameter p in parameters)
            {
                WriteParameter(body, p, p.Name, p.Count);
            }

            body.Write(techniques.Count);
            foreach (KeyValuePair<string, List<Pass>> technique in techniques)
            {
                body.Write(technique.Key);
                body.Write(0);
                body.Write(technique.Value.Count);
                foreach (Pass pass in technique.Value)
                {
                    body.Write(pass.Name);
                    body.Write(0);
                    body.Write(ShaderIndex(pass.Vertex, true));
                    body.Write(ShaderIndex(pass.Pixel, false));
                    // No blend, depth-stencil or rasterizer state: the callers set their own.
                    body.Write(false);
                    body.Write(false);
                    body.Write(false);
                }
            }

            byte[] code = stream.ToArray();

            // The key names the effect in GraphicsDevice's effect cache, so it is a hash of the code.
            uint key = 2166136261;
            foreach (byte b in code)
            {
                key = (key ^ b) * 16777619;
            }

            MemoryStream mgfx = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(mgfx);
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            writer.Write((byte)10);
            writer.Write((byte)0);
            writer.Write(key);
            writer.Write(code);
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            return mgfx.ToArray();
        }

        int ShaderIndex(string name, bool vertex)
        {
            if (name == "-")
            {
                return -1;
            }

            int index = shaders.FindIndex(s => s.Name == name && s.IsVertex == vertex);
            if (index < 0)
            {
                throw new FormatException("no " + (vertex ? "vertex" : "pixel") + " shader " + name);
            }

            return index;
        }

        static string Uniforms(Shader shader)
        {
            return shader.Name + (shader.IsVertex ? "_vs" : "_ps") + "_uniforms";
        }

        void WriteShader(BinaryWriter body, Shader shader, int index)
        {
            List<Parameter> textures = parameters.Where(p => p.Type == "texture" && Names(shader, p.Name)).ToList();
            StringBuilder glsl = new StringBuilder();

            if (samplers.Keys.Any(s => Names(shader, s)))
            {
                glsl.Append("#extension GL_ARB_shading_language_420pack : require\n");
            }

            string uniforms = Uniforms(shader);
            int register = 0;
            StringBuilder defines = new StringBuilder();
            foreach (Parameter p in Constants(shader))
            {
                string swizzle = p.Type == "float" ? ".x" : p.Type == "float2" ? ".xy" : p.Type == "float3" ? ".xyz" : "";
                string at = p.Count > 0 ? register + " + " + p.Registers + " * (i)" : register.ToString();
                string value = p.Type == "float4x4"
                    ? string.Format("mat4({0}[{1}], {0}[{1} + 1], {0}[{1} + 2], {0}[{1} + 3])", uniforms, at)
                    : string.Format("{0}[{1}]{2}", uniforms, at, swizzle);
                defines.AppendFormat("#define {0}{1} {2}\n", p.Name, p.Count > 0 ? "(i)" : "", value);
                register += p.Size;
            }

            if (register > 0)
            {
                glsl.AppendFormat("uniform vec4 {0}[{1}];\n", uniforms, register).Append(defines);
            }

            foreach (Parameter p in textures)
            {
                glsl.AppendFormat("uniform sampler2D {0};\n", p.Name);
            }

            foreach (KeyValuePair<string, int> s in samplers.Where(s => Names(shader, s.Key)))
            {
                glsl.AppendFormat("layout(binding = {1}) uniform sampler2D {0};\n", s.Key, s.Value);
            }

            if (shader.IsVertex)
            {
                glsl.Append("uniform vec4 posFixup;\n#define main shader_main\n");
                glsl.Append(shader.Glsl);
                glsl.Append("#undef main\nvoid main()\n{\n    shader_main();\n");
                glsl.Append("    gl_Position.y = gl_Position.y * posFixup.y;\n");
                glsl.Append("    gl_Position.xy += posFixup.zw * gl_Position.ww;\n");
                glsl.Append("    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;\n}\n");
            }
            else
            {
                glsl.Append(shader.Glsl);
            }

            byte[] text = Encoding.ASCII.GetBytes(glsl.ToString());
            body.Write(shader.IsVertex);
            body.Write(text.Length);
            body.Write(text);

            // Texture parameters take the slots from 0 in the order declared; Apply sets each slot
            // from its parameter. The sampler lines' slots are the caller's, so they are not listed.
            body.Write((byte)textures.Count);
            for (int slot = 0; slot < textures.Count; slot++)
            {
                body.Write((byte)0);
                body.Write((byte)slot);
                body.Write((byte)slot);
                body.Write(false);
                body.Write(textures[slot].Name);
                body.Write((byte)parameters.IndexOf(textures[slot]));
            }

            body.Write((byte)(register > 0 ? 1 : 0));
            if (register > 0)
            {
                body.Write((byte)index);
            }

            MatchCollection attributes = Regex.Matches(shader.IsVertex ? shader.Glsl : "", @"attribute\s+\w+\s+([A-Za-z]+)(\d+)\s*;");
            body.Write((byte)attributes.Count);
            foreach (Match a in attributes)
            {
                body.Write(a.Groups[1].Value + a.Groups[2].Value);
                body.Write((byte)Array.IndexOf(Usages, a.Groups[1].Value));
                body.Write(byte.Parse(a.Groups[2].Value));
                body.Write((short)0);
            }
        }

        // Writes a parameter as Effect.ReadParameters reads it: class, type, name, semantic, no
        // annotations, rows, columns, its elements if an array, no members, then its values.
        static void WriteParameter(BinaryWriter body, Parameter p, string name, int count)
        {
            int rows = p.Type == "float4x4" ? 4 : p.Type == "texture" ? 0 : 1;
            int columns = p.Type == "texture" ? 0 : p.Type == "float" ? 1 : p.Type[5] - '0';
            body.Write((byte)(p.Type == "texture" ? 3 : p.Type == "float" ? 0 : p.Type == "float4x4" ? 2 : 1));
            body.Write((byte)(p.Type == "texture" ? 7 : 3));
            body.Write(name);
            body.Write("");
            body.Write(0);
            body.Write((byte)rows);
            body.Write((byte)columns);
            body.Write(count);
            for (int i = 0; i < count; i++)
            {
                WriteParameter(body, p, "", 0);
            }

            body.Write(0);
            if (count == 0 && p.Type != "texture")
            {
                body.Write(new byte[rows * columns * 4]);
            }
        }

        // A normal XNB for DesktopGL, uncompressed, whose one object EffectReader reads as an
        // int32 length and the MGFX bytes.
        static byte[] Xnb(byte[] mgfx)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("XNBd"));
            writer.Write((byte)5);
            writer.Write((byte)0);
            writer.Write(0);
            writer.Write((byte)1);
            writer.Write("Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework");
            writer.Write(0);
            writer.Write((byte)0);
            writer.Write((byte)1);
            writer.Write(mgfx.Length);
            writer.Write(mgfx);
            writer.Seek(6, SeekOrigin.Begin);
            writer.Write((int)stream.Length);
            return stream.ToArray();
        }
    }
}
