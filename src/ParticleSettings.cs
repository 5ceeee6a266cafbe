using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Settings a particle system fills in InitializeSettings. Velocities and sizes are picked
    /// per particle between each Min and Max; the effect animates them over Duration.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;

        // The ring buffer holds this many particles; AddParticle drops new ones while it is full.
        public int MaxParticles;

        public TimeSpan Duration;
        public float DurationRandomness;

        // Share of the emitter's own velocity each particle keeps. Trails keep little of it, so
        // they stay behind what leaves them.
        public float EmitterVelocitySensitivity = 1;

        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;

        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;

        public Vector3 Gravity;

        // Velocity at the end of a particle's life, as a share of its starting velocity.
        public float EndVelocity;

        public Color MinColor;
        public Color MaxColor;

        public float MinRotateSpeed;
        public float MaxRotateSpeed;

        public float MinStartSize;
        public float MaxStartSize;

        public float MinEndSize;
        public float MaxEndSize;

        // Smoke is drawn alpha blended unless a system asks for another blend.
        public BlendState BlendState = BlendState.NonPremultiplied;
    }
}
