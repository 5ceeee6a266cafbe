using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// The smoke trail an explosion projectile leaves through its ParticleEmitter.
    /// </summary>
    class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // A projectile lays about 100 particles in its half second of flight; at one
            // projectile a second each living up to 2 seconds, 1000 leave ample room.
            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1.5f;

            // The puffs keep only a tenth of the projectile's speed, so the trail hangs behind it.
            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 100;

            settings.MinVerticalVelocity = -100;
            settings.MaxVerticalVelocity = 100;

            settings.EndVelocity = 0;

            settings.MinColor = Color.Gray;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = 200;
            settings.MaxStartSize = 400;

            settings.MinEndSize = 800;
            settings.MaxEndSize = 1600;
        }
    }
}
