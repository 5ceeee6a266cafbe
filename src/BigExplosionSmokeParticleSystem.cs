using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// The smoke of BigExplosionParticleSystem: ExplosionSmokeParticleSystem with each size scaled
    /// by the same factor as BigExplosionParticleSystem's over ExplosionParticleSystem's (start 50
    /// and 20 times, end 17 and 14 times).
    /// </summary>
    class BigExplosionSmokeParticleSystem : ExplosionSmokeParticleSystem
    {
        public BigExplosionSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            base.InitializeSettings(settings);

            settings.MinStartSize = 5000;
            settings.MaxStartSize = 10000;

            settings.MinEndSize = 17000;
            settings.MaxEndSize = 28500;
        }
    }
}
