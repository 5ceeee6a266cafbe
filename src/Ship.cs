using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// The player's fighter. It flies as the wingmen and enemies do: turn, re-square the axes,
    /// thrust along the heading, lose 3% of the velocity each frame. Name picks the hull
    /// ("ghoul", "numa" or "jarter"), which sets its thrust, guns and collision spheres.
    /// </summary>
    class Ship
    {
        public Vector3 Position;
        public Vector3 Direction;
        public Vector3 Up;
        public Vector3 Velocity;

        // The turn applied this frame. Wingmen in formation apply it too, so they turn with the
        // player.
        public Matrix rotationMatrix;

        public string Name;
        public int health;

        public BoundingSphere boundingSphere;
        public BoundingSphere boundingSphereLarge;

        // Muzzle in ship space, turned into world space by World when a bolt or missile is fired.
        public Vector3 bulletOffset;
        public Color bulletColor;

        private Matrix world;
        public Matrix World { get { return world; } }

        /// <summary>
        /// The start of levels 1 and 2: at rest, 350 up (the lowest the ship can fly), heading
        /// down -Z. Level 3 sets its own Position and Direction afterwards. Health is left to the
        /// caller.
        /// </summary>
        public void Reset()
        {
            Position = new Vector3(0, 350, 0);
            Direction = Vector3.Forward;
            Up = Vector3.Up;
            Velocity = Vector3.Zero;
            rotationMatrix = Matrix.Identity;
            world = Matrix.CreateWorld(Position, Direction, Up);
        }

        /// <summary>
        /// Flight under the player's control. The left stick or the arrow keys steer as an
        /// aircraft does (forward dives, back climbs); the right trigger, or W at full power,
        /// thrusts.
        /// </summary>
        public void Update(GameTime gameTime, PlayerIndex activeController, Model ghoul, Model numa, Model jarter)
        {
            KeyboardState keyboardState = Keyboard.GetState();
            GamePadState gamePadState = GamePad.GetState(activeController);

            Vector2 rotationAmount = -gamePadState.ThumbSticks.Left;

            if (keyboardState.IsKeyDown(Keys.Left))
            {
                rotationAmount.X = 1.0f;
            }
            if (keyboardState.IsKeyDown(Keys.Right))
            {
                rotationAmount.X = -1.0f;
            }
            if (keyboardState.IsKeyDown(Keys.Up))
            {
                rotationAmount.Y = -1.0f;
            }
            if (keyboardState.IsKeyDown(Keys.Down))
            {
                rotationAmount.Y = 1.0f;
            }

            float thrustAmount = gamePadState.Triggers.Right;

            if (keyboardState.IsKeyDown(Keys.W))
            {
                thrustAmount = 1.0f;
            }

            // The Ghoul's 24000 matches the wingmen, who fly Ghouls; the Numa is half as fast
            // again and the Jarter a quarter slower. Bolts leave from the nose, above the hull's
            // origin.
            Model model = null;
            float thrustForce = 24000.0f;

            if (Name == "ghoul")
            {
                model = ghoul;
                bulletOffset = new Vector3(0, 600, -600);
                bulletColor = Color.CornflowerBlue;
            }
            else if (Name == "numa")
            {
                model = numa;
                thrustForce = 36000.0f;
                bulletOffset = new Vector3(0, 500, -1200);
                bulletColor = Color.Yellow;
            }
            else if (Name == "jarter")
            {
                model = jarter;
                thrustForce = 18000.0f;
                bulletOffset = new Vector3(0, 500, -1200);
                bulletColor = Color.Orange;
            }

            Fly((float)gameTime.ElapsedGameTime.TotalSeconds, rotationAmount, thrustAmount * thrustForce);

            // Rebuilt every frame from the hull's first mesh. The main sphere sits 375 up, as the
            // enemies' do; the large one, which wingmen and enemies aim at, is the 75 times
            // radius that the wingmen already use for the player.
            if (model != null)
            {
                boundingSphere = new BoundingSphere(Position, model.Meshes[0].BoundingSphere.Radius * 35.0f);
                boundingSphere.Center.Y += 375;
                boundingSphereLarge = new BoundingSphere(Position, model.Meshes[0].BoundingSphere.Radius * 75.0f);
            }
        }

        /// <summary>
        /// The ship-select screen: no input and no thrust, but World follows the pose.
        /// </summary>
        public void NoInputUpdate(GameTime gameTime)
        {
            Fly((float)gameTime.ElapsedGameTime.TotalSeconds, Vector2.Zero, 0);
        }

        /// <summary>
        /// One unit of rotationAmount turns 1.5 rad/s: X yaws about world Y, Y pitches about the
        /// ship's right. The 3% loss is per call, so at 60 fps full thrust levels off near
        /// thrust * 0.97 / 60 / 0.03 (about 12900 for the Ghoul).
        /// </summary>
        private void Fly(float elapsedTime, Vector2 rotationAmount, float thrust)
        {
            rotationAmount *= 1.5f * elapsedTime;

            // Upside down, yaw about world Y is flipped so the turn keeps its side from the cockpit.
            if (Up.Y < 0)
            {
                rotationAmount.X = -rotationAmount.X;
            }

            Vector3 right = Vector3.Cross(Direction, Up);

            rotationMatrix = Matrix.CreateFromAxisAngle(right, rotationAmount.Y) * Matrix.CreateRotationY(rotationAmount.X);

            Direction = Vector3.TransformNormal(Direction, rotationMatrix);
            Up = Vector3.TransformNormal(Up, rotationMatrix);

            Direction.Normalize();
            Up.Normalize();

            right = Vector3.Cross(Direction, Up);
            Up = Vector3.Cross(right, Direction);

            Velocity += Direction * thrust * elapsedTime;
            Velocity *= 0.97f;
            Position += Velocity * elapsedTime;

            Position.Y = Math.Max(Position.Y, 350);

            world = Matrix.Identity;
            world.Forward = Direction;
            world.Up = Up;
            world.Right = right;
            world.Translation = Position;
        }
    }
}
