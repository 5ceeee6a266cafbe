using System;
using Microsoft.Xna.Framework;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Burning debris thrown out where something is destroyed. It flies off in a random
    /// direction leaving a smoke trail, and after half a second bursts into the explosion and
    /// smoke systems it was given. Update returns false once it has burst.
    /// </summary>
    class Projectile
    {
        const float trailParticlesPerSecond = 200;
        const int numExplosionParticles = 30;
        const int numExplosionSmokeParticles = 50;
        const float projectileLifespan = 0.5f;
        const float sidewaysVelocityRange = 1500;
        const float verticalVelocityRange = 1000;

        ParticleSystem explosionParticles;
        ParticleSystem explosionSmokeParticles;
        ParticleEmitter trailEmitter;

        Vector3 position;
        Vector3 velocity;
        float age;

        static Random random = new Random();

        public Projectile(ParticleSystem explosionParticles, ParticleSystem explosionSmokeParticles, ParticleSystem projectileTrailParticles, Vector3 startingPosition)
        {
            this.explosionParticles = explosionParticles;
            this.explosionSmokeParticles = explosionSmokeParticles;

            position = startingPosition;

            // Sideways either way, and upward between one and two times the vertical range.
            velocity.X = (float)(random.NextDouble() - 0.5) * 2 * sidewaysVelocityRange;
            velocity.Y = (float)(random.NextDouble() + 1) * verticalVelocityRange;
            velocity.Z = (float)(random.NextDouble() - 0.5) * 2 * sidewaysVelocityRange;

            trailEmitter = new ParticleEmitter(projectileTrailParticles, trailParticlesPerSecond, position);
        }

        public bool Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            position += velocity * elapsedTime;
            age += elapsedTime;

            trailEmitter.Update(gameTime, position);

            if (age > projectileLifespan)
            {
                for (int i = 0; i < numExplosionParticles; i++)
                {
                    explosionParticles.AddParticle(position, velocity);
                }

                for (int i = 0; i < numExplosionSmokeParticles; i++)
                {
                    explosionSmokeParticles.AddParticle(position, velocity);
                }

                return false;
            }

            return true;
        }
    }
}
