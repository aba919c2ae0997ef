// Stand-in for the engine's 3D camera: position, an orthonormal direction and up, and the
// projection values, turned into right-handed view and projection matrices.
using com.talrerex.HurricaneXOL.Base;
using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    public class Camera3D
    {
        private Vector3 _position;
        private Vector3 _direction = Vector3.Forward;
        private Vector3 _up = Vector3.Up;
        private float _nearPlane = 0.1f;
        private float _farPlane = 1000.0f;
        private float _fieldOfView = MathHelper.PiOver4;
        private float _aspectRatio = 1280.0f / 720.0f;

        public Vector3 Position { get { return _position; } }
        public Vector3 Direction { get { return _direction; } }
        public Vector3 Up { get { return _up; } }
        public float NearPlane { get { return _nearPlane; } }
        public float FarPlane { get { return _farPlane; } }
        public float FieldOfView { get { return _fieldOfView; } }
        public float AspectRatio { get { return _aspectRatio; } }

        public void SetPosition(Vector3 position)
        {
            _position = position;
        }

        /// <summary>Both are normalized and up is turned to be at right angles to dir.</summary>
        public void SetDirection(Vector3 dir, Vector3 up)
        {
            _direction = Vector3.Normalize(dir);
            Vector3 right = Vector3.Cross(_direction, up);
            _up = Vector3.Normalize(Vector3.Cross(right, _direction));
        }

        public void SetProjection(float nearPlane, float farPlane, float fieldOfView, float aspectRatio)
        {
            _nearPlane = nearPlane;
            _farPlane = farPlane;
            _fieldOfView = fieldOfView;
            _aspectRatio = aspectRatio;
        }

        public Matrix GetViewMatrix()
        {
            return Math3D.MatrixFromCameraRH(_position, _direction, _up, true);
        }

        public Matrix GetProjMatrix()
        {
            return Math3D.MatrixPerspectiveFovRH(_fieldOfView, _aspectRatio, _nearPlane, _farPlane);
        }
    }
}
