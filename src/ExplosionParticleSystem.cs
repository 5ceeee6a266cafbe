/*
 * Fills the ParticleSettings handed to it by the ParticleSystem base with explosion values: grey
 * particles, blended additively, that spread quickly and grow large over about two seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Custom particle system for creating an explosion effect.
    /// </summary>
    class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }


        /// <summary>
        /// Set up the Explosion effect.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            // Horizontal speeds start at 500, well above the vertical minimum, so the cloud
            // spreads wider than it rises, while the vertical range of -200 to 900 still lets some
            // particles move the other way.
            settings.MinHorizontalVelocity = 500;
            settings.MaxHorizontalVelocity = 1000;

            settings.MinVerticalVelocity = -200;
            settings.MaxVerticalVelocity = 900;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // End sizes of 5000 to 7000 all exceed start sizes of 1000 to 3000, so each particle
            // grows as it ages.
            settings.MinStartSize = 1000;
            settings.MaxStartSize = 3000;

            settings.MinEndSize = 5000;
            settings.MaxEndSize = 7000;

            // Additive blending adds the colours where particles overlap, so dense parts of the
            // grey cloud look brighter.
            settings.BlendState = BlendState.Additive;
        }
    }
}
