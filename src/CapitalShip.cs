/*
 * Moves and tracks large ships of two kinds, told apart by the name string "morena" or "sheyke"
 * that Spawn sets. Spawn resets the orientation and places the ship. Update is then called once
 * per frame: it runs a timer-driven back-and-forth yaw whose pattern depends on the name and on
 * StoryManager.currentCheckpoint, applies damped thrust, rebuilds the world matrix and moves a set
 * of model-space bounding spheres through it. The collision, ray and view checks only read those
 * spheres, so they reflect the last Update and need one to have run after Spawn. UpdateRadar turns
 * the position relative to the player into a point in a fixed screen window, and DrawRadarBlips
 * draws that blip with a SpriteBatch.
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
    /// <summary>
    /// A value type: Spawn, Reset, Update and UpdateRadar change the instance they are called on,
    /// so call them on the stored element or field, not on a copy taken from a foreach or a
    /// property, or the changes are lost. A default instance has a null name, so Update neither
    /// turns it nor builds spheres for it until Spawn has run.
    /// </summary>
    struct CapitalShip
    {
        public Vector3 position;
        /// <summary>
        /// Facing vector. Update rotates it, renormalises it and writes it into world.Forward.
        /// Spawn sets it to Vector3.Forward, or Vector3.Left for the level 3 sheyke.
        /// </summary>
        public Vector3 direction;
        /// <summary>
        /// Spawn sets 200 for morena and 350 for sheyke; nothing in this struct lowers it.
        /// </summary>
        public int health;
        public bool isActive;
        /// <summary>
        /// Kept orthogonal to direction and right by Update, and its Y sign decides whether the yaw
        /// is mirrored.
        /// </summary>
        public Vector3 Up;
        public Vector3 right;
        public Vector3 left;
        public Vector3 forward;
        /// <summary>
        /// World units per second, damped by 3% on every Update.
        /// </summary>
        public Vector3 Velocity;
        /// <summary>
        /// Selects behaviour everywhere in Update and in the ray checks; only "morena" and "sheyke"
        /// are recognised.
        /// </summary>
        public string name;
        /// <summary>
        /// Screen point written by UpdateRadar; radarPositionInRange tells whether it lies inside
        /// the radar window.
        /// </summary>
        public Vector2 radarPosition;
        public bool radarPositionInRange;
        /// <summary>
        /// Spawn sets 0.5 for morena and 0.8 for sheyke, and Update raises it to 3.0 at checkpoint
        /// 24; Update's own motion uses its capitalThrust argument, not this field.
        /// </summary>
        public float thrust;
        /// <summary>
        /// Frames left before the next turn starts. Update decrements it on every call and it keeps
        /// going negative while a turn runs, until the end of the turn resets it.
        /// </summary>
        public int toTurnTimer;
        /// <summary>
        /// Frames spent in the current turn. It counts up, except in the return turn of the long
        /// pattern, which counts down to -1200.
        /// </summary>
        int turningTimer;
        /// <summary>
        /// False during the first half of a back-and-forth cycle and true during the second. It
        /// flips when a turn completes, and it also picks the side morena thrusts toward.
        /// </summary>
        public bool justTurned;
        /// <summary>
        /// Starts at 1.0 on Spawn and only falls in Update, by 0.01 per frame, down to 0.
        /// </summary>
        public float ursaFade;
        /// <summary>
        /// Set to 1 on Spawn; for sheyke, Update brings any value of 3 or more back to 1.
        /// </summary>
        public int ursaCannon;

        /// <summary>
        /// World-space collision spheres, rebuilt on every Update. morena fills all nineteen and
        /// sheyke fills only One to Thirteen, so Fourteen to Nineteen keep whatever they last held,
        /// which is a zero-radius sphere at the origin for a ship that has only been sheyke.
        /// </summary>
        BoundingSphere boundingSphereOne;
        BoundingSphere boundingSphereTwo;
        BoundingSphere boundingSphereThree;
        BoundingSphere boundingSphereFour;
        BoundingSphere boundingSphereFive;
        BoundingSphere boundingSphereSix;
        BoundingSphere boundingSphereSeven;
        BoundingSphere boundingSphereEight;
        BoundingSphere boundingSphereNine;
        BoundingSphere boundingSphereTen;
        BoundingSphere boundingSphereEleven;
        BoundingSphere boundingSphereTwelve;
        BoundingSphere boundingSphereThirteen;
        BoundingSphere boundingSphereFourteen;
        BoundingSphere boundingSphereFifteen;
        BoundingSphere boundingSphereSixteen;
        BoundingSphere boundingSphereSeventeen;
        BoundingSphere boundingSphereEighteen;
        BoundingSphere boundingSphereNineteen;
        /// <summary>
        /// Rotation and translation of the ship, rebuilt after the motion step of each Update,
        /// exposed through World and used to place the sphere offsets.
        /// </summary>
        Matrix world;
        public Matrix World { get { return world; } }

        /// <summary>
        /// Restores the axis vectors and zeroes Velocity. Position and direction are left to the
        /// caller, and Spawn sets them right after calling this.
        /// </summary>
        public void Reset()
        {
            Up = Vector3.Up;
            right = Vector3.Right;
            left = Vector3.Left;
            forward = Vector3.Backward;
            Velocity = Vector3.Zero;
        }
        /// <summary>
        /// One frame of movement: the turn state machine, the story-driven overrides, the turn of
        /// direction and Up, damped thrust, the rebuild of world and then the spheres for this
        /// ship's name. morena and sheyke are the models whose first mesh radius sizes the spheres;
        /// only the one matching name is read.
        /// </summary>
        public void Update(GameTime gameTime, float capitalThrust, Model morena, Model sheyke)
        {
            // Seconds since the last frame. It scales the turn and the motion, while the turn and
            // wait timers count frames, so the angle of a full turn depends on frame rate.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Vector2 rotation = Vector2.Zero;

            // Turning only starts once this runs out. It is decremented on every call, including
            // during a turn.
            toTurnTimer--;
            if (toTurnTimer <= 0)
            {
                // morena always, and sheyke before checkpoint 30, use the long pattern: yaw one
                // way for 1200 frames, wait 3100, yaw back for 1200, wait 3000. At 60 frames per
                // second each yaw is 1200 × 0.1 × 1.5 / 60 = 3 radians, and the return yaw undoes
                // it.
                if (name == "morena" || (name == "sheyke" && StoryManager.currentCheckpoint < 30))
                {
                    if (justTurned == false)
                    {
                        // End of the outward turn: start the 3100-frame wait and switch to the
                        // return half.
                        if (turningTimer >= 1200)
                        {
                            toTurnTimer = 3100;
                            turningTimer = 0;
                            justTurned = true;
                            rotation.X = 0.0f;
                        }
                        else
                        {
                            rotation.X = 0.1f;
                            turningTimer++;
                        }                       
                    }
                    else if (justTurned == true)
                    {
                        // The return turn counts turningTimer down, so -1200 marks the same 1200
                        // frames as the outward turn.
                        if (turningTimer <= -1200)
                        {
                            toTurnTimer = 3000;
                            turningTimer = 0;
                            justTurned = false;
                            rotation.X = 0.0f;
                        }
                        else
                        {
                            rotation.X = -0.1f;
                            turningTimer--;
                        }  
                    }
                }
                else if (name == "sheyke" && StoryManager.currentCheckpoint < 40)
                {
                    if (justTurned == false)
                    {
                        if (turningTimer >= 245)
                        {
                            toTurnTimer = 800;
                            turningTimer = 0;
                            justTurned = true;
                            rotation.X = 0.0f;
                        }
                        else
                        {
                            // Outward half: negative yaw and rising Z. The return half mirrors
                            // both, so Z ends where it started.
                            rotation.X = -0.5f;
                            turningTimer++;
                            position.Z += 100;
                        }                       
                    }
                    else if (justTurned == true)
                    {
                        // Unlike the long pattern, both halves count turningTimer up to 245.
                        if (turningTimer >= 245)
                        {
                            toTurnTimer = 800;
                            turningTimer = 0;
                            justTurned = false;
                            rotation.X = 0.0f;
                        }
                        else
                        {
                            rotation.X = 0.5f;
                            turningTimer++;
                            position.Z -= 100;
                        }  
                    }
                }
            }

            // At checkpoint 24, while sheyke waits in the first half of its cycle, the thrust
            // field is forced to 3.0.
            if (name == "sheyke" && justTurned == false && toTurnTimer > 0 && StoryManager.currentCheckpoint == 24)
            {
                thrust = 3.0f;
            }

            // From checkpoint 24 on, once Z is at or below -900000, ursaFade drops by 0.01 per
            // frame and is clamped at 0, so from 1.0 it reaches 0 after 100 frames and the != 0
            // test then stops the step.
            if (position.Z <= -900000.0f && StoryManager.currentCheckpoint >= 24 && ursaFade != 0)
            {
                ursaFade = MathHelper.Max(ursaFade - 0.01f, 0);
            }

            // Deactivates "sheyke" while this story flag is set, and only in level two.
            if (StoryManager.ursaHasLeftLevelTwo == true && name == "sheyke" && StoryManager.currentCheckpoint < 31)
            {
                isActive = false;
            }
            // At checkpoint 32, Z is pinned on every frame to -417973, the Z the level 3 sheyke
            // spawns at; X and Y still move.
            if (StoryManager.currentCheckpoint == 32)
            {
                position.Z = -417973.0f;
            }

            // Turns the rate into this frame's angle in radians as rate × 1.5 × elapsed, e.g. 0.1
            // × 1.5 × 0.0167 ≈ 0.0025.
            rotation = (rotation * 1.5f) * (elapsed);

            // When the ship is upside down, the yaw about world Y is negated so it keeps the same
            // sense relative to the ship's own up.
            if (Up.Y < 0.0f) { rotation.X = -rotation.X; }
            // The yaw turns about the world Y axis and only rotates direction and Up; it does not
            // move position.
            Matrix turnMatrix = Matrix.CreateFromAxisAngle(right, rotation.Y) * Matrix.CreateRotationY(rotation.X);
            direction = Vector3.TransformNormal(direction, turnMatrix);
            Up = Vector3.TransformNormal(Up, turnMatrix);

            // Rebuilds an orthonormal frame after the rotation, right from direction × Up and then
            // Up from right × direction, so rounding errors do not build up into skewed axes over
            // many frames.
            direction.Normalize();
            Up.Normalize();
            right = Vector3.Cross(direction, Up);
            Up = Vector3.Cross(right, direction);

            // Motion uses the capitalThrust argument: thrust is direction scaled by 24000 per
            // unit, so 0.5 gives 12000 units per second squared.
            float thruster = capitalThrust;
            Vector3 thrusters = direction * thruster * (24000);
            // morena ignores its facing and pushes along world Right while justTurned is false and
            // world Left while it is true, so it shuttles sideways in step with its turn cycle.
            if (name == "morena")
            {
                if (justTurned == false)
                {
                    thrusters = Vector3.Right * thruster * (24000);
                }
                if (justTurned == true)
                {
                    thrusters = Vector3.Left * thruster * (24000);
                }
                else
                {
                    thrusters = Vector3.Right * thruster * (24000);
                }
            }

            Vector3 acceleration = thrusters / 1;
            // Damped Euler step: adding a·dt and then multiplying by 0.97 settles at
            // 0.97·a·dt/0.03. With a = 12000 and dt = 1/60 that is about 6467 units per second, or
            // about 108 per frame. The damping is applied per frame, so top speed shifts with
            // frame rate.
            Velocity += acceleration * elapsed;
            Velocity *= 0.97f;
            position += (Velocity * elapsed);

            // Built from the freshly corrected axes and the new position, so the spheres below
            // follow this frame's pose.
            world = Matrix.Identity;
            world.Forward = direction;
            world.Up = Up;
            world.Right = right;
            world.Translation = position;

            if (name == "morena")
            {
                // Each sphere's radius is the first mesh's bounding radius times a fixed factor.
                // Its centre is a model-space offset carried through world, which already holds
                // this frame's turn.
                boundingSphereOne = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 60);
                // With the spawn orientation (direction Forward, Up Up, right Right) the rotation
                // part of world is identity, so this centre is position + (-5300, 5000, 100).
                // After a yaw the offset turns with the ship.
                Vector3 modifierOne = new Vector3(-5300.0f, 5000.0f, 100.0f);
                modifierOne = Vector3.Transform(modifierOne, world);
                boundingSphereOne.Center = modifierOne;

                boundingSphereTwo = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 50);
                Vector3 modifierTwo = new Vector3(-28400.0f, 7900.0f, -800.0f);
                modifierTwo = Vector3.Transform(modifierTwo, world);
                boundingSphereTwo.Center = modifierTwo;

                boundingSphereThree = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 50);
                Vector3 modifierThree = new Vector3(-49500.0f, 6100.0f, 100.0f);
                modifierThree = Vector3.Transform(modifierThree, world);
                boundingSphereThree.Center = modifierThree;

                boundingSphereFour = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 50);
                Vector3 modifierFour = new Vector3(-53800.0f, 4800.0f, 7600.0f);
                modifierFour = Vector3.Transform(modifierFour, world);
                boundingSphereFour.Center = modifierFour;

                boundingSphereFive = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 40);
                Vector3 modifierFive = new Vector3(-49800.0f, 5300.0f, -9700.0f);
                modifierFive = Vector3.Transform(modifierFive, world);
                boundingSphereFive.Center = modifierFive;

                boundingSphereSix = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 40);
                Vector3 modifierSix = new Vector3(-39500.0f, -1900.0f, 1500.0f);
                modifierSix = Vector3.Transform(modifierSix, world);
                boundingSphereSix.Center = modifierSix;

                boundingSphereSeven = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 40);
                Vector3 modifierSeven = new Vector3(-77700.0f, 5800.0f, 2300.0f);
                modifierSeven = Vector3.Transform(modifierSeven, world);
                boundingSphereSeven.Center = modifierSeven;

                boundingSphereEight = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 20);
                Vector3 modifierEight = new Vector3(-39300.0f, 8000.0f, 14200.0f);
                modifierEight = Vector3.Transform(modifierEight, world);
                boundingSphereEight.Center = modifierEight;

                boundingSphereNine = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 20);
                Vector3 modifierNine = new Vector3(-19100.0f, 14700.0f, 900.0f);
                modifierNine = Vector3.Transform(modifierNine, world);
                boundingSphereNine.Center = modifierNine;

                boundingSphereTen = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 30);
                Vector3 modifierTen = new Vector3(-17600.0f, 10700.0f, -6100.0f);
                modifierTen = Vector3.Transform(modifierTen, world);
                boundingSphereTen.Center = modifierTen;

                boundingSphereEleven = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 5);
                Vector3 modifierEleven = new Vector3(-75000.0f, 11200.0f, -15300.0f);
                modifierEleven = Vector3.Transform(modifierEleven, world);
                boundingSphereEleven.Center = modifierEleven;

                boundingSphereTwelve = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 30);
                Vector3 modifierTwelve = new Vector3(-71800.0f, 6000.0f, 14900.0f);
                modifierTwelve = Vector3.Transform(modifierTwelve, world);
                boundingSphereTwelve.Center = modifierTwelve;

                boundingSphereThirteen = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius * 30);
                Vector3 modifierThirteen = new Vector3(-64100.0f, -4600.0f, 1700.0f);
                modifierThirteen = Vector3.Transform(modifierThirteen, world);
                boundingSphereThirteen.Center = modifierThirteen;

                boundingSphereFourteen = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius 
                    * 40);
                Vector3 modifierFourteen = new Vector3(-63500.0f, 5500.0f, 5900.0f);
                modifierFourteen = Vector3.Transform(modifierFourteen, world);
                boundingSphereFourteen.Center = modifierFourteen;

                boundingSphereFifteen = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius 
                    * 30);
                Vector3 modifierFifteen = new Vector3(-77600.0f, 5500.0f, -5900.0f);
                modifierFifteen = Vector3.Transform(modifierFifteen, world);
                boundingSphereFifteen.Center = modifierFifteen;

                boundingSphereSixteen = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius 
                    * 30);
                Vector3 modifierSixteen = new Vector3(-67400.0f, 7100.0f, -9800.0f);
                modifierSixteen = Vector3.Transform(modifierSixteen, world);
                boundingSphereSixteen.Center = modifierSixteen;

                boundingSphereSeventeen = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius
                    * 30);
                Vector3 modifierSeventeen = new Vector3(-67400.0f, 7100.0f, -9800.0f);
                modifierSeventeen = Vector3.Transform(modifierSeventeen, world);
                boundingSphereSeventeen.Center = modifierSeventeen;

                boundingSphereEighteen = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius
                    * 10);
                Vector3 modifierEighteen = new Vector3(-82000.0f, 2000.0f, -9300.0f);
                modifierEighteen = Vector3.Transform(modifierEighteen, world);
                boundingSphereEighteen.Center = modifierEighteen;

                boundingSphereNineteen = new BoundingSphere(position, morena.Meshes[0].BoundingSphere.Radius
                    * 10);
                Vector3 modifierNineteen = new Vector3(-81400.0f, 3600.0f, 11300.0f);
                modifierNineteen = Vector3.Transform(modifierNineteen, world);
                boundingSphereNineteen.Center = modifierNineteen;
            }
            if (name == "sheyke")
            {
                // Same scheme as morena, with the sheyke model's radius and its own offsets. The
                // centre given to the constructor is replaced straight after, so only the radius
                // from this line is kept.
                boundingSphereOne = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 105);
                Vector3 modifierOne = new Vector3(-4600.0f, 17400.0f, -33100.0f);
                modifierOne = Vector3.Transform(modifierOne, world);
                boundingSphereOne.Center = modifierOne;

                boundingSphereTwo = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 85);
                Vector3 modifierTwo = new Vector3(-4600.0f, 21400.0f, -12100.0f);
                modifierTwo = Vector3.Transform(modifierTwo, world);
                boundingSphereTwo.Center = modifierTwo;

                boundingSphereThree = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 80);
                Vector3 modifierThree = new Vector3(-5200.0f, 20900.0f, 2500.0f);
                modifierThree = Vector3.Transform(modifierThree, world);
                boundingSphereThree.Center = modifierThree;

                boundingSphereFour = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 80);
                Vector3 modifierFour = new Vector3(-5800.0f, 20700.0f, 17200.0f);
                modifierFour = Vector3.Transform(modifierFour, world);
                boundingSphereFour.Center = modifierFour;

                boundingSphereFive = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 80);
                Vector3 modifierFive = new Vector3(-5800.0f, 20700.0f, 29400.0f);
                modifierFive = Vector3.Transform(modifierFive, world);
                boundingSphereFive.Center = modifierFive;

                boundingSphereSix = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 40);
                Vector3 modifierSix = new Vector3(9100.0f, 12300.0f, 29400.0f);
                modifierSix = Vector3.Transform(modifierSix, world);
                boundingSphereSix.Center = modifierSix;

                boundingSphereSeven = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 40);
                Vector3 modifierSeven = new Vector3(9100.0f, 12300.0f, 20600.0f);
                modifierSeven = Vector3.Transform(modifierSeven, world);
                boundingSphereSeven.Center = modifierSeven;

                boundingSphereEight = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 50);
                Vector3 modifierEight = new Vector3(2500.0f, 15400.0f, 26700.0f);
                modifierEight = Vector3.Transform(modifierEight, world);
                boundingSphereEight.Center = modifierEight;

                boundingSphereNine = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 20);
                Vector3 modifierNine = new Vector3(9300.0f, 11700.0f, 12400.0f);
                modifierNine = Vector3.Transform(modifierNine, world);
                boundingSphereNine.Center = modifierNine;

                boundingSphereTen = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 40);
                Vector3 modifierTen = new Vector3(-18500.0f, 12300.0f, 29400.0f);
                modifierTen = Vector3.Transform(modifierTen, world);
                boundingSphereTen.Center = modifierTen;

                boundingSphereEleven = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 40);
                Vector3 modifierEleven = new Vector3(-19800.0f, 11300.0f, 20100.0f);
                modifierEleven = Vector3.Transform(modifierEleven, world);
                boundingSphereEleven.Center = modifierEleven;

                boundingSphereTwelve = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 50);
                Vector3 modifierTwelve = new Vector3(-10600.0f, 15400.0f, 26700.0f);
                modifierTwelve = Vector3.Transform(modifierTwelve, world);
                boundingSphereTwelve.Center = modifierTwelve;

                boundingSphereThirteen = new BoundingSphere(world.Translation, sheyke.Meshes[0].BoundingSphere.Radius * 20);
                Vector3 modifierThirteen = new Vector3(-18300.0f, 11700.0f, 12400.0f);
                modifierThirteen = Vector3.Transform(modifierThirteen, world);
                boundingSphereThirteen.Center = modifierThirteen;

                // Any value of 3 or more goes back to 1; values below 3 are left as they are.
                if (ursaCannon >= 3)
                {
                    ursaCannon = 1;
                }
            }
        }

        /// <summary>
        /// Resets the orientation, then configures by flags. morena takes one of three fixed
        /// positions by shipNum, and any other value keeps the previous position. ursaCapitalShip
        /// makes a sheyke placed by level. If both flags are true, the ursa block runs second, so
        /// its name, thrust, timers, health and position win.
        /// </summary>
        public void Spawn(Random random, bool morena, bool ursaCapitalShip, int shipNum, int level)
        {
            Reset();
            if (morena == true)
            {
                if (shipNum == 0)
                {
                    position = new Vector3(-40100.0f, 85500.0f, 80180.0f);
                }
                else if (shipNum == 1)
                {
                    position = new Vector3(4700.0f, 83000.0f, -40180.0f);
                }
                else if (shipNum == 2)
                {
                    position = new Vector3(-59300.0f, 84200.0f, -140180.0f);
                }
                thrust = 0.5f;
                direction = Vector3.Forward;
                // Random.Next excludes its upper bound, so the first turn starts after 2700 to
                // 3099 frames, and ships spawned together start turning at different times.
                toTurnTimer = random.Next(2700, 3100);
                turningTimer = 0;
                justTurned = false;
                name = "morena";
                isActive = true;
                health = 200;
            }
            if (ursaCapitalShip == true)
            {
                thrust = 0.8f;
                direction = Vector3.Forward;
                toTurnTimer = 2100;
                turningTimer = 0;
                justTurned = false;
                name = "sheyke";
                isActive = true;
                ursaFade = 1.0f;
                ursaCannon = 1;
                health = 350;
                // Level 3 puts sheyke at Z -417973 facing world Left with a shorter 800-frame
                // wait. right stays Vector3.Right from Reset until the next Update rebuilds it
                // from direction and Up.
                if (level == 3)
                {
                    position = new Vector3(-103968.0f, 570577.0f, -417973.0f);
                    direction = Vector3.Left;
                    toTurnTimer = 800;
                }
                else
                {
                    position = new Vector3(-80000.0f, 100515.0f, -140180.0f);
                }
            }
        }

        /// <summary>
        /// Tests the sphere against all nineteen slots without looking at name, using the spheres
        /// from the last Update.
        /// </summary>
        public bool MorenaCollisionCheck(BoundingSphere incomingSphere)
        {
            if (incomingSphere.Intersects(boundingSphereOne) || incomingSphere.Intersects(boundingSphereTwo) ||
                incomingSphere.Intersects(boundingSphereThree) || incomingSphere.Intersects(boundingSphereFour) || 
                incomingSphere.Intersects(boundingSphereFive) || incomingSphere.Intersects(boundingSphereSix) ||
                incomingSphere.Intersects(boundingSphereSeven) || incomingSphere.Intersects(boundingSphereEight) ||
                incomingSphere.Intersects(boundingSphereNine) || incomingSphere.Intersects(boundingSphereTen) ||
                incomingSphere.Intersects(boundingSphereEleven) || incomingSphere.Intersects(boundingSphereTwelve) ||
                incomingSphere.Intersects(boundingSphereThirteen) || incomingSphere.Intersects(boundingSphereFourteen) ||
                incomingSphere.Intersects(boundingSphereFifteen) || incomingSphere.Intersects(boundingSphereSixteen) ||
                incomingSphere.Intersects(boundingSphereSeventeen) || incomingSphere.Intersects(boundingSphereEighteen) ||
                incomingSphere.Intersects(boundingSphereNineteen))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// A hit at any distance counts. Ray.Intersects returns null on a miss, so HasValue is the
        /// hit test. All nineteen are evaluated before the test, and a ship not named morena always
        /// gives false.
        /// </summary>
        public bool MorenaRayCollisionCheck(Ray incomingRay)
        {
            if (name == "morena")
            {
                float? resultOne = incomingRay.Intersects(boundingSphereOne);
                float? resultTwo = incomingRay.Intersects(boundingSphereTwo);
                float? resultThree = incomingRay.Intersects(boundingSphereThree);
                float? resultFour = incomingRay.Intersects(boundingSphereFour);
                float? resultFive = incomingRay.Intersects(boundingSphereFive);
                float? resultSix = incomingRay.Intersects(boundingSphereSix);
                float? resultSeven = incomingRay.Intersects(boundingSphereSeven);
                float? resultEight = incomingRay.Intersects(boundingSphereEight);
                float? resultNine = incomingRay.Intersects(boundingSphereNine);
                float? resultTen = incomingRay.Intersects(boundingSphereTen);
                float? resultEleven = incomingRay.Intersects(boundingSphereEleven);
                float? resultTwelve = incomingRay.Intersects(boundingSphereTwelve);
                float? resultThirteen = incomingRay.Intersects(boundingSphereThirteen);
                float? resultFourteen = incomingRay.Intersects(boundingSphereFourteen);
                float? resultFifteen = incomingRay.Intersects(boundingSphereFifteen);
                float? resultSixteen = incomingRay.Intersects(boundingSphereSixteen);
                float? resultSeventeen = incomingRay.Intersects(boundingSphereSeventeen);
                float? resultEighteen = incomingRay.Intersects(boundingSphereEighteen);
                float? resultNineteen = incomingRay.Intersects(boundingSphereNineteen);

                if (resultOne.HasValue || resultTwo.HasValue || resultThree.HasValue || resultFour.HasValue ||
                    resultFive.HasValue || resultSix.HasValue || resultSeven.HasValue || resultEight.HasValue ||
                    resultNine.HasValue || resultTen.HasValue || resultEleven.HasValue || resultTwelve.HasValue ||
                    resultThirteen.HasValue || resultFourteen.HasValue || resultFifteen.HasValue ||
                    resultSixteen.HasValue || resultSeventeen.HasValue || resultEighteen.HasValue || 
                    resultNineteen.HasValue)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True when the frustum contains or overlaps any of the nineteen spheres; name is not
        /// checked.
        /// </summary>
        public bool MorenaInViewCheck(BoundingFrustum cameraFrustum)
        {
            if (cameraFrustum.Intersects(boundingSphereOne) || cameraFrustum.Intersects(boundingSphereTwo) ||
                cameraFrustum.Intersects(boundingSphereThree) || cameraFrustum.Intersects(boundingSphereFour) ||
                cameraFrustum.Intersects(boundingSphereFive) || cameraFrustum.Intersects(boundingSphereSix) ||
                cameraFrustum.Intersects(boundingSphereSeven) || cameraFrustum.Intersects(boundingSphereEight) ||
                cameraFrustum.Intersects(boundingSphereNine) || cameraFrustum.Intersects(boundingSphereTen) ||
                cameraFrustum.Intersects(boundingSphereEleven) || cameraFrustum.Intersects(boundingSphereTwelve) ||
                cameraFrustum.Intersects(boundingSphereThirteen) || cameraFrustum.Intersects(boundingSphereFourteen) ||
                cameraFrustum.Intersects(boundingSphereFifteen) || cameraFrustum.Intersects(boundingSphereSixteen) ||
                cameraFrustum.Intersects(boundingSphereSeventeen) || cameraFrustum.Intersects(boundingSphereEighteen) ||
                cameraFrustum.Intersects(boundingSphereNineteen))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Tests only spheres One to Thirteen, the ones Update fills for sheyke, and does not check
        /// name.
        /// </summary>
        public bool SheyKeCollisionCheck(BoundingSphere incomingSphere)
        {
            if (incomingSphere.Intersects(boundingSphereOne) || incomingSphere.Intersects(boundingSphereTwo) ||
                incomingSphere.Intersects(boundingSphereThree) || incomingSphere.Intersects(boundingSphereFour) ||
                incomingSphere.Intersects(boundingSphereFive) || incomingSphere.Intersects(boundingSphereSix) ||
                incomingSphere.Intersects(boundingSphereSeven) || incomingSphere.Intersects(boundingSphereEight) ||
                incomingSphere.Intersects(boundingSphereNine) || incomingSphere.Intersects(boundingSphereTen) ||
                incomingSphere.Intersects(boundingSphereEleven) || incomingSphere.Intersects(boundingSphereTwelve) ||
                incomingSphere.Intersects(boundingSphereThirteen))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Returns false for any ship not named "sheyke". Hit distance is ignored.
        /// </summary>
        public bool SheyKeRayCollisionCheck(Ray incomingRay)
        {
            // All thirteen intersections are computed before the test, so a hit gives no early
            // exit.
            if (name == "sheyke")
            {
                float? resultOne = incomingRay.Intersects(boundingSphereOne);
                float? resultTwo = incomingRay.Intersects(boundingSphereTwo);
                float? resultThree = incomingRay.Intersects(boundingSphereThree);
                float? resultFour = incomingRay.Intersects(boundingSphereFour);
                float? resultFive = incomingRay.Intersects(boundingSphereFive);
                float? resultSix = incomingRay.Intersects(boundingSphereSix);
                float? resultSeven = incomingRay.Intersects(boundingSphereSeven);
                float? resultEight = incomingRay.Intersects(boundingSphereEight);
                float? resultNine = incomingRay.Intersects(boundingSphereNine);
                float? resultTen = incomingRay.Intersects(boundingSphereTen);
                float? resultEleven = incomingRay.Intersects(boundingSphereEleven);
                float? resultTwelve = incomingRay.Intersects(boundingSphereTwelve);
                float? resultThirteen = incomingRay.Intersects(boundingSphereThirteen);

                if (resultOne.HasValue || resultTwo.HasValue || resultThree.HasValue || resultFour.HasValue ||
                    resultFive.HasValue || resultSix.HasValue || resultSeven.HasValue || resultEight.HasValue ||
                    resultNine.HasValue || resultTen.HasValue || resultEleven.HasValue || resultTwelve.HasValue ||
                    resultThirteen.HasValue)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Maps the ship's X/Z offset from the player onto the screen at one unit per 1000 world
        /// units, centred on (1020, 180). Height is dropped and the player's heading is not used.
        /// </summary>
        public void UpdateRadar(Vector3 playerPosition)
        {
            Vector2 radarLocation = new Vector2((position.X - playerPosition.X), (position.Z - playerPosition.Z));
            radarPosition = radarLocation;
            radarPosition /= 1000.0f;
            radarPosition += new Vector2(1020.0f, 180.0f);
            // The window is 955–1080 by 105–240 with its edges excluded, so the blip shows for X
            // offsets strictly between -65000 and +60000 and Z offsets strictly between -75000 and
            // +60000. For example, (30000, 20000) gives (1050, 200), in range, while (70000, 0)
            // gives X 1090, out of range.
            if (radarPosition.Y <= 105.0f || radarPosition.Y >= 240.0f || radarPosition.X <= 955.0f ||
                radarPosition.X >= 1080.0f)
            {
                radarPositionInRange = false;
            }
            else
            {
                radarPositionInRange = true;
            }
        }
        /// <summary>
        /// Draws at the position it is given, tinted OrangeRed, without consulting
        /// radarPositionInRange; it must run between SpriteBatch.Begin and End.
        /// </summary>
        public void DrawRadarBlips(SpriteBatch spriteBatch, Texture2D radarBlip, Vector2 blipPosition)
        {
            spriteBatch.Draw(radarBlip, blipPosition, Color.OrangeRed);
        }
    }
}
