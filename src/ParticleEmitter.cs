/*
 * Spaces particles evenly in time along the path between successive Update positions. The unused
 * fraction of an interval carries into the next call, so the rate holds whatever the frame length.
 */
using System;
using Microsoft.Xna.Framework;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Helper for tracking down the exhaust/impact trail particle emitters.
    /// </summary>
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector3 previousPosition;

        float timeLeftOver = 0;

        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // A rate of zero gives an infinite interval under float division, so no particles are
            // ever emitted.
            timeBetweenParticles = 1 / particlesPerSecond;
            previousPosition = initialPosition;
        }

        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (dt > 0)
            {
                Vector3 velocity = (newPosition - previousPosition) / dt;

                float timeToSpend = timeLeftOver + dt;
                float particleTime = -timeLeftOver;

                // For example, at 60 per second (interval about 0.0167), with dt 0.05 and 0.01
                // left over, particles fall 0.0067, 0.0233 and 0.04 into the frame. They are
                // lerped at 0.13, 0.47 and 0.8 of the way, and 0.01 carries over.
                while (timeToSpend > timeBetweenParticles)
                {
                    particleTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    float mu = particleTime / dt;

                    Vector3 pos = Vector3.Lerp(previousPosition, newPosition, mu);

                    particleSystem.AddParticle(pos, velocity);
                }

                timeLeftOver = timeToSpend;
            }

            previousPosition = newPosition;
        }
    }
}
