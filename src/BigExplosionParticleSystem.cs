/*
 * Sets up a large-explosion particle system. The constructor only forwards game and content to
 * ParticleSystem, and the InitializeSettings override fills the ParticleSettings it receives: an
 * explosion texture, a 3000-particle cap, a two-second lifetime, a fast and mostly horizontal
 * spread, gray tones and additive blending.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Honor_in_Vengeance_II
{
    class BigExplosionParticleSystem : ParticleSystem 
    {
        public BigExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { 
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";

            settings.MaxParticles = 3000;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 2000;
            settings.MaxHorizontalVelocity = 3500;

            // The vertical range runs from -200 to 900, so it covers downward as well as upward
            // values.
            settings.MinVerticalVelocity = -200;
            settings.MaxVerticalVelocity = 900;

            settings.EndVelocity = 0;


            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // The end-size range (85000 to 100000) lies wholly above the start-size range (50000
            // to 61000).
            settings.MinStartSize = 50000;
            settings.MaxStartSize = 61000;

            settings.MinEndSize = 85000;
            settings.MaxEndSize = 100000;

            // Additive blending for a hot look
            settings.BlendState = BlendState.Additive;
        }
    }
}
