/*
 * Keeps all camera state in the one Camera object. Every forwarded member reads or writes camera,
 * so changing the camera through the component or directly is the same change. Nothing is cached:
 * Camera derives the matrices and axes from eye and orientation on each read.
 */
using Microsoft.Xna.Framework;

namespace Velbevia
{
    /// <summary>
    /// Puts a Camera into the game's components. Demo steers the camera itself, so the component
    /// reads no input; every ICamera member forwards to camera.
    /// </summary>
    public class CameraComponent : GameComponent, ICamera
    {
        /// <summary>
        /// Public so callers can reach Camera members that are not forwarded here, such as
        /// StorePosition, RestorePosition, eye and target.
        /// </summary>
        public Camera camera = new Camera();

        public Vector3 Acceleration;
        public Vector3 Velocity;
        /// <summary>
        /// Zoom does not read these fields; a caller passes them in as its minZoom and maxZoom.
        /// </summary>
        public float OrbitMinZoom;
        public float OrbitMaxZoom;

        public CameraComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Setting this only stores the distance; the eye moves, and the value is clamped, only
        /// when Zoom runs.
        /// </summary>
        public float OrbitOffsetDistance
        {
            get { return camera.OrbitOffsetDistance; }
            set { camera.OrbitOffsetDistance = value; }
        }

        public Camera.Behavior CurrentBehavior
        {
            get { return camera.CurrentBehavior; }
            set { camera.CurrentBehavior = value; }
        }

        public Quaternion Orientation
        {
            get { return camera.Orientation; }
            set { camera.Orientation = value; }
        }

        public Vector3 Position
        {
            get { return camera.Position; }
            set { camera.Position = value; }
        }

        public Matrix ProjectionMatrix { get { return camera.ProjectionMatrix; } }
        public Vector3 ViewDirection { get { return camera.ViewDirection; } }
        public Matrix ViewMatrix { get { return camera.ViewMatrix; } }
        public Matrix ViewProjectionMatrix { get { return camera.ViewProjectionMatrix; } }
        public Vector3 XAxis { get { return camera.XAxis; } }
        public Vector3 YAxis { get { return camera.YAxis; } }
        public Vector3 ZAxis { get { return camera.ZAxis; } }

        public void LookAt(Vector3 target) { camera.LookAt(target); }
        public void LookAt(Vector3 eye, Vector3 target, Vector3 up) { camera.LookAt(eye, target, up); }
        public void Move(float dx, float dy, float dz) { camera.Move(dx, dy, dz); }
        public void Move(Vector3 direction, Vector3 distance) { camera.Move(direction, distance); }
        /// <summary>
        /// Example: fovx 90 with aspect 4/3 gives fovy = 2·atan(1/1.333) ≈ 73.7 degrees.
        /// </summary>
        public void Perspective(float fovx, float aspect, float znear, float zfar) { camera.Perspective(fovx, aspect, znear, zfar); }
        public void Rotate(float headingDegrees, float pitchDegrees, float rollDegrees) { camera.Rotate(headingDegrees, pitchDegrees, rollDegrees); }
        /// <summary>
        /// Example: with the target at the origin and ZAxis (0,0,1), Zoom(20, 5, 15) clamps to 15
        /// and puts the eye at (0,0,15).
        /// </summary>
        public void Zoom(float zoom, float minZoom, float maxZoom) { camera.Zoom(zoom, minZoom, maxZoom); }
        public void UndoRoll() { camera.UndoRoll(); }
    }
}
