using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Smoke pouring from damaged ships and flying missiles. Game1 adds one particle a frame for
    /// each emitter, at rest, so the smoke stays where it was let out and rises slowly.
    /// </summary>
    class SmokePlumeParticleSystem : ParticleSystem
    {
        public SmokePlumeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // At 60 frames a second and 3 seconds of life, each emitter keeps about 180 particles
            // alive, so 2000 serve about ten smoking ships and missiles at once.
            settings.MaxParticles = 2000;

            settings.Duration = TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 150;

            settings.MinVerticalVelocity = 100;
            settings.MaxVerticalVelocity = 300;

            settings.EndVelocity = 0.75f;

            settings.MinColor = Color.DimGray;
            settings.MaxColor = Color.LightGray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 300;
            settings.MaxStartSize = 600;

            settings.MinEndSize = 1500;
            settings.MaxEndSize = 3000;
        }
    }
}
