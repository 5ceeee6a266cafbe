/*
 * Loads the game's compiled shaders through a shared Game and checks a few pixels of what each one
 * draws. The Device fixture builds one Game with a GraphicsDeviceManager and a content root, then
 * runs one frame so the GraphicsDevice exists; xUnit gives that same fixture to every test. Each
 * test sets the effect's parameters and draws inside Render, which binds a black render target
 * with fixed states and reads it back. DrawFullscreenQuad narrows this to a one-pixel-high
 * SpriteBatch pass, with one output pixel per texel.
 */
using System;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// The effects the game loads, as the build packs them, on a real GraphicsDevice: each is set
    /// and drawn the way its caller does, and a few texels of the result are read back.
    /// </summary>
    public class EffectTests : IClassFixture<EffectTests.Device>
    {
        public class Device : IDisposable
        {
            public readonly Game Game = new Game();

            public Device()
            {
                // The manager registers itself with the Game, so it needs no variable. RunOneFrame
                // then creates the device that the tests draw with.
                new GraphicsDeviceManager(Game);
                Game.Content.RootDirectory = "Content";
                Game.RunOneFrame();
            }

            public void Dispose()
            {
                Game.Dispose();
            }
        }

        // A camera on +Z looking at the origin; 8 by 4 units fill the 32 by 16 target.
        static readonly Matrix View = Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up);
        /// <summary>
        /// 8 by 4 units over 32 by 16 pixels gives 4 pixels per unit, with the origin at pixel
        /// column 16, row 8.
        /// </summary>
        static readonly Matrix Projection = Matrix.CreateOrthographic(8, 4, 1, 100);

        /// <summary>
        /// The triangle lies in the z = 0 plane and faces the camera with a +Z normal. It covers
        /// the origin, so pixel (16, 8) falls inside it and pixel (0, 0) falls outside.
        /// </summary>
        static readonly VertexPositionNormalTexture[] Triangle =
        {
            new VertexPositionNormalTexture(new Vector3(-1, -1, 0), Vector3.Backward, Vector2.Zero),
            new VertexPositionNormalTexture(new Vector3(0, 1, 0), Vector3.Backward, Vector2.Zero),
            new VertexPositionNormalTexture(new Vector3(1, -1, 0), Vector3.Backward, Vector2.Zero),
        };

        readonly Game game;
        readonly GraphicsDevice device;

        public EffectTests(Device fixture)
        {
            game = fixture.Game;
            device = game.GraphicsDevice;
        }

        /// <summary>
        /// Makes a one-row texture with one texel per given colour, so in DrawFullscreenQuad texel
        /// i becomes output pixel i.
        /// </summary>
        Texture2D Texture(params Color[] texels)
        {
            Texture2D texture = new Texture2D(device, texels.Length, 1);
            texture.SetData(texels);
            return texture;
        }

        /// <summary>
        /// Draws into a render target cleared to black and reads it back, row by row.
        /// </summary>
        Color[] Render(int width, int height, Action draw)
        {
            using RenderTarget2D target = new RenderTarget2D(device, width, height, false, SurfaceFormat.Color, DepthFormat.Depth24);
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            // CullNone draws triangles whatever their winding, and Opaque writes colours exactly
            // as the shader returns them.
            device.RasterizerState = RasterizerState.CullNone;
            draw();
            device.SetRenderTarget(null);
            Color[] texels = new Color[width * height];
            target.GetData(texels);
            return texels;
        }

        /// <summary>
        /// A post-processing pass as BloomComponent.DrawFullscreenQuad draws it.
        /// </summary>
        Color[] DrawFullscreenQuad(Texture2D texture, Effect effect)
        {
            return Render(texture.Width, 1, () =>
            {
                SpriteBatch spriteBatch = new SpriteBatch(device);
                // A null sampler state gives SpriteBatch's default LinearClamp, which the blur
                // test relies on at the right-hand edge.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);
                spriteBatch.Draw(texture, new Rectangle(0, 0, texture.Width, 1), Color.White);
                spriteBatch.End();
            });
        }

        [Fact]
        public void BloomExtractKeepsOnlyWhatIsBrighterThanTheThreshold()
        {
            Effect extract = game.Content.Load<Effect>(@"Shaders\BloomExtract");
            extract.Parameters["BloomThreshold"].SetValue(0.25f);

            // 50/255 ≈ 0.196 is below the 0.25 threshold and turns black; white is above it and
            // stays white.
            Color[] result = DrawFullscreenQuad(Texture(new Color(50, 50, 50), Color.White), extract);

            Assert.Equal(Color.Black, result[0]);
            Assert.Equal(Color.White, result[1]);
        }

        [Fact]
        public void GaussianBlurSumsItsWeightsAtItsOffsetsOverEveryElement()
        {
            Effect blur = game.Content.Load<Effect>(@"Shaders\GaussianBlur");
            EffectParameter weightsParameter = blur.Parameters["SampleWeights"];
            EffectParameter offsetsParameter = blur.Parameters["SampleOffsets"];
            int sampleCount = weightsParameter.Elements.Count;
            // The test relies on an odd number of taps and on both arrays having the same length.
            Assert.Equal(1, sampleCount % 2);
            Assert.Equal(sampleCount, offsetsParameter.Elements.Count);

            // Half from the texel itself, half from the last tap one texel to the right.
            float[] weights = new float[sampleCount];
            Vector2[] offsets = new Vector2[sampleCount];
            weights[0] = 0.5f;
            weights[sampleCount - 1] = 0.5f;
            // On a texture two texels wide, one texel is 1/2 in texture coordinates; every other
            // tap keeps a zero weight.
            offsets[sampleCount - 1] = new Vector2(1.0f / 2, 0);
            weightsParameter.SetValue(weights);
            offsetsParameter.SetValue(offsets);

            Color[] result = DrawFullscreenQuad(Texture(Color.Black, Color.White), blur);

            // Pixel 0 mixes black and white half and half, about 127.5. Pixel 1 reads white itself
            // and, clamped at the edge, white again.
            Assert.InRange(result[0].R, 126, 129);
            Assert.Equal(Color.White, result[1]);
        }

        [Fact]
        public void BloomCombineMixesTheBloomOverTheBaseInSlotOne()
        {
            Effect combine = game.Content.Load<Effect>(@"Shaders\BloomCombine");
            EffectParameterCollection parameters = combine.Parameters;
            parameters["BloomIntensity"].SetValue(1.0f);
            parameters["BaseIntensity"].SetValue(1.0f);
            parameters["BloomSaturation"].SetValue(1.0f);
            parameters["BaseSaturation"].SetValue(0.0f);
            // SpriteBatch only binds slot 0, so the base texture in slot 1 and its sampler are set
            // by hand.
            device.SamplerStates[1] = SamplerState.LinearClamp;
            device.Textures[1] = Texture(Color.Red, Color.Red);

            Color[] result = DrawFullscreenQuad(Texture(Color.Black, Color.White), combine);

            // No bloom leaves the base, at saturation 0 grey; full bloom covers it.
            Assert.InRange(result[0].R, 75, 77);
            // Equal red and green show that the red base was turned grey.
            Assert.Equal(result[0].R, result[0].G);
            Assert.Equal(Color.White, result[1]);
        }

        [Fact]
        public void TransitionMasksTheNewScreenOutWhereTheControlTextureIsBelowThePosition()
        {
            Effect transition = game.Content.Load<Effect>(@"Shaders\TransitionEffect");
            // Control texels at 50/255 ≈ 0.2 and 200/255 ≈ 0.78 sit on either side of the 0.5
            // position.
            Texture2D control = Texture(new Color(50, 50, 50), new Color(200, 200, 200));
            Texture2D newScreen = Texture(Color.White, Color.White);

            // As Game1.DrawTransitions draws it.
            Color[] result = Render(2, 1, () =>
            {
                SpriteBatch spriteBatch = new SpriteBatch(device);
                // Immediate mode draws each sprite at once, so the pass applied after Begin is the
                // one used for the draw.
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                device.Textures[1] = control;
                transition.Parameters["TransitionPosition"].SetValue(0.5f);
                transition.CurrentTechnique.Passes[0].Apply();
                spriteBatch.Draw(newScreen, Vector2.Zero, Color.White);
                spriteBatch.End();
            });

            // Where the control is below the position, the new screen is masked out and the black
            // clear shows; where it is above, the white new screen shows.
            Assert.Equal(Color.Black, result[0]);
            Assert.Equal(Color.White, result[1]);
        }

        [Fact]
        public void LaserBoltGlowsInItsColourFadingTowardCenterToViewer()
        {
            Effect laser = game.Content.Load<Effect>(@"Shaders\lasershader");
            laser.CurrentTechnique = laser.Techniques["laserbolt_technique"];
            // The shader takes two matrices: the first is identity here and the second is the full
            // transform to the orthographic view.
            laser.Parameters["world_matrices"].SetValue(new Matrix[] { Matrix.Identity, Matrix.Identity * View * Projection });
            laser.Parameters["laser_bolt_color"].SetValue(Color.Red.ToVector4());
            // At 60 degrees to the surface's normal, so the glow is half.
            laser.Parameters["center_to_viewer"].SetValue(new Vector3(0, (float)Math.Sqrt(0.75), 0.5f));

            Color[] result = Render(32, 16, () =>
            {
                laser.CurrentTechnique.Passes[0].Apply();
                device.DrawUserPrimitives(PrimitiveType.TriangleList, Triangle, 0, 1);
            });

            // The normal is +Z and center_to_viewer has z 0.5, a cosine of 0.5, so the origin
            // pixel's red comes out near 128 and its green stays near zero.
            Assert.InRange(result[8 * 32 + 16].R, 126, 131);
            Assert.InRange(result[8 * 32 + 16].G, 0, 2);
            Assert.Equal(Color.Black, result[0]);
        }

        [Fact]
        public void InstancedModelDrawsAndLightsEachInstanceAtItsMatrix()
        {
            Effect effect = game.Content.Load<Effect>(@"Shaders\InstancedModel");
            // Game1's instance layout: the matrix in BlendWeight0-3.
            VertexDeclaration instanceDeclaration = new VertexDeclaration(
                new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
                new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
                new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
                new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3));
            using VertexBuffer mesh = new VertexBuffer(device, VertexPositionNormalTexture.VertexDeclaration, 3, BufferUsage.WriteOnly);
            using IndexBuffer indices = new IndexBuffer(device, IndexElementSize.SixteenBits, 3, BufferUsage.WriteOnly);
            using VertexBuffer instances = new VertexBuffer(device, instanceDeclaration, 2, BufferUsage.WriteOnly);
            mesh.SetData(Triangle);
            indices.SetData(new short[] { 0, 1, 2 });
            // Two instances sit two units left and right of the origin. Each instance's matrix
            // fills one 64-byte vertex of the second stream.
            instances.SetData(new Matrix[] { Matrix.CreateTranslation(-2, 0, 0), Matrix.CreateTranslation(2, 0, 0) });

            // As Game1.DrawModelHardwareInstancing draws a mesh part.
            Color[] result = Render(32, 16, () =>
            {
                // Stream 1 advances once per instance (frequency 1), while stream 0 repeats the
                // same triangle for each instance.
                device.SetVertexBuffers(new VertexBufferBinding(mesh, 0, 0), new VertexBufferBinding(instances, 0, 1));
                device.Indices = indices;
                effect.CurrentTechnique = effect.Techniques["HardwareInstancing"];
                effect.Parameters["World"].SetValue(Matrix.CreateScale(0.5f));
                effect.Parameters["View"].SetValue(View);
                effect.Parameters["Projection"].SetValue(Projection);
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    device.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0, 1, 2);
                }
            });

            // At 4 pixels per unit the two copies land near columns 8 and 24 of row 8, and column
            // 16 between them stays black.
            Assert.NotEqual(Color.Black, result[8 * 32 + 8]);
            Assert.NotEqual(Color.Black, result[8 * 32 + 24]);
            Assert.Equal(Color.Black, result[8 * 32 + 16]);
        }

        [Fact]
        public void ParticleEffectMovesAParticleByItsVelocityOverTime()
        {
            Effect effect = game.Content.Load<Effect>("ParticleEffect");
            effect.CurrentTechnique = effect.Techniques["Particles"];
            EffectParameterCollection parameters = effect.Parameters;
            parameters["View"].SetValue(View);
            parameters["Projection"].SetValue(Projection);
            parameters["ViewportScale"].SetValue(new Vector2(0.5f / 2, -0.5f));
            // At time 2, with Duration 10 and no randomness, the particle is still alive; with
            // EndVelocity 1 the checks expect it to move a full unit every second.
            parameters["CurrentTime"].SetValue(2.0f);
            parameters["Duration"].SetValue(10.0f);
            parameters["DurationRandomness"].SetValue(0.0f);
            parameters["Gravity"].SetValue(Vector3.Zero);
            parameters["EndVelocity"].SetValue(1.0f);
            parameters["MinColor"].SetValue(Color.White.ToVector4());
            parameters["MaxColor"].SetValue(Color.White.ToVector4());
            parameters["RotateSpeed"].SetValue(Vector2.Zero);
            parameters["StartSize"].SetValue(Vector2.One);
            parameters["EndSize"].SetValue(Vector2.One);
            parameters["Texture"].SetValue(Texture(Color.White));

            // One particle from the origin at one unit a second, added at time 0. The corners are
            // packed by hand: on .NET 9 and later, new Short2(-1, y) packs -1 as 0.
            ParticleVertex[] particle = new ParticleVertex[4];
            // Each packed value holds one corner's two 16-bit components, and the index list below
            // splits the four corners into two triangles.
            uint[] corners = { 0xFFFFFFFF, 0xFFFF0001, 0x00010001, 0x0001FFFF };
            for (int i = 0; i < 4; i++)
            {
                particle[i].Corner.PackedValue = corners[i];
                particle[i].Velocity = Vector3.Right;
            }

            Color[] result = Render(32, 16, () =>
            {
                effect.CurrentTechnique.Passes[0].Apply();
                device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, particle, 0, 4, new short[] { 0, 1, 2, 0, 2, 3 }, 0, 2, ParticleVertex.VertexDeclaration);
            });

            // A unit square two units right of the origin after two seconds, nothing at the origin.
            Assert.Equal(255, result[6 * 32 + 22].R);
            Assert.Equal(255, result[9 * 32 + 25].R);
            Assert.Equal(Color.Black, result[8 * 32 + 16]);
        }
    }
}
