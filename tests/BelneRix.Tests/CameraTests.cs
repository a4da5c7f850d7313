/*
 * Tests the Velbevia Camera directly and through scripted game runs. The runs cover the intro
 * fly-through, taken as a linear blend between two stored shots, and the painting camera following
 * the pointer. The direct calls cover LookAt axes and view matrix, Move along the camera's own
 * axes, the perspective projection, and storing, restoring and un-rolling the pose. Near compares
 * vectors by distance rather than exactly.
 */
using System;
using Microsoft.Xna.Framework;
using Velbevia;
using Xunit;

namespace BelneRix.Tests
{
    public class CameraTests
    {
        static void Near(Vector3 expected, Vector3 actual, float tolerance)
        {
            Assert.True((expected - actual).Length() < tolerance, "expected " + expected + " but was " + actual);
        }

        [Fact]
        public void IntroCameraFliesAlongTheFirstDefaultShot()
        {
            // INTRO starts the "default" group on its first shot; 50 frames in, it has covered a
            // tenth of a shot per second since starting at 0.01.
            using (GameRun run = new GameRun("499\n"))
            {
                Assert.Equal(Demo.GameState.INTRO, run.Game.currentState);
                // Worked value: 0.01 + 0.1 × 50 / 60 ≈ 0.0933 of the way from the first eye and
                // target to the second.
                float amount = 0.01f + 0.1f * 50 / 60f;
                Vector3 eye = Vector3.Lerp(new Vector3(-29.2226f, -1.21745f, 17.0055f), new Vector3(7.47317f, -1.43173f, 14.6409f), amount);
                Vector3 target = Vector3.Lerp(new Vector3(-26.0267f, -0.995784f, 12.5905f), new Vector3(1.70785f, -1.16604f, -5.03966f), amount);
                // The 0.3 tolerance allows a frame or two of timing slack.
                Near(eye, run.Game.camera.Position, 0.3f);
                // A dot product above 0.999 keeps the view direction within about 2.6 degrees of
                // the expected one.
                Assert.True(Vector3.Dot(Vector3.Normalize(target - eye), run.Game.camera.ViewDirection) > 0.999f);
            }
        }

        [Fact]
        public void PaintingCameraFollowsThePointer()
        {
            // 60 frames of right stick move the pointer, then 300 idle frames let the camera
            // settle on it.
            using (GameRun run = new GameRun(GameRun.ToGame + "60 RightThumbstick=1,0.5\n300\n"))
            {
                Vector3 target = run.Game.paint.CameraToPointer(-2.24f, 9.1f, -4.6f, 2f);
                Assert.True(target.X > 4, "the pointer moved right");
                // The camera sits within 0.1 of the target in X and Y, so it stays square on to
                // the pointer.
                Assert.InRange(run.Game.camera.Position.X - target.X, -0.1f, 0.1f);
                Assert.InRange(run.Game.camera.Position.Y - target.Y, -0.1f, 0.1f);
                Assert.True(Vector3.Dot(Vector3.Normalize(target - run.Game.camera.Position), run.Game.camera.ViewDirection) > 0.999f);
            }
        }

        [Fact]
        public void LookAtSetsTheAxesAndTheView()
        {
            Camera camera = new Camera();
            camera.eye = new Vector3(5, 0, 0);
            // From (5, 0, 0) looking straight down -Z, the axes stay the identity, and the target
            // lands 10 units ahead on view-space -Z.
            camera.LookAt(new Vector3(5, 0, -10));
            Near(new Vector3(1, 0, 0), camera.XAxis, 1e-5f);
            Near(new Vector3(0, 1, 0), camera.YAxis, 1e-5f);
            Near(new Vector3(0, 0, 1), camera.ZAxis, 1e-5f);
            Near(new Vector3(0, 0, -10), Vector3.Transform(new Vector3(5, 0, -10), camera.ViewMatrix), 1e-4f);

            // Looking down +X, the Z axis points back along -X, and the target is kept exactly.
            camera.LookAt(new Vector3(0, 0, 0), new Vector3(10, 0, 0), Vector3.Up);
            Near(new Vector3(1, 0, 0), camera.ViewDirection, 1e-5f);
            Near(new Vector3(-1, 0, 0), camera.ZAxis, 1e-5f);
            Assert.Equal(new Vector3(10, 0, 0), camera.target);
        }

        [Fact]
        public void MoveGoesAlongTheCameraAxes()
        {
            Camera camera = new Camera();
            camera.LookAt(new Vector3(0, 0, 0), new Vector3(10, 0, 0), Vector3.Up);
            // Looking down +X, a negative Z step goes forwards and a positive X step to the right.
            camera.Move(new Vector3(1, 0, -2), new Vector3(0.5f));
            Near(new Vector3(1, 0, 0.5f), camera.Position, 1e-5f);
            camera.Move(0, 2, 0);
            Near(new Vector3(1, 2, 0.5f), camera.eye, 1e-5f);
        }

        [Fact]
        public void PerspectiveTakesTheHorizontalFieldOfViewInDegrees()
        {
            Camera camera = new Camera();
            // A 90 degree field of view gives M11 = 1 / tan 45° = 1, and aspect 2 doubles that for
            // M22.
            camera.Perspective(90, 2, 1, 100);
            Assert.Equal(1, camera.ProjectionMatrix.M11, 4);
            Assert.Equal(2, camera.ProjectionMatrix.M22, 4);
            // A point 10 right and 10 ahead is at 45 degrees, so it projects onto the right edge,
            // x / w = 1.
            Vector4 clip = Vector4.Transform(new Vector4(10, 0, -10, 1), camera.ProjectionMatrix);
            Assert.Equal(1, clip.X / clip.W, 4);
        }

        [Fact]
        public void RestoreReturnsToTheStoredPoseAndUndoRollLevelsTheView()
        {
            Camera camera = new Camera();
            camera.LookAt(new Vector3(1, 2, 3), new Vector3(1, 2, -3), Vector3.Up);
            // Restoring before any store leaves the eye where LookAt put it.
            camera.RestorePosition();
            Assert.Equal(new Vector3(1, 2, 3), camera.eye);

            camera.StorePosition();
            camera.LookAt(new Vector3(9, 9, 9), Vector3.Zero, Vector3.Up);
            camera.RestorePosition();
            Assert.Equal(new Vector3(1, 2, 3), camera.eye);
            Near(new Vector3(0, 0, -1), camera.ViewDirection, 1e-5f);

            // A 30 degree roll tilts the X axis by sin 30° = 0.5 in Y.
            camera.Rotate(0, 0, 30);
            Assert.True(Math.Abs(camera.XAxis.Y) > 0.4f);
            camera.UndoRoll();
            Assert.Equal(0, camera.XAxis.Y, 4);
            Near(new Vector3(0, 0, -1), camera.ViewDirection, 1e-5f);
        }
    }
}
