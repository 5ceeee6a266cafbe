/*
 * Sets up the largest explosion particle system by filling the ParticleSettings given to its
 * InitializeSettings override, and the constructor only forwards its arguments to ParticleSystem.
 * Its values match BigExplosionParticleSystem except for a 3500-particle cap and larger size
 * ranges.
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
    class BiggestExplosionParticleSystem : ParticleSystem 
    {
        public BiggestExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { 
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";

            settings.MaxParticles = 3500;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 2000;
            settings.MaxHorizontalVelocity = 3500;

            settings.MinVerticalVelocity = -200;
            settings.MaxVerticalVelocity = 900;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // These start sizes (85000 to 100000) equal the end-size range of
            // BigExplosionParticleSystem, and the end range (142000 to 169000) again lies wholly
            // above the start range.
            settings.MinStartSize = 85000;
            settings.MaxStartSize = 100000;

            settings.MinEndSize = 142000;
            settings.MaxEndSize = 169000;

            // Additive blending for a hot look
            settings.BlendState = BlendState.Additive;
        }
    }
}
