/*
 * Tests the particle systems, the trail emitter and a projectile by stepping them a frame at a
 * time and reading each system's private ring buffer through reflection. Alive turns the ring's
 * two indices into a live count, and each test builds its systems on a bare Game and disposes it
 * afterwards. Together the tests cover even spacing along the emitter's path, the ring's capacity,
 * ageing, wholesale retirement, and a projectile that trails smoke and then bursts into two
 * systems at one point.
 */
using System;
using System.Reflection;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Xunit;

namespace SpaceShooter.Tests
{
    // The systems are only updated and filled here, never loaded or drawn, so neither the
    // particle effect nor the textures are needed.
    public class ParticleTests
    {
        /// <summary>
        /// A fixed 1/60 s elapsed step with zero total time, so every Update in these tests
        /// advances by exactly one frame at 60 frames a second.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60.0));

        /// <summary>
        /// GetField returns null for an unknown name, and the GetValue call then throws, so a
        /// renamed private field fails the test loudly.
        /// </summary>
        static T Field<T>(ParticleSystem system, string name)
        {
            return (T)typeof(ParticleSystem).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
        }

        static int Alive(ParticleSystem system)
        {
            // The tests read particle i at index i * 4, so the vertex array holds four vertices
            // per particle and its length over four is the ring size.
            int max = Field<ParticleVertex[]>(system, "particles").Length / 4;
            // Counts the slots from the first active index to the first free index, wrapped by the
            // ring size: with size 200, active 198 and free 3, it gives (3 - 198 + 200) % 200 = 5.
            // Equal indices read as 0.
            return (Field<int>(system, "firstFreeParticle") - Field<int>(system, "firstActiveParticle") + max) % max;
        }

        [Fact]
        public void EmitterSpacesParticlesEvenlyAlongItsPath()
        {
            using (Game game = new Game())
            {
                ParticleSystem smoke = new ExplosionSmokeParticleSystem(game, game.Content);
                // The second argument is the emission rate: the comment below gives one particle
                // every 0.02 s, which is 50 a second.
                ParticleEmitter emitter = new ParticleEmitter(smoke, 50, Vector3.Zero);

                // 59 frames of 1/60 s at 6000 units/s: a particle every 0.02 s, 120 units apart.
                for (int frame = 1; frame < 60; frame++)
                {
                    // The path runs from 0 to 5900 over 59/60 s, and at 50 a second that is 49.17
                    // particles, so 49 are emitted and the leftover fraction carries forward.
                    emitter.Update(Frame, new Vector3(frame * 100, 0, 0));
                }

                Assert.Equal(49, Alive(smoke));

                ParticleVertex[] particles = Field<ParticleVertex[]>(smoke, "particles");
                for (int i = 0; i < 49; i++)
                {
                    // Particles are placed by interpolating along the path rather than at each
                    // frame's end point. The first one is due 0.02 s in, at 120 units, and each
                    // later one is 120 units further on, within a tolerance of 1.
                    Assert.Equal(120 * (i + 1), particles[i * 4].Position.X, 1.0);
                }

                // A zero step moves the emitter without leaving anything behind.
                emitter.Update(new GameTime(), new Vector3(100000, 0, 0));
                Assert.Equal(49, Alive(smoke));
            }
        }

        [Fact]
        public void RingHoldsAtMostMaxParticlesAndRetiresThemByAge()
        {
            using (Game game = new Game())
            {
                ParticleSystem smoke = new ExplosionSmokeParticleSystem(game, game.Content);

                for (int i = 0; i < 500; i++)
                {
                    // 500 adds overflow the ring. Once it is full, further adds are dropped rather
                    // than overwriting live particles.
                    smoke.AddParticle(Vector3.Zero, Vector3.Zero);
                }

                // The count stops at 199, not at the number added, because the ring keeps one slot
                // free.
                Assert.Equal(199, Alive(smoke));

                // Four seconds of life: still there just before, gone once it has passed.
                for (int i = 0; i < 239; i++)
                {
                    // 239 frames come to 3.983 s, just short of the four-second lifetime.
                    smoke.Update(Frame);
                }
                Assert.Equal(199, Alive(smoke));

                // Two more frames make 241, or 4.017 s, which puts every particle past its
                // lifetime.
                smoke.Update(Frame);
                smoke.Update(Frame);
                Assert.Equal(0, Alive(smoke));

                // Once the ring has emptied by age, it takes new particles again from wherever its
                // indices now stand.
                smoke.AddParticle(Vector3.Zero, Vector3.Zero);
                Assert.Equal(1, Alive(smoke));
            }
        }

        [Fact]
        public void RetireAllParticlesEmptiesTheSystem()
        {
            using (Game game = new Game())
            {
                ParticleSystem explosion = new ExplosionParticleSystem(game, game.Content);

                for (int i = 0; i < 50; i++)
                {
                    explosion.AddParticle(Vector3.Zero, Vector3.Zero);
                }

                // Retirement happens at once, without any frame passing.
                explosion.RetireAllParticles();
                Assert.Equal(0, Alive(explosion));

                explosion.AddParticle(Vector3.Zero, Vector3.Zero);
                Assert.Equal(1, Alive(explosion));
            }
        }

        [Fact]
        public void ProjectileTrailsThenBurstsIntoItsExplosion()
        {
            using (Game game = new Game())
            {
                ParticleSystem explosion = new BigExplosionParticleSystem(game, game.Content);
                ParticleSystem smoke = new BigExplosionSmokeParticleSystem(game, game.Content);
                ParticleSystem trail = new ProjectileTrailParticleSystem(game, game.Content);
                Projectile projectile = new Projectile(explosion, smoke, trail, new Vector3(0, 1000, 0));

                int frames = 1;
                // Update returns true while the projectile is in flight. frames starts at 1, so it
                // also counts the final call that returns false.
                while (projectile.Update(Frame))
                {
                    // The explosion system stays empty for the whole flight, so the burst only
                    // happens on the call that ends it.
                    Assert.Equal(0, Alive(explosion));
                    frames++;
                }

                // Half a second of flight, about 100 trail puffs, then one burst.
                Assert.InRange(frames, 30, 32);
                // Roughly 100 puffs over 30 frames of flight.
                Assert.InRange(Alive(trail), 95, 105);
                // The burst fills the explosion system with 30 particles and the smoke system with
                // 50.
                Assert.Equal(30, Alive(explosion));
                Assert.Equal(50, Alive(smoke));

                // Slot 0 of each ring holds that system's first particle. Both were empty before
                // the burst, so these are the burst's own particles, and they must sit at the same
                // point.
                Vector3 burst = Field<ParticleVertex[]>(explosion, "particles")[0].Position;
                Assert.True(burst.Y > 1000);
                Assert.Equal(burst, Field<ParticleVertex[]>(smoke, "particles")[0].Position);
            }
        }
    }
}
