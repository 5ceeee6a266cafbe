/*
 * Simulates one enemy ship: its random steering, thrust, movement, collision spheres and radar
 * blip. Spawn sets up a ship near the player. UpdateMovement then counts down timers and picks
 * speeds and turns, while Update carries out the current turn, moves the ship and rebuilds its
 * world matrix and bounding spheres. The two share the turn fields: UpdateMovement starts a turn
 * by setting changeDirection and a timer, and Update ends it when that timer runs out, raising
 * resetDirectionTimer for UpdateMovement to consume. Because Enemy is a mutable struct, calling
 * these methods on a copy, such as a foreach variable or a List indexer result, changes only that
 * copy.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using ChaseCameraSample;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Code for enemy ships (invaders)
    /// </summary>
    struct Enemy
    {
        public Vector3 position;
        public Vector3 direction;
        /// <summary>
        /// Read-only view of the matrix that Update rebuilds each call from direction, Up, right
        /// and position; it stays all zeros until Update first runs.
        /// </summary>
        public Matrix World { get { return world; } }


        public int health;
        public bool isActive;

        /// <summary>
        /// Orientation basis: Reset fills it with world axes, and Update keeps direction, Up and
        /// right perpendicular; within this struct, left and forward are read only by Spawn to pick
        /// a starting heading.
        /// </summary>
        public Vector3 Up;
        public Vector3 right;
        public Vector3 left;
        public Vector3 forward;
        public Vector3 Velocity;

        /// <summary>
        /// UpdateMovement rerolls thrust when this is zero or below, then sets it to a value from
        /// 200 to 599.
        /// </summary>
        public int speedTimer;
        /// <summary>
        /// Ticks left before UpdateMovement picks a new turn; it counts down only while no turn is
        /// in progress.
        /// </summary>
        public int directionTimer;
        /// <summary>
        /// Speed factor chosen by Spawn and UpdateMovement; Update takes its thrust as a parameter
        /// rather than reading this field.
        /// </summary>
        public float thrust;

        /// <summary>
        /// 1 while a turn is in progress, 0 when idle.
        /// </summary>
        public int changeDirection;
        /// <summary>
        /// Target of the turn in progress, compared as the string "right", "left" or "forward".
        /// </summary>
        public string directionToChange;
        /// <summary>
        /// Heading label that decides which turns UpdateMovement may start and the yaw sign used in
        /// Update.
        /// </summary>
        public string currentDirection;

        /// <summary>
        /// Per-turn countdowns, decremented once per UpdateMovement call; Update ends the matching
        /// turn once its timer is zero or below.
        /// </summary>
        public int rotationToRightTimer;
        public int rotationToLeftTimer;
        public int rotationToFrontTimer;
        /// <summary>
        /// Raised by Update when a turn ends; UpdateMovement answers it with a new directionTimer
        /// and clears it.
        /// </summary>
        public bool resetDirectionTimer;
        /// <summary>
        /// Heading label held just before the most recently completed turn.
        /// </summary>
        public string lastDirection;

        /// <summary>
        /// While 1, each UpdateMovement call adds 0.5 to thrust until it reaches 4.
        /// </summary>
        public int accelerateEscape;

        public int canon;
        /// <summary>
        /// Blip location in radar texture coordinates; radarPositionInRange tells whether it falls
        /// inside the radar box.
        /// </summary>
        public Vector2 radarPosition;
        public bool radarPositionInRange;

        /// <summary>
        /// Ship type; "cobra", "xarian" and "glider" select the model used for bounding spheres and
        /// adjust thrust.
        /// </summary>
        public string name;

        /// <summary>
        /// Collision spheres rebuilt by Update from the first mesh of the matching model; the
        /// normal and small spheres are raised along world Y, the large one stays centred on
        /// position.
        /// </summary>
        public BoundingSphere boundingSphere;
        public BoundingSphere smallBoundingSphere;
        public BoundingSphere largeBoundingSphere;

        public double lastBulletTime; //time when last bullet was shot

        Matrix world;

        
        /// <summary>
        /// Reset position and direction vectors
        /// </summary>
        public void Reset()
        {
            // Restores world axes but leaves direction, position and turn state alone; forward is
            // Vector3.Backward, the +Z axis.
            Up = Vector3.Up;
            right = Vector3.Right;
            left = Vector3.Left;
            forward = Vector3.Backward;
            Velocity = Vector3.Zero;
        }


        /// <summary>
        /// update the enemy altitude, heading, speed etc
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="enemyThrust"></param>
        /// <param name="cobra"></param>
        /// <param name="xarian"></param>
        /// <param name="glider"></param>
        public void Update(GameTime gameTime, float enemyThrust, Model cobra, Model xarian, Model glider)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // X carries the yaw step (+1, -1 or 0); Y is never changed below, so the rotation
            // about right stays zero.
            Vector2 rotationAmount = new Vector2(0, 0);

            // A turn in progress yaws the ship every call; once its timer has run out, this same
            // call ends the turn, relabels currentDirection and asks UpdateMovement for a new
            // directionTimer.
            if (changeDirection == 1)
            {
                if (directionToChange == "right")
                {    
                    if (rotationToRightTimer <= 0)
                    {
                        changeDirection = 0;
                        resetDirectionTimer = true;
                        lastDirection = currentDirection;

                        // Ending a right turn flips the label between forward and right.
                        if (currentDirection == "forward")
                        {
                            currentDirection = "right";
                        }
                        else
                        {
                            currentDirection = "forward";
                        }
                    }

                    rotationAmount.X += 1;
                    
                }

                if (directionToChange == "left")
                {
                    if (rotationToLeftTimer <= 0)
                    {
                        changeDirection = 0;
                        resetDirectionTimer = true;
                        lastDirection = currentDirection;

                        // Ending a left turn maps right to forward and any other label to right;
                        // the yaw sign below reads the new label.
                        if (currentDirection == "right")
                        {
                            currentDirection = "forward";
                        }
                        else
                        {
                            currentDirection = "right";
                        }
                    }

                    if (currentDirection == "right")
                    {
                        rotationAmount.X -= 1;
                    }
                    else
                    {
                        rotationAmount.X += 1;
                    }
                }

                if (directionToChange == "forward")
                {
                    // On expiry the label becomes forward, so the yaw checks below add nothing in
                    // that call.
                    if (rotationToFrontTimer <= 0)
                    {
                        changeDirection = 0;
                        resetDirectionTimer = true;
                        lastDirection = currentDirection;
                        currentDirection = "forward";
                    }

                    if (currentDirection == "right")
                    {
                        rotationAmount.X -= 1;
                    }
                    if (currentDirection == "left")
                    {
                        rotationAmount.X += 1;
                    }
                }
            }
   
            // Turn rate is 1.5 rad/s: at 60 fps a step of 1 becomes 1.5 / 60 = 0.025 rad, so if
            // Update and UpdateMovement each run once per frame a 65-tick turn yaws about 1.6 rad
            // and a 130-tick turn about 3.25 rad.
            rotationAmount = rotationAmount * 1.5f * elapsedTime;


            if (Up.Y < 0)
            {
                rotationAmount.X = -rotationAmount.X;
            }
            // Rotation about the ship's right axis, then yaw about world Y; XNA row-vector
            // matrices apply left to right.
            Matrix rotationMatrix = Matrix.CreateFromAxisAngle(right, rotationAmount.Y) *
                                     Matrix.CreateRotationY(rotationAmount.X);
            
            rotationAmount = Vector2.Zero;

            direction = Vector3.TransformNormal (direction, rotationMatrix);
            Up = Vector3.TransformNormal(Up, rotationMatrix);

            // glider starts orthagonal, rotating it will de-orthagonalize it
            // so we need to readjust the three vectors by calculating the cross product between them
            direction.Normalize();
            Up.Normalize();
            right = Vector3.Cross(direction, Up);
            Up = Vector3.Cross(right, direction);
            
            // With unit mass, acceleration equals force; the thrust comes from the enemyThrust
            // argument.
            Vector3 force = enemyThrust * 24000.0f * direction; 
            Vector3 acceleration = force / 1.0f;
            Velocity += acceleration * elapsedTime;
            // Drag of 3% per call regardless of elapsed time. Steady state from V = 0.97(V + a·dt)
            // is V ≈ 32.3·a·dt; with thrust 1 at 60 fps, a·dt = 24000 / 60 = 400, so speed settles
            // near 12,900 units/s.
            Velocity *= 0.97f;
            position += (Velocity * elapsedTime);
            
            //create world matrix for drawing enemy ship mesh
            world = Matrix.Identity;
            // The orthonormal basis becomes the matrix orientation and position its translation.
            world.Forward = direction;
            world.Up = Up;
            world.Right = right;
            world.Translation = position;

            // Radii are the first mesh's bounding radius times a per-type factor (35/15/40 for
            // cobra and xarian, 30/15/35 for glider); any other name leaves the spheres as they
            // were.
            if (name == "cobra")
            {
                boundingSphere = new BoundingSphere(position, cobra.Meshes[0].BoundingSphere.Radius * 35.0f);
                boundingSphere.Center.Y += 375;
                smallBoundingSphere = new BoundingSphere(position, cobra.Meshes[0].BoundingSphere.Radius * 15.0f);
                smallBoundingSphere.Center.Y += 775;
                largeBoundingSphere = new BoundingSphere(position, cobra.Meshes[0].BoundingSphere.Radius * 40.0f);
            }
            else if (name == "xarian")
            {
                boundingSphere = new BoundingSphere(position, xarian.Meshes[0].BoundingSphere.Radius * 35.0f);
                boundingSphere.Center.Y += 375;
                smallBoundingSphere = new BoundingSphere(position, xarian.Meshes[0].BoundingSphere.Radius * 15.0f);
                smallBoundingSphere.Center.Y += 775;
                largeBoundingSphere = new BoundingSphere(position, xarian.Meshes[0].BoundingSphere.Radius * 40.0f);
            }
            else if (name == "glider")
            {
                boundingSphere = new BoundingSphere(position, glider.Meshes[0].BoundingSphere.Radius * 30.0f);
                boundingSphere.Center.Y += 375;
                smallBoundingSphere = new BoundingSphere(position, glider.Meshes[0].BoundingSphere.Radius * 15.0f);
                smallBoundingSphere.Center.Y += 775;
                largeBoundingSphere = new BoundingSphere(position, glider.Meshes[0].BoundingSphere.Radius * 35.0f);
            }
        }


        /// <summary>
        /// update enemy direction, speed, attack vectors etc
        /// </summary>
        /// <param name="random"></param>
        public void UpdateMovement(System.Random random)
        {
            // While turning, only the active turn's timer ticks; when idle, directionTimer counts
            // down instead.
            if (changeDirection == 1)
            {
                if (directionToChange == "right")
                {
                    rotationToRightTimer--;
                }
                if (directionToChange == "left")
                {
                    rotationToLeftTimer--;
                }
                if (directionToChange == "forward")
                {
                    rotationToFrontTimer--;
                }
            }
            else
            {
                directionTimer--;
            }

            // Escape boost: the call that brings thrust to 4.0 or more also drops it back to 0.9
            // and ends the boost; starting from 0.9 that takes seven calls (1.4, 1.9, ..., 4.4).
            if (accelerateEscape == 1)
            {
                thrust += 0.5f;
            }

            if (thrust >= 4.0f && accelerateEscape == 1)
            {
                accelerateEscape = 0;
                thrust = 0.9f;
            }

            // Each else-if draws a fresh random.Next(5), so the picks are not equally likely: 0.75
            // has 1/5, 0.8 4/25, 1.0 64/625, 1.1 256/3125, and 0.9 (third pick or fallback)
            // 1424/3125, about 46%.
            if (speedTimer <= 0)
            {
                if (random.Next(5) == 0)
                {
                    thrust = 0.75f;
                }
                else if (random.Next(5) == 1)
                {
                    thrust = 0.8f;
                }
                else if (random.Next(5) == 2)
                {
                    thrust = 0.9f;
                }
                else if (random.Next(5) == 3)
                {
                    thrust = 1.0f;
                }
                else if (random.Next(5) == 4)
                {
                    thrust = 1.1f;
                }
                else
                {
                    thrust = 0.9f;
                }

                // Type modifiers follow each reroll: gliders +0.5, xarians -0.2.
                if (name == "glider")
                {
                    thrust += 0.5f;
                }
                if (name == "xarian")
                {
                    thrust -= 0.2f;
                }
                speedTimer = random.Next(200, 600);
            }

            if (resetDirectionTimer)
            {
                directionTimer = random.Next(50, 250);
                resetDirectionTimer = false;
            }

            // When idle and the last label equals the pending target, the timer is zeroed so the
            // check below picks a turn in this same call.
            if (changeDirection == 0 && lastDirection == directionToChange)
            {
                directionTimer = 0;
            }


            // Each if draws its own random.Next(2): both may fire, the second overwriting the
            // first, or neither, leaving directionTimer at or below zero so the choice repeats
            // next call. From forward this gives right 1/4, left 1/2, no turn 1/4. Switching
            // between right and left gets 130 ticks, other changes 65.
            if (directionTimer <= 0 && changeDirection == 0)
            {
                if (currentDirection == "forward")
                {
                    if (random.Next(2) == 0)
                    {
                        directionToChange = "right";
                        changeDirection = 1;
                        rotationToRightTimer = 65;
                    }
                    if (random.Next(2) == 1)
                    {
                        directionToChange = "left";
                        changeDirection = 1;
                        rotationToLeftTimer = 65;
                    }
                }
                if (currentDirection == "right")
                {
                    if (random.Next(2) == 0)
                    {
                        directionToChange = "forward";
                        changeDirection = 1;
                        rotationToFrontTimer = 65;
                    }
                    if (random.Next(2) == 1)
                    {
                        directionToChange = "left";
                        changeDirection = 1;
                        rotationToLeftTimer = 130;
                    }
                }
                if (currentDirection == "left")
                {
                    if (random.Next(2) == 0)
                    {
                        directionToChange = "right";
                        changeDirection = 1;
                        rotationToRightTimer = 130;
                    }
                    if (random.Next(2) == 1)
                    {
                        directionToChange = "forward";
                        changeDirection = 1;
                        rotationToFrontTimer = 65;
                    }
        
                }
            }
        }
        

        /// <summary>
        /// draw radar blip 
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void DrawRadarBlips(SpriteBatch spriteBatch, Texture2D radarBlip, Vector2 blipPosition)
        {
            // Draws at the passed blipPosition rather than radarPosition; must run between the
            // SpriteBatch's Begin and End.
            spriteBatch.Draw(radarBlip, blipPosition, Color.OrangeRed);
        }

        /// <summary>
        /// new enemy ships after being destroyed
        /// </summary>
        /// <param name="random"></param>
        /// <param name="playerPosition"></param>
        /// <param name="level"></param>
        /// <param name="i"></param>
        public void Spawn(System.Random random, Vector3 playerPosition, int level, int i)
        {
            // Reset first so the axis copied into direction is a world axis.
            Reset();
            // Fresh draws per branch again: forward 1/3 plus 8/27 from the fallback (17/27 total),
            // right 2/9, left 4/27.
            if (random.Next(3) == 0)
            {
                direction = forward;
                currentDirection = "forward";
            }
            else if (random.Next(3) == 1)
            {
                direction = right;
                currentDirection = "right";
            }
            else if (random.Next(3) == 2)
            {
                direction = left;
                currentDirection = "left";
            }
            else
            {
                direction = forward;
                currentDirection = "forward";
            }

            if (random.Next(5) == 0)
            {
                thrust = 0.75f;
            }
            else if (random.Next(5) == 1)
            {
                thrust = 0.8f;
            }
            else if (random.Next(5) == 2)
            {
                thrust = 0.9f;
            }
            else if (random.Next(5) == 3)
            {
                thrust = 1.0f;
            }
            else if (random.Next(5) == 4)
            {
                thrust = 1.1f;
            }
            else
            {
                thrust = 0.9f;
            }

            speedTimer = random.Next(200, 600);
            directionTimer = random.Next(50, 250);

            // X lands within -80000..79999 of the player, Y 0..29999 above, Z 60000..79999 toward
            // -Z.
            if (random.Next(2) == 0)
            {
                position.X = playerPosition.X + random.Next(0, 80000);
            }
            else
            {
                position.X = playerPosition.X + random.Next(-80000, 0);
            }
            position.Y = playerPosition.Y + random.Next(0, 30000);
            position.Z = playerPosition.Z - random.Next(60000, 80000);

            // Upper bound is exclusive, so health is 3 or 4.
            health = random.Next(3, 5); 
            isActive = true;

            resetDirectionTimer = false;
            changeDirection = 0;
            accelerateEscape = 0;
            canon = 1;

            //level 1 has cobras and xarians
            if (level == 1)
            {
                // Level 1: i up to 100 is a cobra, any higher i a xarian; levels other than 1 and
                // 2 keep whatever name was already stored.
                if (i <= 100)
                {
                    name = "cobra";
                }
                else if (i > 50)
                {
                    name = "xarian";
                }
            }
            //level 2 has cobras and xarians and gliders
            if (level == 2)
            {
                // Level 2: i from 100 up is a glider, up to 65 a cobra, 66 to 99 a xarian.
                if (i >= 100)
                {
                    name = "glider";
                }
                else if (i <= 65)
                {
                    name = "cobra";
                }
                else if (i >= 66)
                {
                    name = "xarian";
                }
            }

            // Same type modifiers as UpdateMovement, applied once to the spawn thrust.
            if (name == "glider")
            {
                thrust += 0.5f;
            }
            if (name == "xarian")
            {
                thrust -= 0.2f;
            }

            
            // Radar mapping: world X/Z offset from the player at 1000 units per texel, centred on
            // (1020, 180); an offset of (40000, -70000) gives (1060, 110).
            Vector3 distance = position - playerPosition;
            Vector2 delta = new Vector2(distance.X, distance.Z);
            radarPosition = delta;
            radarPosition /= 1000; //Convert to Texture Coordintes
            radarPosition += new Vector2(1020, 180);

            // Set without the bounds test; the next UpdateRadar applies it.
            radarPositionInRange = true;
            

        }


        /// <summary>
        /// updates positions of enemy ships on the radar screen
        /// </summary>
        /// <param name="playerPosition"></param>
        public void UpdateRadar(Vector3 playerPosition)
        {
            // Same mapping as Spawn. Inside means strictly 955 < X < 1080 and 105 < Y < 240, that
            // is a world offset dx from -65000 to 60000 and dz from -75000 to 60000; points on the
            // edges count as outside.
            Vector2 delta = new Vector2(position.X - playerPosition.X, position.Z - playerPosition.Z);
            radarPosition = delta;
            radarPosition /= 1000; //Convert to Texture Coordintes
            radarPosition += new Vector2(1020, 180);

            // if enemy isn't within the radar, then set it to false and don't draw
            if (radarPosition.Y <= 105 || radarPosition.Y >= 240 || radarPosition.X <= 955 || radarPosition.X >= 1080)
            {
                radarPositionInRange = false;
            }
            else
            {
                radarPositionInRange = true;
            }

        }
    }
}
