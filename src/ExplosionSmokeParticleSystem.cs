/*
 * Configures a smoke particle system through the InitializeSettings override, with the smoke
 * texture, a 200-particle cap, a four-second lifetime and light gray to white tones.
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
    class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(4);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 600;

            settings.MinVerticalVelocity = -100;
            settings.MaxVerticalVelocity = 600;

            // Unlike the two explosion systems, this one sets Gravity, which points down the Y
            // axis with magnitude 20.
            settings.Gravity = new Vector3(0, -20, 0);

            settings.EndVelocity = 0;

            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // No BlendState is assigned here, unlike the explosion systems, so whatever value
            // settings already holds stays.
            settings.MinStartSize = 100;
            settings.MaxStartSize = 500;

            settings.MinEndSize = 1000;
            settings.MaxEndSize = 2000;
        }
    }
}
