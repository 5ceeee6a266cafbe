using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Base of every particle system. Particles are written once, when added, and the
    /// ParticleEffect moves, grows, turns and fades them on the GPU from their start time, so the
    /// CPU only retires those older than Duration. They live in a ring buffer of MaxParticles:
    /// [firstActiveParticle, firstFreeParticle) are alive, and of those
    /// [firstNewParticle, firstFreeParticle) are not yet copied to the vertex buffer.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        ParticleSettings settings = new ParticleSettings();
        ContentManager content;

        Effect particleEffect;
        EffectParameter effectViewParameter;
        EffectParameter effectProjectionParameter;
        EffectParameter effectViewportScaleParameter;
        EffectParameter effectTimeParameter;

        // Four vertices a particle, one for each corner of its quad.
        ParticleVertex[] particles;
        DynamicVertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;

        int firstActiveParticle;
        int firstNewParticle;
        int firstFreeParticle;

        // Seconds since the system was last empty; each particle stores the time it was added.
        float currentTime;

        static Random random = new Random();

        /// <summary>
        /// The settings are read here, so MaxParticles sizes the ring before anything is added.
        /// </summary>
        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;

            InitializeSettings(settings);

            particles = new ParticleVertex[settings.MaxParticles * 4];

            // The corners (-1, -1), (1, -1), (1, 1) and (-1, 1), packed by hand with X in the low
            // half: on .NET 9 and later MonoGame's Short2 constructor packs -1 as 0.
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                particles[i * 4 + 0].Corner.PackedValue = 0xFFFFFFFF;
                particles[i * 4 + 1].Corner.PackedValue = 0xFFFF0001;
                particles[i * 4 + 2].Corner.PackedValue = 0x00010001;
                particles[i * 4 + 3].Corner.PackedValue = 0x0001FFFF;
            }
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        protected override void LoadContent()
        {
            // Every system shares the one loaded effect, so each draws with its own copy of its
            // parameters.
            particleEffect = content.Load<Effect>("ParticleEffect").Clone();
            particleEffect.CurrentTechnique = particleEffect.Techniques["Particles"];

            EffectParameterCollection parameters = particleEffect.Parameters;

            effectViewParameter = parameters["View"];
            effectProjectionParameter = parameters["Projection"];
            effectViewportScaleParameter = parameters["ViewportScale"];
            effectTimeParameter = parameters["CurrentTime"];

            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(content.Load<Texture2D>(settings.TextureName));

            vertexBuffer = new DynamicVertexBuffer(GraphicsDevice, ParticleVertex.VertexDeclaration, settings.MaxParticles * 4, BufferUsage.WriteOnly);

            // Two triangles a particle: corners 0, 1, 2 and 0, 2, 3.
            ushort[] indices = new ushort[settings.MaxParticles * 6];

            for (int i = 0; i < settings.MaxParticles; i++)
            {
                indices[i * 6 + 0] = (ushort)(i * 4 + 0);
                indices[i * 6 + 1] = (ushort)(i * 4 + 1);
                indices[i * 6 + 2] = (ushort)(i * 4 + 2);
                indices[i * 6 + 3] = (ushort)(i * 4 + 0);
                indices[i * 6 + 4] = (ushort)(i * 4 + 2);
                indices[i * 6 + 5] = (ushort)(i * 4 + 3);
            }

            indexBuffer = new IndexBuffer(GraphicsDevice, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);
        }

        /// <summary>
        /// Advances the clock and retires the particles older than Duration. Disabling the
        /// component stops the clock, which freezes every particle where it is.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;

            while (firstActiveParticle != firstFreeParticle && currentTime - particles[firstActiveParticle * 4].Time >= duration)
            {
                // A particle can age out before it was ever drawn.
                if (firstNewParticle == firstActiveParticle)
                {
                    firstNewParticle = (firstNewParticle + 1) % settings.MaxParticles;
                }

                firstActiveParticle = (firstActiveParticle + 1) % settings.MaxParticles;
            }

            // Starting the clock over while nothing is alive keeps it small enough for float
            // precision on the GPU.
            if (firstActiveParticle == firstFreeParticle)
            {
                currentTime = 0;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = GraphicsDevice;

            if (vertexBuffer.IsContentLost)
            {
                vertexBuffer.SetData(particles);
            }

            if (firstNewParticle != firstFreeParticle)
            {
                AddNewParticlesToVertexBuffer();
            }

            if (firstActiveParticle != firstFreeParticle)
            {
                device.BlendState = settings.BlendState;
                // Particles are hidden behind models but do not hide each other.
                device.DepthStencilState = DepthStencilState.DepthRead;

                // Sizes are in world units; this turns them into clip space, flipping Y so the
                // texture stands upright.
                effectViewportScaleParameter.SetValue(new Vector2(0.5f / device.Viewport.AspectRatio, -0.5f));
                effectTimeParameter.SetValue(currentTime);

                device.SetVertexBuffer(vertexBuffer);
                device.Indices = indexBuffer;

                foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();

                    // A wrapped ring is drawn in two runs: to the end of the buffer, then from its
                    // start.
                    if (firstActiveParticle < firstFreeParticle)
                    {
                        device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, firstActiveParticle * 6, (firstFreeParticle - firstActiveParticle) * 2);
                    }
                    else
                    {
                        device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, firstActiveParticle * 6, (settings.MaxParticles - firstActiveParticle) * 2);

                        if (firstFreeParticle > 0)
                        {
                            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, firstFreeParticle * 2);
                        }
                    }
                }
            }

            base.Draw(gameTime);
        }

        void AddNewParticlesToVertexBuffer()
        {
            int stride = ParticleVertex.SizeInBytes;

            if (firstNewParticle < firstFreeParticle)
            {
                vertexBuffer.SetData(firstNewParticle * stride * 4, particles, firstNewParticle * 4, (firstFreeParticle - firstNewParticle) * 4, stride, SetDataOptions.NoOverwrite);
            }
            else
            {
                vertexBuffer.SetData(firstNewParticle * stride * 4, particles, firstNewParticle * 4, (settings.MaxParticles - firstNewParticle) * 4, stride, SetDataOptions.NoOverwrite);

                if (firstFreeParticle > 0)
                {
                    vertexBuffer.SetData(0, particles, 0, firstFreeParticle * 4, stride, SetDataOptions.NoOverwrite);
                }
            }

            firstNewParticle = firstFreeParticle;
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            effectViewParameter.SetValue(view);
            effectProjectionParameter.SetValue(projection);
        }

        /// <summary>
        /// One slot always stays empty to tell a full ring from an empty one, so at most
        /// MaxParticles - 1 are alive; a particle added to a full ring is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            int nextFreeParticle = (firstFreeParticle + 1) % settings.MaxParticles;

            if (nextFreeParticle == firstActiveParticle)
            {
                return;
            }

            velocity *= settings.EmitterVelocitySensitivity;

            // A random speed outward in a random direction across the XZ plane, and a random
            // vertical speed.
            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;

            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            // The effect picks duration, colour, rotation and size between each Min and Max from
            // these four random bytes.
            Color randomValues = new Color((byte)random.Next(255), (byte)random.Next(255), (byte)random.Next(255), (byte)random.Next(255));

            for (int i = 0; i < 4; i++)
            {
                particles[firstFreeParticle * 4 + i].Position = position;
                particles[firstFreeParticle * 4 + i].Velocity = velocity;
                particles[firstFreeParticle * 4 + i].Random = randomValues;
                particles[firstFreeParticle * 4 + i].Time = currentTime;
            }

            firstFreeParticle = nextFreeParticle;
        }

        /// <summary>
        /// Removes every particle at once, drawn or not (a level reset or retry).
        /// </summary>
        public void RetireAllParticles()
        {
            firstActiveParticle = firstFreeParticle;
            firstNewParticle = firstFreeParticle;
        }
    }
}
