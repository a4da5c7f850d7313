using System;
using Microsoft.Xna.Framework;

namespace Velbevia
{
    /// <summary>
    /// A camera kept as an orientation and the eye position. The view, projection and axes are
    /// derived from them whenever they are read, so callers may write eye directly.
    /// </summary>
    public class Camera : ICamera
    {
        public enum Behavior
        {
            Spectator,
            Orbit
        }

        /// <summary>
        /// The eye position in world space.
        /// </summary>
        public Vector3 eye;

        /// <summary>
        /// The point last looked at.
        /// </summary>
        public Vector3 target;

        public Behavior CurrentBehavior;

        public float OrbitOffsetDistance;

        Quaternion orientation = Quaternion.Identity;
        Matrix projectionMatrix = Matrix.Identity;

        bool stored;
        Vector3 storedEye;
        Vector3 storedTarget;
        Quaternion storedOrientation;

        public Quaternion Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        public Vector3 Position
        {
            get { return eye; }
            set { eye = value; }
        }

        public Matrix ProjectionMatrix
        {
            get { return projectionMatrix; }
        }

        /// <summary>
        /// World to view: the eye moved to the origin, then the orientation applied.
        /// </summary>
        public Matrix ViewMatrix
        {
            get { return Matrix.CreateTranslation(-eye) * Matrix.CreateFromQuaternion(orientation); }
        }

        public Matrix ViewProjectionMatrix
        {
            get { return ViewMatrix * projectionMatrix; }
        }

        public Vector3 XAxis
        {
            get
            {
                Matrix view = ViewMatrix;
                return new Vector3(view.M11, view.M21, view.M31);
            }
        }

        public Vector3 YAxis
        {
            get
            {
                Matrix view = ViewMatrix;
                return new Vector3(view.M12, view.M22, view.M32);
            }
        }

        /// <summary>
        /// Points back towards the viewer, away from where the camera looks.
        /// </summary>
        public Vector3 ZAxis
        {
            get
            {
                Matrix view = ViewMatrix;
                return new Vector3(view.M13, view.M23, view.M33);
            }
        }

        public Vector3 ViewDirection
        {
            get { return -ZAxis; }
        }

        /// <summary>
        /// Aims from the current eye at target with the world up.
        /// </summary>
        public void LookAt(Vector3 target)
        {
            LookAt(eye, target, Vector3.Up);
        }

        public void LookAt(Vector3 eye, Vector3 target, Vector3 up)
        {
            this.eye = eye;
            this.target = target;
            orientation = Quaternion.CreateFromRotationMatrix(Matrix.CreateLookAt(eye, target, up));
        }

        /// <summary>
        /// Moves the eye along the camera's own axes.
        /// </summary>
        public void Move(float dx, float dy, float dz)
        {
            eye += XAxis * dx + YAxis * dy + ZAxis * dz;
        }

        /// <summary>
        /// Moves the eye by direction times distance, component by component, along XAxis, YAxis
        /// and ZAxis.
        /// </summary>
        public void Move(Vector3 direction, Vector3 distance)
        {
            Move(direction.X * distance.X, direction.Y * distance.Y, direction.Z * distance.Z);
        }

        /// <summary>
        /// fovx is the horizontal field of view in degrees.
        /// </summary>
        public void Perspective(float fovx, float aspect, float znear, float zfar)
        {
            float fovy = 2 * (float)Math.Atan(Math.Tan(MathHelper.ToRadians(fovx) / 2) / aspect);
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(fovy, aspect, znear, zfar);
        }

        /// <summary>
        /// Heading turns about the world Y axis, pitch about the camera's X axis and roll about its
        /// Z axis, all in degrees.
        /// </summary>
        public void Rotate(float headingDegrees, float pitchDegrees, float rollDegrees)
        {
            Matrix rotation = Matrix.CreateFromQuaternion(orientation);
            Matrix world = Matrix.Transpose(rotation);
            world = Matrix.CreateRotationZ(MathHelper.ToRadians(rollDegrees)) * Matrix.CreateRotationX(MathHelper.ToRadians(pitchDegrees)) * world * Matrix.CreateRotationY(MathHelper.ToRadians(headingDegrees));
            orientation = Quaternion.CreateFromRotationMatrix(Matrix.Transpose(world));
        }

        /// <summary>
        /// Sets the orbit distance, kept between minZoom and maxZoom, and places the eye that far
        /// back from the target.
        /// </summary>
        public void Zoom(float zoom, float minZoom, float maxZoom)
        {
            OrbitOffsetDistance = MathHelper.Clamp(zoom, minZoom, maxZoom);
            eye = target + ZAxis * OrbitOffsetDistance;
        }

        /// <summary>
        /// Levels the view, keeping where it looks.
        /// </summary>
        public void UndoRoll()
        {
            Vector3 target = this.target;
            LookAt(eye, eye + ViewDirection, Vector3.Up);
            this.target = target;
        }

        public void StorePosition()
        {
            stored = true;
            storedEye = eye;
            storedTarget = target;
            storedOrientation = orientation;
        }

        /// <summary>
        /// With nothing stored the camera stays where it is.
        /// </summary>
        public void RestorePosition()
        {
            if (!stored)
            {
                return;
            }
            eye = storedEye;
            target = storedTarget;
            orientation = storedOrientation;
        }
    }
}
