using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ChaseCameraSample
{
    /// <summary>
    /// A chase camera that moves along with a moving object.
    /// </summary>
    public class ChaseCamera
    {
        #region Fields

        /// <summary>
        /// A damped spring pulls the camera toward a point given in the chased object's frame. Set
        /// ChasePosition and ChaseDirection before Reset or Update. ChaseDirection must not be
        /// parallel to Up, or the Right row becomes zero.
        /// </summary>
        Vector3 chasePosition;
        Vector3 chaseDirection;
        Vector3 up = Vector3.Up;

        // desired camera position in world space
        Vector3 desiredPositionOffset = new Vector3(0.0f, 25.0f, 25.0f);
        Vector3 desiredPosition;

        // Position the camera is looking at in world space.
        Vector3 lookAtOffset = new Vector3(0.0f, 2.8f, 0.0f);
        Vector3 lookAt;

        // Spring constants.  Adjust these constants to affect the sprintiness of the camera.
        float stiffness = 4400.0f;
        /// <summary>
        /// Critical damping would be 2 * sqrt(4400 * 50), about 938. With 600 the spring is
        /// underdamped and overshoots slightly, with a natural frequency of sqrt(88), about 9.4
        /// rad/s.
        /// </summary>
        float damping = 600.0f;
        float mass = 50.0f;

        // position and camera velocity in world space.
        Vector3 position;
        /// <summary>
        /// This field is public, so velocity can be written directly as well as read through
        /// Velocity.
        /// </summary>
        public Vector3 velocity;

        // View and projection matrices.
        Matrix view;
        Matrix projection;

        // Camera parameters.
        float aspectRatio = 4.0f / 3.0f;
        float fieldOfView = MathHelper.ToRadians(45.0f);
        float nearPlaneDistance = 1.0f;
        float farPlaneDistance = 10000.0f;


        #endregion

        #region Public Properties


        /// <summary>
        /// Get and set the position the camera is chasing.
        /// </summary>
        public Vector3 ChasePosition
        {
            get { return chasePosition; }
            set { chasePosition = value; }
        }


        /// <summary>
        /// Get and set the direction the camera is chasing.
        /// </summary>
        public Vector3 ChaseDirection
        {
            get { return chaseDirection; }
            set { chaseDirection = value; }
        }


        /// <summary>
        /// Get and set the direction that is up, usually Vector3.Up
        /// </summary>
        public Vector3 Up
        {
            get { return up; }
            set { up = value; }
        }


        /// <summary>
        /// Get and set the desired camera offset from the chased object which 
        /// is expressed in the object's local coordinates.
        /// </summary>
        public Vector3 DesiredPositionOffset
        {
            get { return desiredPositionOffset; }
            set { desiredPositionOffset = value; }
        }


        /// <summary>
        /// Get the desired position in world space.
        /// </summary>
        public Vector3 DesiredPosition
        {
            // Recomputed from the current chase fields on every read.
            get
            {
                UpdateWorldPositions();

                return desiredPosition;
            }
        }


        /// <summary>
        /// Get and set the look at offset which is where the camera is looking at
        /// relative to the chased object and expressed in the object's local
        /// coordinates.
        /// </summary>
        public Vector3 LookAtOffset
        {
            get { return lookAtOffset; }
            set { lookAtOffset = value; }
        }


        /// <summary>
        /// Get the look at posisiton which is where the camera is actually
        /// looking at in world space.
        /// </summary>
        public Vector3 LookAt
        {
            get
            {
                UpdateWorldPositions();

                return lookAt;
            }
        }


        /// <summary>
        /// Get and set the spring stiffness.
        /// </summary>
        public float Stiffness
        {
            get { return stiffness; }
            set { stiffness = value; }
        }


        /// <summary>
        /// Get and set the sprint damping.
        /// </summary>
        public float Damping
        {
            get { return damping; }
            set { damping = value; }
        }


        /// <summary>
        /// Get and set the spring mass.
        /// </summary>
        public float Mass
        {
            get { return mass; }
            set { mass = value; }
        }


        /// <summary>
        /// Get the position of the camera in world space.
        /// </summary>
        public Vector3 Position
        {
            get { return position; }
        }


        /// <summary>
        /// Get the current velocity of the camera.
        /// </summary>
        public Vector3 Velocity
        {
            get { return velocity; }
        }


        /// <summary>
        /// Get and set the camera's viewing aspect ratio.
        /// </summary>
        public float AspectRatio
        {
            get { return aspectRatio; }
            set { aspectRatio = value; }
        }


        /// <summary>
        /// Get and set the camera's viewing field of view in radians.
        /// </summary>
        public float FieldOfView
        {
            get { return fieldOfView; }
            set { fieldOfView = value; }
        }


        /// <summary>
        /// Get and set the distance to the camera's near view plane.
        /// </summary>
        public float NearPlaneDistance
        {
            get { return nearPlaneDistance; }
            set { nearPlaneDistance = value; }
        }


        /// <summary>
        /// Get and set the distance to the camera's far view plane.
        /// </summary>
        public float FarPlaneDistance
        {
            get { return farPlaneDistance; }
            set { farPlaneDistance = value; }
        }


        /// <summary>
        /// Get the camera view matrix.
        /// </summary>
        public Matrix View
        {
            get { return view; }
        }


        /// <summary>
        /// Get the camera projection matrix.
        /// </summary>
        public Matrix Projection
        {
            get { return projection; }
        }


        #endregion

        #region Private Methods
        /// <summary>
        /// Recomputes the world space desired camera position and view center given
        /// the chasee's position and direction.
        /// </summary>
        void UpdateWorldPositions()
        {
            //compute rotation matrix to rotate view
            Matrix transform = Matrix.Identity;
            // Example: with ChaseDirection (0,0,-1) and Up (0,1,0), the default offset (0,25,25)
            // puts the desired point 25 above and 25 behind the target.
            transform.Forward = ChaseDirection;
            transform.Up = Up;
            transform.Right = Vector3.Cross(Up, ChaseDirection);

            // Calculate desired position and lookat in world space
            desiredPosition = ChasePosition +
                Vector3.TransformNormal(DesiredPositionOffset, transform);

            lookAt = ChasePosition +
                Vector3.TransformNormal(LookAtOffset, transform);
        }


        /// <summary>
        /// Rebuild the camera's view and projection matrice.
        /// </summary>
        void UpdateMatrices()
        {
            // Reading LookAt recomputes the world positions once more before building the view.
            view = Matrix.CreateLookAt(position, LookAt, Up);

            projection = Matrix.CreatePerspectiveFieldOfView(FieldOfView,
                AspectRatio, NearPlaneDistance, FarPlaneDistance);
        }
        #endregion

        #region Public Methods


        /// <summary>
        /// Reset the camera to be centered behind the target.
        /// </summary>
        public void Reset()
        {
            // Snaps to the desired point with zero velocity so the spring does not swing at start.
            UpdateWorldPositions();

            // Set the velocity to zero
            velocity = Vector3.Zero;

            // Set the camera position to the desired position.
            position = desiredPosition;

            UpdateMatrices();
        }

        // const position and direction for level 1
        public void SetPositionToDefault()
        {
            // Only sets fields; the matrices are not rebuilt, and the next Update overwrites
            // desiredPosition from the chase target.
            desiredPosition = new Vector3(0.0f, 350.0f, 0.0f);

            chaseDirection = Vector3.Forward;
            position = new Vector3(0.0f, 1850.0f, 4000.0f);
            
        }

        public void SetPositionLevelThree()
        {
           
            // Sets only the position; Update then springs the camera from here toward the target.
            position = new Vector3(-396767.0f, 580577.0f, -417973.0f);

        }
        
        /// <summary>
        /// Update the camera's view and projection matrix.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            UpdateWorldPositions();

            // Calculate spring force
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Spring force is -k * stretch - c * velocity. A camera at rest 10 units off gets
            // -44000, that is -880 units/s² with mass 50.
            Vector3 stretch = position - desiredPosition;
            Vector3 force = -stiffness * stretch - damping * velocity;

            // Apply acceleration
            Vector3 acceleration = force / mass;
            // Velocity is updated first and the new velocity then moves the position, both scaled
            // by frame time.
            velocity += acceleration * elapsed;

            // Each axis is clamped separately, to ±35000, ±33000 and ±55000 units/s. The clamped
            // value carries into the next frame.
            if (velocity.X > 35000.0f)
            {
                velocity.X = 35000.0f;
            }
            else if (velocity.X < -35000.0f)
            {
                velocity.X = -35000.0f;
            }

            if (velocity.Y > 33000.0f)
            {
                velocity.Y = 33000.0f;
            }
            else if (velocity.Y < -33000.0f)
            {
                velocity.Y = -33000.0f;
            }

            if (velocity.Z > 55000.0f)
            {
                velocity.Z = 55000.0f;
            }
            else if (velocity.Z < -55000.0f)
            {
                velocity.Z = -55000.0f;
            }

            // Apply velocity
            position += velocity * elapsed;

            UpdateMatrices();
        }


        #endregion

    }
}
