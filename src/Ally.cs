/*
 * Simulates one AI wingman that either holds a formation slot beside the player's ship or flies on
 * its own, and keeps its collision volumes, radar blip position and world matrix current. Spawn,
 * through Reset, sets up a slot and the random generator, so it has to run before Update. Each
 * frame Update reads the player's keyboard or gamepad to shift the formation slot, carries out
 * turns chosen by UpdateMovement, and calls RefreshMovements for the fall-back and rejoin
 * sequences. It then turns thrust into velocity and rebuilds the basis vectors. The shared flags
 * followingPlayer and refreshMovements pick the mode: following, falling back, free flight or
 * returning to formation.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using EasyStorage;


namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// A value type, so the mutating methods change only the instance they are called on. Calling
    /// them on a copy, such as a foreach variable or an element read through a List indexer, leaves
    /// the stored ally unchanged.
    /// </summary>
    public struct Ally
    {
        public Vector3 position;
        public Vector3 Up;
        public Vector3 right;
        public Vector3 left;
        public Vector3 forward;
        public Vector3 Velocity;
        public Vector3 direction;
        /// <summary>
        /// Spawn sets this to 15, and Update clears isActive once it drops to zero or below.
        /// </summary>
        public int health;
        public bool isActive;
        public bool radarPositionInRange;
        /// <summary>
        /// True while RefreshMovements is steering a free-flying ally back to its formation slot,
        /// and cleared when the rejoin completes.
        /// </summary>
        public bool changingToNewCommand;
        /// <summary>
        /// Counts down once per UpdateMovement call. At zero a new cruise thrust is picked and the
        /// timer is reloaded with 200 to 599.
        /// </summary>
        public int speedTimer;
        /// <summary>
        /// Wait before the next random turn in free flight. It only counts down while no turn is in
        /// progress.
        /// </summary>
        public int directionTimer;
        /// <summary>
        /// Multiplier on the 24000-unit force along the heading. RefreshMovements sets negative
        /// values to back the ally away from the player.
        /// </summary>
        public float thrust;
        /// <summary>
        /// 1 while a turn toward directionToChange is running, 0 otherwise. Update applies the yaw,
        /// and UpdateMovement counts the matching rotation timer down.
        /// </summary>
        public int changeDirection;
        public string directionToChange;
        public string currentDirection;
        public int rotationToRightTimer;
        public int rotationToLeftTimer;
        public int rotationToFrontTimer;
        public bool resetDirectionTimer;
        public string lastDirection;
        /// <summary>
        /// When 1, UpdateMovement adds 0.5 to thrust per call until it reaches 4, then drops thrust
        /// to 0.9 and clears the flag.
        /// </summary>
        public int accelerateEscape;
        public int canon;
        public Vector2 radarPosition;
        /// <summary>
        /// 1 takes the left formation slot and 2 the right. Every offset, target and rejoin point
        /// in this struct depends on it.
        /// </summary>
        public int pilotNumber;
        public bool followingPlayer;
        public bool subtractZ;
        public bool addZ;
        public bool holdFire;
        /// <summary>
        /// Combined with followingPlayer it selects the phase: following and true means falling
        /// back; not following and true means rejoining.
        /// </summary>
        public bool refreshMovements;

        /// <summary>
        /// Set while horizontal input is held, so the slot drifts outward. Cleared only when every
        /// horizontal input is released.
        /// </summary>
        private bool movingTowardsPlayerHorizontal;
        private bool movingTowardsPlayerVertical;
        /// <summary>
        /// Extra sideways distance, beyond the resting 4200, that the current drift aims for.
        /// </summary>
        private int toMoveHorizontal;
        private int toMoveVertical;
        /// <summary>
        /// Countdown for the fall-back phase. It is loaded with 50 only when resetFallBackTimer is
        /// 1.
        /// </summary>
        private int fallBackTimer;
        private int resetFallBackTimer;
        /// <summary>
        /// Slot position in the player's local frame: X sideways, Y vertical. Z is fixed at 800
        /// when the position is built.
        /// </summary>
        private float xOffset;
        private float yOffset;

        /// <summary>
        /// When following, this is a copy of the player's rotation. Otherwise it is built from
        /// rotationAmount each Update.
        /// </summary>
        public Matrix rotationMatrix;

        private Matrix world;
        public Matrix World { get { return world; } }
        
        private Random random;

        public BoundingSphere allyBoundingSphere;
        public Ray allyRay;

        /// <summary>
        /// Set by a completed rejoin. It blocks new horizontal drifts until xOffset has stepped
        /// back to the resting 4200 on its side.
        /// </summary>
        private bool movingBackToFormation;
        /// <summary>
        /// Becomes true once the rejoin turn has lined the nose up with the slot, so later frames
        /// point straight along the line instead of turning again.
        /// </summary>
        private bool rotationInPlace;

        /// <summary>
        /// Per-frame turn request: X is yaw about the world Y axis, Y is pitch about the ally's
        /// right vector. Update scales it by 1.5 per second.
        /// </summary>
        private Vector2 rotationAmount;

        public double lastAllyBulletTime;
        public bool isFireing;

        public void Reset()
        {
            Up = Vector3.Up;
            right = Vector3.Right;
            left = Vector3.Left;
            forward = Vector3.Backward;
            Velocity = Vector3.Zero;
            random = new Random();
        }

        /// <summary>
        /// Per-frame step. It refreshes the collision volumes, detects the player's death, moves
        /// the formation slot or carries out a free-flight turn, then runs RefreshMovements. After
        /// that it builds the rotation, re-orthogonalises the axes, integrates velocity, clamps the
        /// position and writes the world matrix.
        /// </summary>
        public void Update(
            GameTime gameTime,
            Vector3 playerPosition,
            Vector3 playerDirection,
            Matrix shipWorld,
            int playerHealth,
            Matrix playerRotation,
            PlayerIndex activeController,
            Model ghoul)
        {

            // Elapsed seconds, used to scale both the turn rate and the velocity integration.
            float amt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Radius follows the model's first mesh scaled by 80, so the collision sphere tracks
            // the drawn size of the ship.
            allyBoundingSphere = new BoundingSphere(position, ghoul.Meshes[0].BoundingSphere.Radius * 80.0f);
            allyRay = new Ray(position, direction);

            // Cleared every frame so turn requests never build up across frames. Each branch below
            // only adds what it wants this frame.
            rotationAmount = Vector2.Zero;

            if (health <= 0)
            {
                isActive = false;
            }

            // The player's death starts the fall-back sequence in RefreshMovements, once: setting
            // resetFallBackTimer to 1 makes RefreshMovements load its 50-frame countdown.
            if (playerHealth <= 0 && followingPlayer && isActive && !refreshMovements)
            {
                refreshMovements = true;
                resetFallBackTimer = 1;
            }
            
            // While following, the slot is tied to the player's ship and moves with the player's
            // own steering input.
            if (followingPlayer && !refreshMovements)
            {
                KeyboardState keyboardState = Keyboard.GetState();
                GamePadState gamePadState = GamePad.GetState(activeController);

                // The heading is copied from the player, so the later rotation and thrust push
                // along the player's direction.
                direction = playerDirection;

                if (pilotNumber == 1)
                {
                    // Any horizontal key or stick deflection starts one outward drift, but not
                    // while a drift is already running or the ally is still stepping back from a
                    // rejoin.
                    if ((keyboardState.IsKeyDown(Keys.Left) && movingTowardsPlayerHorizontal == false
                        && movingBackToFormation == false)
                        || (keyboardState.IsKeyDown(Keys.Right) && movingTowardsPlayerHorizontal == false
                        && movingBackToFormation == false)
                        || (gamePadState.ThumbSticks.Left.X != 0 && movingTowardsPlayerHorizontal == false
                        && movingBackToFormation == false))
                    {
                        movingTowardsPlayerHorizontal = true;
                        // Random.Next with an upper bound of 3 returns 1 or 2, which picks the
                        // extra distance for this drift.
                        int randomNumber = random.Next(1, 3);
                        if (randomNumber == 1)
                        {
                            toMoveHorizontal = 1500;
                        } else if (randomNumber == 2) 
                        {
                            toMoveHorizontal = 2500;
                        }
                        else
                        {
                            toMoveHorizontal = 3000;
                        }
                    }
                    else
                    {
                        if (keyboardState.IsKeyUp(Keys.Left) && movingTowardsPlayerHorizontal
                            && keyboardState.IsKeyUp(Keys.Right) && gamePadState.ThumbSticks.Left.X == 0)
                        {
                            movingTowardsPlayerHorizontal = false;
                        }
                    }

                    if (movingTowardsPlayerHorizontal)
                    {
                        // The target is the resting -4200 minus the chosen distance. For 1500 that
                        // is -5700, reached after 75 steps of 20 because the gap is a multiple of
                        // 20.
                        if (xOffset != (-toMoveHorizontal + -4200))
                        {
                            xOffset -= 20;
                        }

                        if (xOffset < -7200)
                        {
                           xOffset = -7200;
                        }
                    }

                    // With no drift held, the slot steps 20 back toward -4200. Arriving there also
                    // ends a post-rejoin return and allows new drifts.
                    if (movingTowardsPlayerHorizontal == false)
                    {
                        if (xOffset != -4200)
                        {
                            xOffset += 20;
                        }
                        else if (movingBackToFormation && xOffset == -4200)
                        {
                            movingBackToFormation = false;
                        }
                    }

                    // Vertical input works like horizontal but raises yOffset. It has no
                    // formation-return guard.
                    if ((keyboardState.IsKeyDown(Keys.Up) && movingTowardsPlayerVertical == false)
                        || (keyboardState.IsKeyDown(Keys.Down) && movingTowardsPlayerVertical == false)
                        || (gamePadState.ThumbSticks.Left.Y != 0 && movingTowardsPlayerVertical == false))
                    {
                        movingTowardsPlayerVertical = true;
                        int randomNumber = random.Next(1, 3);
                        if (randomNumber == 1)
                        {
                            toMoveVertical = 500;
                        }
                        else if (randomNumber == 2)
                        {
                            toMoveVertical = 1000;
                        }
                        else
                        {
                            toMoveVertical = 1500;
                        }

                    }
                    else
                    {
                        if (keyboardState.IsKeyUp(Keys.Up) && movingTowardsPlayerVertical
                            && keyboardState.IsKeyUp(Keys.Down) && gamePadState.ThumbSticks.Left.Y == 0)
                        {
                            movingTowardsPlayerVertical = false;
                        }
                    }

                    // yOffset climbs by 20 until it reaches the target. 500 and 1000 are multiples
                    // of 20, so it stops exactly on them; above a lower target it holds.
                    if (movingTowardsPlayerVertical)
                    {
                        if (yOffset < toMoveVertical)
                        {
                            yOffset += 20;
                        }

                        if (yOffset > 1500)
                        {
                            yOffset = 1500;
                        }
                    }

                    // Descends in steps of 20; every value reached is a multiple of 20, so it
                    // lands exactly on 0.
                    if (movingTowardsPlayerVertical == false && yOffset != 0)
                    {
                        yOffset -= 20;
                    }

                    // TransformNormal applies only the rotation part of the player's world matrix.
                    // The slot therefore swings with the player's orientation before the player's
                    // position is added.
                    Vector3 transformVector = new Vector3(xOffset, yOffset, 800);
                    transformVector = Vector3.TransformNormal(transformVector, shipWorld);
                    position = transformVector + playerPosition;
                }

                // Mirror of pilot 1 on the right side, with its own drift distances and caps.
                if (pilotNumber == 2)
                {
                    if ((keyboardState.IsKeyDown(Keys.Left) && movingTowardsPlayerHorizontal == false
                        && movingBackToFormation == false) 
                        || (keyboardState.IsKeyDown(Keys.Right) && movingTowardsPlayerHorizontal == false
                        && movingBackToFormation == false)
                        || (gamePadState.ThumbSticks.Left.X != 0 && movingTowardsPlayerHorizontal == false
                        && movingBackToFormation == false))
                    {
                        movingTowardsPlayerHorizontal = true;
                        int randomNumber = random.Next(1, 3);
                        if (randomNumber == 1)
                        {
                            toMoveHorizontal = 1200;
                        }
                        else
                        {
                            toMoveHorizontal = 2840;
                        }
                    }
                    else
                    {
                        if (keyboardState.IsKeyUp(Keys.Left) && movingTowardsPlayerHorizontal 
                            && keyboardState.IsKeyUp(Keys.Right) && gamePadState.ThumbSticks.Left.X == 0)
                        {
                            movingTowardsPlayerHorizontal = false;
                        }
                    }

                    if (movingTowardsPlayerHorizontal)
                    {
                        // Target is 4200 plus the chosen distance: 5400 or 7040. Going past 7040
                        // forces the target to 7040, so the inequality test then holds and the
                        // stepping stops.
                        if (xOffset != (toMoveHorizontal + 4200))
                        {
                            xOffset += 20;

                            if (xOffset > 7040)
                            {
                                toMoveHorizontal = 2840;
                                xOffset = 7040;
                            }
                        }
                    }

                    if (movingTowardsPlayerHorizontal == false)
                    {
                        // Steps 20 back toward the resting 4200. Arriving there ends a post-rejoin
                        // return such as the one that starts from 10000.
                        if (xOffset != 4200)
                        {
                            xOffset -= 20;
                        }
                        else if (movingBackToFormation && xOffset == 4200)
                        {
                            movingBackToFormation = false;
                        }
                    }

                    if ((keyboardState.IsKeyDown(Keys.Up) && movingTowardsPlayerVertical  == false) 
                        || (keyboardState.IsKeyDown(Keys.Down) && movingTowardsPlayerVertical == false)
                        || (gamePadState.ThumbSticks.Left.Y != 0 && movingTowardsPlayerVertical == false))
                    {
                        movingTowardsPlayerVertical = true;
                        int randomNumber = random.Next(1, 3);
                        if (randomNumber == 1)
                        {
                            toMoveVertical = 700;
                        }
                        else if (randomNumber == 2)
                        {
                            toMoveVertical = 1160;
                        }
                        else
                        {
                            toMoveVertical = 1400;
                        }

                    }
                    else
                    {
                        if (keyboardState.IsKeyUp(Keys.Up) && movingTowardsPlayerVertical 
                            && keyboardState.IsKeyUp(Keys.Down) && gamePadState.ThumbSticks.Left.Y == 0)
                        {
                            movingTowardsPlayerVertical = false;
                        }
                    }

                    // Unlike pilot 1 there is no 1500 ceiling here. Both targets are multiples of
                    // 20, so the climb stops on them; above a lower target it holds.
                    if (movingTowardsPlayerVertical)
                    {
                        if (yOffset < toMoveVertical)
                        {
                            yOffset += 20;
                        }
                    }

                    if (movingTowardsPlayerVertical == false && yOffset != 0)
                    {
                        yOffset -= 20;
                    }

                    Vector3 transformVector = new Vector3(xOffset, yOffset, 800);
                    transformVector = Vector3.TransformNormal(transformVector, shipWorld);
                    position = transformVector + playerPosition;
                }
            }

            // Free flight only: carries out the turn UpdateMovement started, adding one unit of
            // yaw per frame until its timer expires, then records the new heading.
            if (followingPlayer == false && refreshMovements == false && changeDirection == 1)
            {
                if (directionToChange == "right")
                {
                    // When the timer runs out the turn ends. resetDirectionTimer makes
                    // UpdateMovement load a fresh wait before the next turn.
                    if (rotationToRightTimer <= 0)
                    {
                        changeDirection = 0;
                        resetDirectionTimer = true;
                        lastDirection = currentDirection;

                        if (currentDirection == "forward")
                        {
                            currentDirection = "right";
                        }
                        else
                        {
                            currentDirection = "forward";
                        }
                    }
                    rotationAmount.X += 1.0f;
                }

                // The turn ends on a new heading label. The yaw sign then depends on the updated
                // currentDirection, so the final frame may already turn the other way.
                if (directionToChange == "left")
                {
                    if (rotationToLeftTimer <= 0)
                    {
                        changeDirection = 0;
                        resetDirectionTimer = true;
                        lastDirection = currentDirection;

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
                        rotationAmount.X -= 1.0f;
                    }
                    else
                    {
                        rotationAmount.X += 1.0f;
                    }
                }

                // A turn back to forward yaws toward the left or the right depending on the
                // current label.
                if (directionToChange == "forward")
                {
                    if (rotationToFrontTimer <= 0)
                    {
                        changeDirection = 0;
                        resetDirectionTimer = true;
                        lastDirection = currentDirection;
                        currentDirection = "forward";
                    }

                    if (currentDirection == "right")
                    {
                        rotationAmount.X -= 1.0f;
                    }

                    if (currentDirection == "left")
                    {
                        rotationAmount.X += 1.0f;
                    }
                }
            }

            // Runs after the turn logic, so during fall-back or rejoin its rotationAmount values
            // are the ones that get applied.
            RefreshMovements(playerDirection, playerPosition, shipWorld);

            // Turns the unit request into radians for this frame. At 60 fps, amt is about 0.0167,
            // so one unit gives about 0.025 radians, or 1.5 radians per second.
            rotationAmount *= (1.5f * amt);

            // When the ship is upside down the yaw sign is flipped, so a requested turn keeps the
            // same screen-relative sense.
            if (Up.Y < 0)
            {
                rotationAmount.X = -rotationAmount.X;
            }

            // Free flight and both recovery phases use their own yaw and pitch. A following ally
            // takes the player's rotation matrix instead.
            if (followingPlayer == false || (followingPlayer && refreshMovements))
            {
                rotationMatrix = (Matrix.CreateFromAxisAngle(right, rotationAmount.Y)
                    * Matrix.CreateRotationY(rotationAmount.X));
            } else if(followingPlayer)
            {
                rotationMatrix = playerRotation;
            }

            // Rotation and normalisation keep direction and Up as unit vectors even after
            // RefreshMovements sets a flattened heading.
            direction = Vector3.TransformNormal(direction, rotationMatrix);
            Up = Vector3.TransformNormal(Up, rotationMatrix);
            direction.Normalize();
            Up.Normalize();

            // Recomputing right from direction and Up, then Up from right and direction, keeps the
            // three axes at right angles despite rounding.
            right = Vector3.Cross(direction, Up);
            Up = Vector3.Cross(right, direction);

            // The force is thrust times 24000 along the heading. A negative thrust during
            // fall-back pushes backwards.
            Vector3 force = (direction * thrust) * 24000;

            // Unit mass, so the acceleration equals the force.
            Vector3 acceleration = force / 1;

            Velocity += acceleration * amt;
            // The damping of 0.97 per frame caps the speed. With thrust 1 at 60 fps each frame
            // adds 400, and speed settles near 0.97 × 400 / 0.03, about 12900.
            Velocity *= 0.97f;
            position += (Velocity * amt);

            // Each axis of the velocity is clamped separately, after this frame's movement has
            // been applied.
            if (Velocity.X > 35000)
            {
                Velocity.X = 35000;
            }
            else if (Velocity.X < -35000)
            {
                Velocity.X = -35000;
            }

            if (Velocity.Y > 33000)
            {
                Velocity.Y = 33000;
            }
            else if (Velocity.Y < -33000)
            {
                Velocity.Y = -33000;
            }

            if (Velocity.Z > 55000)
            {
                Velocity.Z = 55000;
            }
            else if (Velocity.Z < -55000)
            {
                Velocity.Z = -55000;
            }

            // Floors keep the ally above height 350 and within the far Z limit. The X floor
            // applies only in free flight, since a following ally is placed relative to the player
            // each frame.
            position.Y = Math.Max(position.Y, 350);
            position.Z = Math.Max(position.Z, -1000000);

            if (followingPlayer == false)
            {
                position.X = Math.Max(position.X, -500000);
            }

            // The basis vectors and the position fill the world matrix, which Update rebuilds from
            // scratch every frame.
            world = Matrix.Identity;

            world.Forward = direction;
            world.Up = Up;
            world.Right = right;
            world.Translation = position;
        }

        /// <summary>
        /// AI timer tick, separate from Update. In free flight it runs the turn timers, escape
        /// boost, cruise speed and the choice of the next turn. The speedTimer decrement happens in
        /// every mode.
        /// </summary>
        public void UpdateMovement(Random random)
        {
            speedTimer--;
            if (followingPlayer == false && refreshMovements == false)
            {

                // Only the timer of the active turn ticks. The wait before the next turn pauses
                // until that turn is done.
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

                if (accelerateEscape == 1)
                {
                    thrust += 0.5f;
                }

                if (thrust >= 4 && accelerateEscape == 1)
                {
                    accelerateEscape = 0;
                    thrust = 0.9f;
                }

                // Each else-if draws a fresh number from 0 to 4. If no draw matches its slot, the
                // final branch sets 1.0.
                if (speedTimer <= 0)
                {
                    if (random.Next(5) == 0)
                    {
                        thrust = 1.3f;
                    }
                    else if (random.Next(5) == 1)
                    {
                        thrust = 1.1f;
                    }
                    else if (random.Next(5) == 2)
                    {
                        thrust = 1.2f;
                    }
                    else if (random.Next(5) == 3)
                    {
                        thrust = 1.0f;
                    }
                    else if (random.Next(5) == 4)
                    {
                        thrust = 0.9f;
                    }
                    else
                    {
                        thrust = 1.0f;
                    }

                    speedTimer = random.Next(200, 600);
                }

                // Set when a turn finishes in Update. The next wait is 50 to 249 calls.
                if (resetDirectionTimer)
                {
                    directionTimer = random.Next(50, 250);
                    resetDirectionTimer = false;
                }

                // When the just-finished turn's target equals the label recorded before it, the
                // wait is skipped and a new turn can be chosen at once.
                if (changeDirection == 0 && lastDirection == directionToChange)
                {
                    directionTimer = 0;
                }

                // The two draws are independent, so the second can replace the first choice. If
                // neither matches, no turn starts and the check repeats on the next call. Turns
                // across two headings get 130 ticks instead of 65.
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
        }

        /// <summary>
        /// Draws the blip at the given screen position in green-yellow. It needs a
        /// SpriteBatch.Begin already in effect.
        /// </summary>
        public void DrawRadarBlips(
            SpriteBatch spriteBatch,
            Texture2D radarBlip,
            Vector2 blipPosition)
        {
            spriteBatch.Draw(radarBlip, blipPosition, Color.GreenYellow);
        }

        /// <summary>
        /// Places the ally in its slot and resets every mode flag and offset so it starts in
        /// formation. numberToAssign 0 gives pilot 1 (left) and 1 gives pilot 2 (right).
        /// </summary>
        public void Spawn(
            Random random,
            Vector3 playerPosition,
            int numberToAssign,
            Vector3 playerDirection)
        {
            // Reset also creates the Random instance that Update and RefreshMovements use.
            Reset();

            followingPlayer = true;
            changingToNewCommand = false;
            refreshMovements = false;
            rotationInPlace = false;
            subtractZ = false;
            addZ = false;

            pilotNumber = numberToAssign + 1;

            if (pilotNumber == 1)
            {
                // The chained assignment also changes the local playerPosition.X before the Y and
                // Z lines read it.
                position.X = playerPosition.X = playerPosition.X - 3500;
                position.Y = playerPosition.Y;
                position.Z = playerPosition.Z - 700;
                // Matches the resting slot value, so the first Update does not start a return
                // drift.
                xOffset = -4200;
            }

            if (pilotNumber == 2)
            {
                position.X = playerPosition.X = playerPosition.X + 3500;
                position.Y = playerPosition.Y;
                position.Z = playerPosition.Z - 750;
                xOffset = 4200;
            }

            direction = playerDirection;
            health = 15;
            isActive = true;
            resetDirectionTimer = false;
            canon = 1;
            movingBackToFormation = false;
            movingTowardsPlayerHorizontal = false;
            movingTowardsPlayerVertical = false;
            yOffset = 0;

            radarPosition /= 1000;
            radarPosition += new Vector2(1020f, 180f);
            radarPositionInRange = true;
            // Lets the first fall-back load its countdown.
            resetFallBackTimer = 1;
            changeDirection = 0;
            thrust = 0;
        }

        /// <summary>
        /// Converts the offset from the player in the X/Z plane to screen space at 1/1000 scale
        /// around the point (1020, 180). An ally 3500 units to the left lands at X 1016.5, inside
        /// the 955 to 1080 window; one 70000 units left lands at 950, outside it.
        /// </summary>
        public void UpdateRadar(Vector3 playerPosition)
        {
            radarPosition = new Vector2(position.X - playerPosition.X, position.Z - playerPosition.Z);
            radarPosition /= 1000;
            radarPosition += new Vector2(1020f, 180);

            if (radarPosition.Y > 105 && radarPosition.Y
                < 240 && radarPosition.X > 955 &&
                radarPosition.X < 1080)
            {
                radarPositionInRange = true;
            }
            else
            {
                radarPositionInRange = false;
            }
        }

        /// <summary>
        /// While following, checks whether the player's forward ray hits a sphere around the ally
        /// (mesh radius ×70), and whether the ally's ray hits one around the player (×75). Sets the
        /// addZ or subtractZ flags from the side the player is on.
        /// </summary>
        public void UpdateOffsets(Vector3 playerPosition, Vector3 playerDirection, Model ghoul)
        {
            if (followingPlayer)
            {
                Ray playerRay = new Ray(playerPosition, playerDirection);
                Ray allyRay = new Ray(position, direction);

                BoundingSphere checkSphere = new BoundingSphere();
                checkSphere.Radius = ghoul.Meshes[0].BoundingSphere.Radius * 70;
                checkSphere.Center = position;

                BoundingSphere playerSphere = new BoundingSphere();
                playerSphere.Radius = ghoul.Meshes[0].BoundingSphere.Radius * 75;
                playerSphere.Center = playerPosition;

                float? distance = playerRay.Intersects(checkSphere);
                float? allyDistance = allyRay.Intersects(playerSphere);

                Vector3 directionToPlayer = playerPosition - position;
                directionToPlayer.Normalize();

                // Positive when the player lies along the ally's right axis. Values of 0.1 and
                // above set addZ; values below 0.1 set subtractZ.
                float playerSide = Vector3.Dot(directionToPlayer, world.Right);

                if (distance.HasValue)
                {
                    if (playerSide > 0.1f)
                    {
                        addZ = true;
                    }

                    if (playerSide < 0.1f)
                    {
                        subtractZ = true;
                    }

                }

                // Both flags clear only when neither ray hits. If just the ally's ray hits, they
                // keep their previous values.
                if (distance.HasValue == false && allyDistance.HasValue == false)
                {
                    addZ = false;
                    subtractZ = false;
                }
            }
        }

        /// <summary>
        /// Runs two recovery phases. After the player dies it backs a following ally off, levels it
        /// and releases it into free flight. A free-flying ally with refreshMovements set flies
        /// back to its slot beside the player.
        /// </summary>
        public void RefreshMovements(Vector3 playerDirection, Vector3 playerPosition, Matrix playerWorld)
        {
            if (followingPlayer && refreshMovements)
            {
                // Exact comparison: only a fully upright ally gets the stronger reverse thrust of
                // -5; any tilt gives -2.
                if (Up == Vector3.Up)
                {
                    thrust = -5;
                }
                else
                {
                    thrust = -2;
                }

                if(resetFallBackTimer == 1)
                {
                    fallBackTimer = 50;
                    resetFallBackTimer = 0;
                }

                // Starting from 50 and subtracting 5 per call, the countdown ends after 10 calls.
                fallBackTimer = fallBackTimer - 5;

                if (fallBackTimer <= 0)
                {
                    if (Up != Vector3.Up)
                    {
                        // A tilted ally is pitched toward level before release. rotationAmount.Y
                        // stays 0 when it is upright, because Update cleared it earlier in the
                        // frame.
                        rotationAmount.Y = -TurnDirUp(Vector3.Forward, position, world.Forward, world.Up);
                    }

                    // Once no pitch is needed the ally switches to free flight, with fresh timers
                    // and a heading flattened onto the horizontal plane. Update normalises that
                    // heading after this returns.
                    if (rotationAmount.Y == 0)
                    {
                        speedTimer = random.Next(200, 600);
                        directionTimer = random.Next(150, 250);
                        resetDirectionTimer = false;
                        followingPlayer = false;
                        refreshMovements = false;
                        direction = playerDirection;
                        direction.Y = 0;

                        // The starting heading labels differ per pilot, which sets the turn
                        // choices UpdateMovement can make first.
                        if (pilotNumber == 1)
                        {
                            currentDirection = "forward";
                        }
                        else
                        {
                            currentDirection = "right";
                        }

                        changeDirection = 0;
                        lastDirection = null;
                        directionToChange = null;
                        resetFallBackTimer = 1;
                        Up = Vector3.Up;
                        // A fresh generator, then the cruise thrust: 0.8 or 0.9 when the matching
                        // draw hits, otherwise 0.7.
                        random = new Random();

                        if (random.Next(5) == 3)
                        {
                            thrust = 0.8f;
                        }
                        else if (random.Next(5) == 4)
                        {
                            thrust = 0.9f;
                        }
                        else
                        {
                            thrust = 0.7f;
                        }
                    }
                }
            }

            // Rejoin phase: the ally turns toward a point in the player's frame, flies there, and
            // switches back to following once it arrives.
            if (followingPlayer == false && refreshMovements)
            {
                if(pilotNumber == 1)
                {
                    // Rejoin point 10300 to the left of the player and 800 along local Z, rotated
                    // by the player's orientation and offset by the player's position.
                    Vector3 followPosition = new Vector3(-10300, 0, 800);
                    followPosition = Vector3.TransformNormal(followPosition, playerWorld);
                    followPosition = followPosition + playerPosition;

                    // This points from the rejoin point to the ally. It is negated below to fly
                    // toward the point.
                    Vector3 followDirection = position - followPosition;
                    followDirection.Normalize();

                    changingToNewCommand = true;
                    if (rotationInPlace == false)
                    {
                        // Yaw and pitch steps toward the rejoin point. When both return 0 the nose
                        // is within the dead zone, and the ally snaps onto the line.
                        rotationAmount.X = -TurnDir(followPosition, position, world.Forward);
                        rotationAmount.Y = -TurnDirUp(followPosition, position, world.Forward, world.Up);

                        if (rotationAmount.X == 0 && rotationAmount.Y == 0)
                        {
                            direction = followDirection;
                            rotationInPlace = true;
                        }
                    }
                    else
                    {
                        direction = followDirection;
                    }

                    // True once the ally is lined up, so on every such frame the heading is
                    // flipped toward the rejoin point and thrust 2 drives it in.
                    if (direction == followDirection)
                    {
                        direction = -direction;
                        thrust = 2;

                        // Arrival means the X coordinates match after rounding to whole units. Z
                        // and Y are not compared.
                        int allyX = Convert.ToInt32(position.X);
                        int fpx = Convert.ToInt32(followPosition.X);

                        if (allyX == fpx)
                        {
                            // Back to following. Starting the slot at -10300 with
                            // movingBackToFormation set makes Update step it 20 at a time to
                            // -4200, which takes 305 frames, and blocks drifts meanwhile.
                            xOffset = -10300;
                            movingBackToFormation = true;
                            refreshMovements = false;
                            direction = playerDirection;
                            Up = playerWorld.Up;
                            followingPlayer = true;
                            accelerateEscape = 0;
                            thrust = 0.7f;
                            rotationInPlace = false;
                            changingToNewCommand = false;
                        }
                    }
                }

                if (pilotNumber == 2)
                {
                    // The right-hand rejoin point, 10000 across. The handoff later sets xOffset to
                    // 10000, which takes 290 steps of 20 to return to 4200.
                    Vector3 followPosition = new Vector3(10000, 0, 800);
                    followPosition = Vector3.TransformNormal(followPosition, playerWorld);
                    followPosition = followPosition + playerPosition;

                    Vector3 followDirection = position - followPosition;
                    followDirection.Normalize();

                    changingToNewCommand = true;
                    if (rotationInPlace == false)
                    {
                        rotationAmount.X = -TurnDir(followPosition, position, world.Forward);
                        rotationAmount.Y = -TurnDirUp(followPosition, position, world.Forward, world.Up);

                        if (rotationAmount.X == 0 && rotationAmount.Y == 0)
                        {
                            direction = followDirection;
                            rotationInPlace = true;
                        }
                    }
                    else
                    {
                        direction = followDirection;
                    }

                    if (direction == followDirection)
                    {
                        direction = -direction;
                        thrust = 2;

                        int allyX = Convert.ToInt32(position.X);
                        int fpx = Convert.ToInt32(followPosition.X);

                        if (allyX == fpx)
                        {
                            xOffset = 10000;
                            movingBackToFormation = true;
                            refreshMovements = false;
                            direction = playerDirection;
                            Up = playerWorld.Up;
                            followingPlayer = true;
                            accelerateEscape = 0;
                            thrust = 0.6f;
                            rotationInPlace = false;
                            changingToNewCommand = false;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Yaw direction toward Target: 1, -1, or 0 inside a 0.01 dead zone. It takes the sign of
        /// the forward vector projected on a horizontal vector perpendicular to the target line.
        /// With the target straight ahead that projection is 0, so it returns 0.
        /// </summary>
        private int TurnDir(Vector3 Target, Vector3 Source, Vector3 CurrentForward)
        {
            Vector3 TargetVec = Vector3.Normalize(Target - Source);
            Vector3 RefUp = Vector3.UnitY;
            Vector3 CurrentRight = Vector3.Cross(TargetVec, RefUp);
            float Dot = Vector3.Dot(CurrentForward, CurrentRight);
            float DotForward = Vector3.Dot(CurrentForward, TargetVec);
            // When the target is behind, it never returns 0, so the ally keeps turning instead of
            // stopping while facing directly away.
            if (DotForward < 0f)
            {
                if (Dot < -.01f)
                    return 1;
                else
                    return -1;
            }

            if (Dot < -.01f)
            {
                return 1;
            }
            else if (Dot > .01f)
            {
                return -1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Pitch counterpart of TurnDir. The sign of how far the target lies along CurrentUp gives
        /// 1 or -1, and 0 inside the 0.01 dead zone. A target level with the ship's up plane gives
        /// 0.
        /// </summary>
        private int TurnDirUp(Vector3 Target, Vector3 Source, Vector3 CurrentForward, Vector3 CurrentUp)
        {
            Vector3 TargetVec = Vector3.Normalize(Target - Source);
            Vector3 RefUp = CurrentUp;
            Vector3 CurrentRight = Vector3.Cross(TargetVec, RefUp);
            float Dot = Vector3.Dot(CurrentUp, TargetVec);
            float DotUp = Vector3.Dot(CurrentUp, CurrentRight);
            if (DotUp < 0f)
            {
                if (Dot < -.01f)
                    return 1;
                else
                    return -1;
            }

            if (Dot < -.01f)
            {
                return 1;
            }
            else if (Dot > .01f)
            {
                return -1;
            }
            else
                return 0;
        }
    }
}
