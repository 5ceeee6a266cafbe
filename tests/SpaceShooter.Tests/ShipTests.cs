/*
 * Flies a Ship by setting keys through GameDriver and stepping Update with fixed 1/60 s frames.
 * The tests check thrust against drag, differences between ship types, turn rate, that the
 * orientation axes stay orthonormal, and the reset pose. Keys are held in GameDriver's static
 * state, so Dispose clears them and one test's keys never reach the next.
 */
using System;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceShooter.Tests
{
    // No pad is attached here, so the ship is driven by the keys it reads.
    public class ShipTests : IDisposable
    {
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60.0));

        static void Press(params Keys[] keys)
        {
            GameDriver.SetKeys(keys);
        }

        public void Dispose()
        {
            Press();
        }

        static Ship Fly(string name, int frames, params Keys[] keys)
        {
            Ship ship = new Ship();
            ship.Name = name;
            ship.Reset();
            Press(keys);
            for (int i = 0; i < frames; i++)
            {
                // The three trailing arguments are passed as null, so only the ship and the keys
                // are exercised.
                ship.Update(Frame, PlayerIndex.One, null, null, null);
            }
            return ship;
        }

        [Fact]
        public void ThrustLevelsOffAgainstDragAndDragStopsTheShip()
        {
            // 600 frames is ten seconds, long enough for thrust and drag to balance.
            Ship ship = Fly("ghoul", 600, Keys.W);

            // 24000 * (1/60) * 0.97 / 0.03 at 60 frames a second.
            Assert.Equal(-12933, ship.Velocity.Z, 13.0);
            Assert.Equal(Vector3.Forward, ship.Direction);
            // Same keys and frames for each type: numa reaches a higher settled speed than ghoul,
            // and jarter a lower one.
            Assert.True(Fly("numa", 600, Keys.W).Velocity.Length() > ship.Velocity.Length());
            Assert.True(Fly("jarter", 600, Keys.W).Velocity.Length() < ship.Velocity.Length());

            Press();
            // With no thrust, 400 frames of the 0.97 factor leave 0.97^400, about 5e-6 of the
            // speed, which is roughly 0.07 units/s from 12933.
            for (int i = 0; i < 400; i++)
            {
                ship.Update(Frame, PlayerIndex.One, null, null, null);
            }
            Assert.True(ship.Velocity.Length() < 1);
        }

        [Fact]
        public void ArrowsTurnAtOneAndAHalfRadiansASecondKeepingTheAxesSquare()
        {
            Ship ship = Fly("ghoul", 60, Keys.Left);

            // 60 frames is one second at 1.5 rad/s. Turning left from (0, 0, -1) gives (-sin 1.5,
            // 0, -cos 1.5).
            Assert.Equal(-(float)Math.Sin(1.5), ship.Direction.X, 0.001);
            Assert.Equal(-(float)Math.Cos(1.5), ship.Direction.Z, 0.001);

            // Up and Right held together for half a second pitch the nose down and yaw it right at
            // the same time.
            ship = Fly("ghoul", 30, Keys.Up, Keys.Right);

            Assert.True(ship.Direction.Y < -0.5f);
            Assert.True(ship.Direction.X > 0.1f);
            // Direction and Up must stay perpendicular and of unit length after the combined turn,
            // and World must be built from them and the position.
            Assert.Equal(0, Vector3.Dot(ship.Direction, ship.Up), 0.0001);
            Assert.Equal(1, ship.Up.Length(), 0.0001);
            Assert.Equal(ship.Direction, ship.World.Forward);
            Assert.Equal(ship.Position, ship.World.Translation);
        }

        [Fact]
        public void ResetParksTheShipAtTheLevelStart()
        {
            Ship ship = Fly("ghoul", 120, Keys.W, Keys.Left, Keys.Up);
            ship.Reset();
            // NoInputUpdate steps a frame without reading input, so World is rebuilt from the
            // reset pose.
            ship.NoInputUpdate(Frame);

            // Reset puts the ship at height 350 at the origin, at rest, facing forward with Up as
            // up.
            Assert.Equal(new Vector3(0, 350, 0), ship.Position);
            Assert.Equal(Vector3.Zero, ship.Velocity);
            Assert.Equal(Matrix.CreateWorld(new Vector3(0, 350, 0), Vector3.Forward, Vector3.Up), ship.World);
        }
    }
}
