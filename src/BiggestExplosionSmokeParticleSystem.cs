using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// The smoke of BiggestExplosionParticleSystem: ExplosionSmokeParticleSystem with each size
    /// scaled by the same factor as BiggestExplosionParticleSystem's over ExplosionParticleSystem's
    /// (start 85 and 33 times, end 28 and 24 times).
    /// </summary>
    class BiggestExplosionSmokeParticleSystem : ExplosionSmokeParticleSystem
    {
        public BiggestExplosionSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            base.InitializeSettings(settings);

            settings.MinStartSize = 8500;
            settings.MaxStartSize = 16500;

            settings.MinEndSize = 28400;
            settings.MaxEndSize = 48000;
        }
    }
}
