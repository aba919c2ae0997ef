/*
 * Turns mouse and keyboard input into editor camera moves on a Camera3D. Update polls the XNA
 * mouse and keyboard, turns button edges, wheel changes and movement into at most one mouse event
 * per call, then always calls OnKeyMove. The mouse handlers can also be called directly. A press
 * snapshots the camera pose into the _last fields and starts a drag; each move recomputes the pose
 * from that snapshot and the total pointer offset, so steps do not accumulate. _target is a pivot
 * point that pans, zooms and key moves shift together with the camera. OnInit must run before
 * Update, because OnKeyMove reads _cam on every call.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace EditorCommon.Graphics
{
    public class SceneCameraBrush
    {
        private MouseState _lastMouseState;
        private MouseState _thisMouseState;
        private int _lastScrollValue;
        /// <summary>
        /// Pointer position at the press that started the drag. It is not updated while dragging,
        /// so move deltas are the total offset since the press.
        /// </summary>
        private int _lastX;
        private int _lastY;

        private Engine.Scene.Camera3D _cam;
        private Vector3 _target;
        /// <summary>
        /// Camera pose captured at the start of a drag or by Reset. The drag operations transform
        /// this snapshot, not the live pose.
        /// </summary>
        private Vector3 _lastPos;
        private Vector3 _lastDir;
        private Vector3 _lastUp;
        private Vector3 _lastTarget;
        private float _lastFov;

        private State _state = State.None;
        /// <summary>
        /// True between a press that starts a drag and its release. It gates OnMouseMove and blocks
        /// wheel zoom.
        /// </summary>
        private bool _operating = false;
        /// <summary>
        /// Set by right (rotate) or middle (pan) presses. These override _state until a button is
        /// released.
        /// </summary>
        private bool _forcePan = false;
        private bool _forceZoom = false;
        private bool _forceRotate = false;

        /// <summary>
        /// Multiplier for key steps: at the default, a key value of 0.01 becomes 0.31 world units
        /// per Update call.
        /// </summary>
        public float _movespeed = 31;

        public enum State
        {
            None,
            Rotate,
            Pan,
            Zoom,
            Fov
        };
        
        public SceneCameraBrush()
        {
            _thisMouseState = Mouse.GetState();
            _lastMouseState = Mouse.GetState();
            _lastScrollValue = _thisMouseState.ScrollWheelValue;
        }

        public void Update(float deltaTime)
        {
            // The previous poll becomes the baseline for edge detection, so each press or release
            // is seen on one call only.
            _lastMouseState = _thisMouseState;
            _thisMouseState = Mouse.GetState();

            // The else-if chain handles one event per call, in the order presses, releases, wheel,
            // then movement. A move in the same poll as a press is not reported, but later deltas
            // are measured from the press anyway.
            if (_lastMouseState.LeftButton != ButtonState.Pressed && _thisMouseState.LeftButton == ButtonState.Pressed)
            {
                OnMouseDown(System.Windows.Forms.MouseButtons.Left, _thisMouseState.X, _thisMouseState.Y);
            }
            else if (_lastMouseState.RightButton != ButtonState.Pressed && _thisMouseState.RightButton == ButtonState.Pressed)
            {
                OnMouseDown(System.Windows.Forms.MouseButtons.Right, _thisMouseState.X, _thisMouseState.Y);
            }
            else if (_lastMouseState.MiddleButton != ButtonState.Pressed && _thisMouseState.MiddleButton == ButtonState.Pressed)
            {
                OnMouseDown(System.Windows.Forms.MouseButtons.Middle, _thisMouseState.X, _thisMouseState.Y);
            }
            else if (_lastMouseState.LeftButton == ButtonState.Pressed && _thisMouseState.LeftButton != ButtonState.Pressed)
            {
                OnMouseUp(System.Windows.Forms.MouseButtons.Left);
            }
            else if (_lastMouseState.RightButton == ButtonState.Pressed && _thisMouseState.RightButton != ButtonState.Pressed)
            {
                OnMouseUp(System.Windows.Forms.MouseButtons.Right);
            }
            else if (_lastMouseState.MiddleButton == ButtonState.Pressed && _thisMouseState.MiddleButton != ButtonState.Pressed)
            {
                OnMouseUp(System.Windows.Forms.MouseButtons.Middle);
            }
            else if (_thisMouseState.ScrollWheelValue != _lastScrollValue)
            {
                OnMouseWheel(_thisMouseState.ScrollWheelValue - _lastScrollValue);
                _lastScrollValue = _thisMouseState.ScrollWheelValue;
            }
            else if (Math.Abs(_thisMouseState.X - _lastMouseState.X) + Math.Abs(_thisMouseState.Y - _lastMouseState.Y) > 0)
            {
                OnMouseMove(_thisMouseState.X, _thisMouseState.Y);
            }

            var key = new Vector2(0, 0);

            // Opposite keys do not cancel. S is checked after W and D after A, so holding both
            // gives the later key's value.
            if (Keyboard.GetState().IsKeyDown(Keys.W))
            {
                key.Y = (0.01f);
            }

            if (Keyboard.GetState().IsKeyDown(Keys.S))
            {
                key.Y = (-0.01f);
            }

            if (Keyboard.GetState().IsKeyDown(Keys.A))
            {
                key.X = (0.01f);
            }
            if (Keyboard.GetState().IsKeyDown(Keys.D))
            {
                key.X = (-0.01f);
            }
            OnKeyMove(key.X, key.Y);
        }

        public void Reset()
        {
            Vector3 up = new Vector3(0.0f, 0.0f, 1.0f);
            Vector3 target = new Vector3(0.0f, 0.0f, 0.0f);
            Vector3 from = new Vector3(0.0f, -20.0f, 20.0f);
            SetTarget(target, from, up);

            // Only the field of view is reset; the near plane, far plane and aspect ratio are
            // taken from the camera as they are.
            _cam.SetProjection(_cam.NearPlane, _cam.FarPlane, 1.0471871f, _cam.AspectRatio);

            _lastTarget = _target;
            _lastPos = _cam.Position;
            _lastDir = _cam.Direction;
            _lastUp = _cam.Up;
            _lastFov = _cam.FieldOfView;
        }

        /// <summary>
        /// Must be called before Update or any handler, because Reset and every operation
        /// dereference _cam.
        /// </summary>
        public void OnInit(Engine.Scene.Camera3D cam)
        {
            _cam = cam;
            Reset();
        }

        public Vector3 TargetPosition
        {
            get { return _target; }
            set { _target = value; }

        }

        public void SetTarget(Vector3 target, Vector3 from, Vector3 up)
        {
            _target = target;
            _cam.SetPosition(from);
            // target and from must differ, since the direction is their normalized difference.
            Vector3 dir = Vector3.Normalize(target - from);
            _cam.SetDirection(dir, up);
        }

        private void RotateOperation(int deltaX, int deltaY, bool readjustPosition)
        {
            // Angles come from the total drag offset. For example, 100 pixels gives 0.1π, about
            // 0.314 rad, and the sign is flipped.
            float ax = -deltaX * (float)Math.PI * 0.001f;
            float ay = -deltaY * (float)Math.PI * 0.001f;

            Vector3 dist = _lastPos - _lastTarget;
            Vector3 axisY = new Vector3(0.0f, 0.0f, 1.0f);
            // Yaw turns about world Z, the same up axis Reset uses. Pitch turns about the camera's
            // right axis at drag start.
            Vector3 axisX = Vector3.Cross(_lastDir, _lastUp); /* to Right */

            Matrix rotY = Matrix.CreateFromAxisAngle(axisY, ax);
            Matrix rotX = Matrix.CreateFromAxisAngle(axisX, ay);

            // Both callers here pass false, so the camera turns in place rather than orbiting
            // _lastTarget.
            if (readjustPosition)
            {
                Vector3 newPos = _lastTarget + Vector3.Transform(dist, rotX * rotY);
                _cam.SetPosition(newPos);
            }

            // With XNA's row-vector matrices, rotX * rotY applies the pitch first and then the
            // yaw.
            Vector3 dir = Vector3.TransformNormal(_lastDir, rotX * rotY);
            Vector3 up = Vector3.TransformNormal(_lastUp, rotX * rotY);
            _cam.SetDirection(dir, up);
        }

        private void PanOperation(int deltaX, int deltaY)
        {
            float dist = (_lastPos - _lastTarget).Length();
            // The visible height at the pivot distance is 2·d·tan(fov/2), so the pan tracks the
            // cursor at that depth. For example, d 50, fov π/3 and aspect 16/9 give a height of
            // about 57.7 and a width of about 102.6.
            float worldHeight = dist * 2.0f * (float)Math.Tan(_cam.FieldOfView * 0.5f);
            float worldWidth = worldHeight * _cam.AspectRatio;

            // Pixel offsets are scaled against a fixed 1280×720 reference. In the example above,
            // dragging 128 pixels right gives an ax of about 10.3.
            float ax = worldWidth * deltaX / 1280f;
            float ay = worldHeight * deltaY / 720f;

            Vector3 trans;
            Vector3 right = Vector3.Cross(_lastDir, _lastUp);
            // Subtracting right makes the scene follow the cursor sideways. Screen Y grows
            // downward, so dragging down moves the camera up.
            trans = _lastUp * ay - right * ax;

            _cam.SetPosition(_lastPos + trans);
            _target = _lastTarget + trans;
        }

        private void ZoomOperation(int deltaY)
        {
            Vector3 dir = _cam.Direction;
            // Math.Abs(deltaY) / 4 is integer division, so the step changes only every 4 pixels.
            // Offsets under 4 give s = 1 and no movement; an offset of 40 gives 1.03^10, about
            // 1.344.
            float s = (float)(Math.Pow(1.03, Math.Abs(deltaY) / 4));
            dir.Normalize();
            // The camera moves s - 1 along the normalized view, signed by the offset. Callers pass
            // -deltaX, so dragging 40 pixels right backs it 0.344 units from its drag-start
            // position.
            dir *= Math.Sign(deltaY) * (s - 1.0f);
            _cam.SetPosition(_lastPos + dir);
            _target = _lastTarget + dir;
        }

        private void FovOperation(int deltaY)
        {
            // Converts 0.003 degrees per pixel to radians, so a 1000-pixel drag adds 3 degrees.
            float zoom = (float)(deltaY * 0.003 * Math.PI / 180.0f);
            // The new angle is measured from the drag-start field of view and clamped between π/18
            // and 2π/3 radians.
            float newFov = Math.Min(Math.Max(_lastFov + zoom, (float)(Math.PI / 18.0f)), (float)(Math.PI * 2.0f / 3.0f));

            _cam.SetProjection(_cam.NearPlane, _cam.FarPlane, newFov, _cam.AspectRatio);
        }

        public void OnMouseMove(int x, int y)
        {
            if (!_operating)
                return;

            int deltaX = x - _lastX;
            int deltaY = y - _lastY;

            // Forced modes win over _state and are checked in the order zoom, rotate, pan.
            if (_forceZoom)
            {
                ZoomOperation(-deltaX);
                return;
            }

            if (_forceRotate)
            {
                RotateOperation(deltaX, deltaY, false);
                return;
            }

            if (_forcePan)
            {
                PanOperation(deltaX, deltaY);
                return;
            }

            switch (_state)
            {
                case State.Rotate:
                    RotateOperation(deltaX, deltaY, false);
                    break;

                case State.Pan:
                    PanOperation(deltaX, deltaY);
                    break;

                case State.Zoom:
                    ZoomOperation(-deltaX);
                    break;

                case State.Fov:
                    FovOperation(deltaX);
                    break;
            }
        }

        public void OnMouseDown(System.Windows.Forms.MouseButtons button, int x, int y)
        {
            bool forceState = false;

            if (System.Windows.Forms.MouseButtons.Right == button)
            {
                _forceRotate = true;
                forceState = true;
            }
            else if (System.Windows.Forms.MouseButtons.Middle == button)
            {
                _forcePan = true;
                forceState = true;
            }

            if (forceState)
            {
                _operating = true;

                _lastX = x;
                _lastY = y;

                // Forced drags pivot about a point 50 direction-lengths ahead of the camera and
                // ignore _target.
                _lastTarget = _cam.Position + _cam.Direction * 50.0f;
                _lastPos = _cam.Position;
                _lastDir = _cam.Direction;
                _lastUp = _cam.Up;
                _lastFov = _cam.FieldOfView;
                return;
            }

            // A left press during a forced drag is ignored, so it cannot replace the snapshot.
            if (_forcePan || _forceZoom || _forceRotate)
                return;

            switch (_state)
            {
                case State.Rotate:
                case State.Pan:
                case State.Zoom:
                case State.Fov:
                    // In State.None, presses do nothing. In the other states only the left button
                    // starts a drag, and that drag pivots about _target.
                    if (System.Windows.Forms.MouseButtons.Left == button)
                    {
                        _operating = true;

                        _lastX = x;
                        _lastY = y;

                        _lastTarget = _target;
                        _lastPos = _cam.Position;
                        _lastDir = _cam.Direction;
                        _lastUp = _cam.Up;
                        _lastFov = _cam.FieldOfView;
                    }
                    break;
            }
        }

        public void OnMouseUp(System.Windows.Forms.MouseButtons button)
        {
            // Any button release ends a forced drag, not only the button that started it.
            if (_forceRotate || _forcePan || _forceZoom)
            {
                _forceRotate = false;
                _forceZoom = false;
                _forcePan = false;
                _operating = false;
                return;
            }

            switch (_state)
            {
                case State.Rotate:
                case State.Pan:
                case State.Zoom:
                case State.Fov:
                    if (System.Windows.Forms.MouseButtons.Left == button)
                        _operating = false;
                    break;
            }
        }

        public void OnMouseWheel(float delta)
        {
            // Wheel input is ignored during a drag, so it cannot move the camera away from the
            // snapshot the drag uses.
            if (_operating)
                return;

            Vector3 dir = _cam.Direction;
            dir.Normalize();
            // The step is 0.029 units per wheel unit, so a delta of 120 moves the camera and pivot
            // 3.48 units forward. A negative delta moves them back.
            dir *= delta * 0.029f;
            _cam.SetPosition(_cam.Position + dir);
            _target = _target + dir;
        }

        public void OnKeyMove(float left, float dir)
        {
            var d = _cam.Direction;
            // Cross(Up, Direction) points to the camera's left, so a positive left argument (key
            // A) moves left.
            var u = Vector3.Cross(_cam.Up, _cam.Direction);

            d.Normalize();
            u.Normalize();

            // Steps ignore frame time. Each call moves by the argument times _movespeed along the
            // normalized axes.
            d = d * dir * _movespeed;
            u = u * left * _movespeed;

            _cam.SetPosition(_cam.Position + d + u);
            _target = _target + d+ u;
        }

        /// <summary>
        /// Selects what a left-button drag does; forced right and middle drags ignore it.
        /// </summary>
        public void SetState(State state)
        {
            _state = state;
        }

    }
}
