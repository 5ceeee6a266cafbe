/*
 * Steps ChaseCamera forward one 1/60-second frame at a time and checks where its spring puts it.
 * Behind aims the camera along Forward with Up as its up vector. Each test calls Reset so the
 * camera starts at rest on its desired point, and then moves the target or updates the camera.
 */
using System;
using Microsoft.Xna.Framework;
using ChaseCameraSample;
using Xunit;

namespace SpaceShooter.Tests
{
    public class ChaseCameraTests
    {
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60.0));

        static ChaseCamera Behind(Vector3 target)
        {
            ChaseCamera camera = new ChaseCamera();
            camera.ChasePosition = target;
            camera.ChaseDirection = Vector3.Forward;
            camera.Up = Vector3.Up;
            return camera;
        }

        [Fact]
        public void ResetSnapsToTheDesiredPointAtRest()
        {
            ChaseCamera camera = Behind(new Vector3(100, 0, 0));
            camera.Reset();

            // The desired point sits 25 above and 25 behind the target. Forward is -Z, so behind
            // is +Z, and a target at (100, 0, 0) gives (100, 25, 25).
            Assert.Equal(new Vector3(100, 25, 25), camera.Position);
            Assert.Equal(Vector3.Zero, camera.Velocity);
        }

        [Fact]
        public void SpringPullsTheCameraAfterAMovingTarget()
        {
            ChaseCamera camera = Behind(Vector3.Zero);
            camera.Reset();
            camera.ChasePosition = new Vector3(0, 0, -1000);

            float before = Vector3.Distance(camera.Position, camera.DesiredPosition);
            camera.Update(Frame);
            Assert.True(Vector3.Distance(camera.Position, camera.DesiredPosition) < before);

            // 600 frames are ten simulated seconds, enough for the spring to settle to within one
            // unit.
            for (int i = 0; i < 600; i++)
            {
                camera.Update(Frame);
            }

            Assert.True(Vector3.Distance(camera.Position, camera.DesiredPosition) < 1.0f);
        }

        [Fact]
        public void VelocityIsClampedPerAxis()
        {
            ChaseCamera camera = Behind(Vector3.Zero);
            camera.Reset();
            camera.ChasePosition = new Vector3(1000000, 1000000, 1000000);
            camera.Update(Frame);

            // A target a million units away on every axis asks for far more speed than is allowed,
            // so each component stops at its own axis's cap.
            Assert.Equal(35000.0f, camera.Velocity.X);
            Assert.Equal(33000.0f, camera.Velocity.Y);
            Assert.Equal(55000.0f, camera.Velocity.Z);
        }

        [Fact]
        public void UpdateRefusesANullGameTime()
        {
            Assert.Throws<ArgumentNullException>(() => new ChaseCamera().Update(null));
        }
    }
}
