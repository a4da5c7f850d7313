/*
 * Declares what a camera exposes: a settable quaternion orientation and position, and read-only
 * view, projection and combined matrices plus axis vectors and view direction. It also declares
 * operations to aim at a target, move, set a perspective projection, rotate by heading, pitch and
 * roll, and zoom within bounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Velbevia
{
    /// <summary>
    /// Interface for the Camera class.
    /// </summary>

    public interface ICamera
    {
        Quaternion Orientation { get; set; }
        Vector3 Position { get; set; }
        Matrix ProjectionMatrix { get; }
        Vector3 ViewDirection { get; }
        Matrix ViewMatrix { get; }
        Matrix ViewProjectionMatrix { get; }
        Vector3 XAxis { get; }
        Vector3 YAxis { get; }
        Vector3 ZAxis { get; }

        void LookAt(Vector3 target);
        void LookAt(Vector3 eye, Vector3 target, Vector3 up);
        void Move(float dx, float dy, float dz);
        void Move(Vector3 direction, Vector3 distance);
        void Perspective(float fovx, float aspect, float znear, float zfar);
        void Rotate(float headingDegrees, float pitchDegrees, float rollDegrees);
        void Zoom(float zoom, float minZoom, float maxZoom);
    }
}
