/*
 * Tests for the scene camera brush, which turns mouse drags, the wheel and key steps into moves of
 * a shared camera. The constructor binds the brush to a new camera and sets a target. xUnit builds
 * a fresh instance for each test, so each test starts from that placement. The tests then check
 * the camera's position, direction and field of view, and the brush's target, against values
 * traced by hand.
 */
using System;
using System.Windows.Forms;
using EditorCommon.Graphics;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// Each test starts from a camera at (1,-10,0) looking along +Y with +Z up, field of view 60
    /// degrees and aspect 16:9, targeting (1,0,0).
    /// </summary>
    public class SceneCameraBrushTests
    {
        /// <summary>
        /// Bound to the brush in the constructor; each assertion reads the result off this camera.
        /// </summary>
        private readonly Camera3D _cam = new Camera3D();
        private readonly SceneCameraBrush _brush = new SceneCameraBrush();

        public SceneCameraBrushTests()
        {
            // OnInit comes before SetTarget so that the brush has a camera to place when the
            // target is set.
            _brush.OnInit(_cam);
            // The camera stands 10 behind the target on the Y axis, so its direction is +Y.
            _brush.SetTarget(new Vector3(1, 0, 0), new Vector3(1, -10, 0), Vector3.UnitZ);
        }

        private static void Near(Vector3 expected, Vector3 actual)
        {
            // Vectors count as equal when their difference is shorter than 1e-4, which absorbs
            // float rounding in the trigonometry.
            Assert.True((expected - actual).Length() < 1e-4f, string.Format("expected {0}, got {1}", expected, actual));
        }

        [Fact]
        public void G3_SceneCameraBrush_ResetAndSetTargetPlaceTheCamera()
        {
            // Reset ignores the earlier SetTarget: it puts the camera at (0,-20,20) looking down
            // and forward along (0,1,-1).
            _brush.Reset();
            Near(new Vector3(0, -20, 20), _cam.Position);
            Near(Vector3.Normalize(new Vector3(0, 1, -1)), _cam.Direction);
            Assert.Equal(1.0471871f, _cam.FieldOfView);

            _brush.SetTarget(new Vector3(1, 0, 0), new Vector3(1, -10, 0), Vector3.UnitZ);
            Near(new Vector3(1, -10, 0), _cam.Position);
            Near(Vector3.UnitY, _cam.Direction);
            Assert.Equal(new Vector3(1, 0, 0), _brush.TargetPosition);
        }

        /// <summary>A drag of 100 pixels turns the view by 0.1 pi; right looks right, down looks down.</summary>
        [Theory]
        [InlineData(MouseButtons.Right, SceneCameraBrush.State.None, 100, 0)]
        [InlineData(MouseButtons.Right, SceneCameraBrush.State.None, 0, 100)]
        [InlineData(MouseButtons.Left, SceneCameraBrush.State.Rotate, 100, 0)]
        public void Rotate_TurnsTheViewInPlace_UntilTheButtonIsReleased(MouseButtons button, SceneCameraBrush.State state, int dx, int dy)
        {
            // The brush turns the view by 0.1π for each 100 pixels of drag.
            float angle = (float)(Math.PI * 0.1);
            _brush.SetState(state);
            _brush.OnMouseDown(button, 10, 10);
            _brush.OnMouseMove(10 + dx, 10 + dy);

            // A horizontal drag of +100 swings +Y toward +X (yaw right). A vertical drag of +100
            // tips it toward -Z (pitch down). Rotation leaves the position where it was.
            Vector3 expected = dx != 0 ? new Vector3((float)Math.Sin(angle), (float)Math.Cos(angle), 0) : new Vector3(0, (float)Math.Cos(angle), -(float)Math.Sin(angle));
            Near(expected, _cam.Direction);
            Near(new Vector3(1, -10, 0), _cam.Position);

            _brush.OnMouseUp(button);
            // After release, a large move must leave the direction unchanged, which shows the drag
            // ended with OnMouseUp.
            _brush.OnMouseMove(300, 300);
            Near(expected, _cam.Direction);
        }

        /// <summary>
        /// The middle button pans against a target 50 ahead: the view there is 57.74 high and
        /// 102.64 wide, so a drag of a tenth of 1280x720 moves the camera 10.26 left and 5.77 up.
        /// </summary>
        [Fact]
        public void Pan_MovesCameraAndTargetAcrossTheView()
        {
            _brush.OnMouseDown(MouseButtons.Middle, 0, 0);
            _brush.OnMouseMove(128, 72);

            float height = 50 * 2 * (float)Math.Tan(1.0471871f / 2);
            // The X offset is negative and the Z offset is positive, so a drag toward the lower
            // right moves the camera left and up.
            Vector3 trans = new Vector3(-height * 16 / 9 / 10, 0, height / 10);
            Near(new Vector3(1, -10, 0) + trans, _cam.Position);
            // The target sits 50 ahead at (1,40,0), not at the (1,0,0) given to SetTarget, and
            // moves by the same offset. The direction therefore stays +Y.
            Near(new Vector3(1, 40, 0) + trans, _brush.TargetPosition);
            Near(Vector3.UnitY, _cam.Direction);
        }

        [Fact]
        public void Wheel_MovesAlongTheView_KeepingTheTargetAhead_ButNotDuringADrag()
        {
            _brush.OnMouseWheel(100);
            _brush.OnMouseWheel(100);
            // Two notches move the camera 5.8 along the view. The target stays 10 ahead, at
            // (1,5.8,0).
            Near(new Vector3(1, -4.2f, 0), _cam.Position);
            Near(new Vector3(1, 5.8f, 0), _brush.TargetPosition);

            _brush.OnMouseDown(MouseButtons.Right, 0, 0);
            // While the right button is held, a wheel notch changes nothing.
            _brush.OnMouseWheel(100);
            Near(new Vector3(1, -4.2f, 0), _cam.Position);
        }

        /// <summary>W/S give forward 0.01 and A/D left 0.01, times the move speed 31.</summary>
        [Theory]
        [InlineData(0, 0.01f, 0, 0.31f)]
        [InlineData(0, -0.01f, 0, -0.31f)]
        [InlineData(0.01f, 0, -0.31f, 0)]
        [InlineData(-0.01f, 0, 0.31f, 0)]
        public void KeyMove_StepsTheCameraAndTarget(float left, float forward, float dx, float dy)
        {
            _brush.OnKeyMove(left, forward);
            _brush.OnKeyMove(left, forward);
            // Each of the two steps moves the camera 0.31, so 0.62 in all. With +Z up and the view
            // along +Y, a positive left value moves toward -X.
            Near(new Vector3(1 + 2 * dx, -10 + 2 * dy, 0), _cam.Position);
            // The target moves by the same amount as the camera, from (1,0,0).
            Near(new Vector3(1 + 2 * dx, 2 * dy, 0), _brush.TargetPosition);
        }

        [Fact]
        public void LeftDrag_ZoomsOrWidensTheView_ByState()
        {
            _brush.OnMouseDown(MouseButtons.Left, 0, 0);
            _brush.OnMouseMove(-40, 0);
            // In the starting state, a left drag does not move the camera.
            Near(new Vector3(1, -10, 0), _cam.Position);

            _brush.SetState(SceneCameraBrush.State.Zoom);
            // The earlier left drag was never released, and this press starts a new drag in Zoom
            // state.
            _brush.OnMouseDown(MouseButtons.Left, 0, 0);
            _brush.OnMouseMove(-40, 0);
            // A 40-pixel drag to the left moves the camera 1.03^10 - 1 ≈ 0.344 forward along +Y.
            Near(new Vector3(1, -10 + (float)Math.Pow(1.03, 10) - 1, 0), _cam.Position);
            _brush.OnMouseUp(MouseButtons.Left);

            _brush.SetState(SceneCameraBrush.State.Fov);
            _brush.OnMouseDown(MouseButtons.Left, 0, 0);
            _brush.OnMouseMove(100, 0);
            _brush.OnMouseMove(100, 0);
            // The two moves to x=100 widen the view by 0.3 degrees in total, compared to five
            // decimal places.
            Assert.Equal(1.0471871f + (float)(0.3 * Math.PI / 180), _cam.FieldOfView, 5);
            _brush.OnMouseMove(100000, 0);
            // A huge drag caps the field of view at 2π/3.
            Assert.Equal((float)(Math.PI * 2 / 3), _cam.FieldOfView, 5);
        }
    }
}
