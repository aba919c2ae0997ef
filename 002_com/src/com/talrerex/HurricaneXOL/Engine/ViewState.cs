/*
 * The camera state of one frame as the shadow code reads it: eye, view direction and up vector,
 * the view matrix and its inverse, the inverse view-projection, vertical field of view, aspect and
 * the six frustum planes in the FrustumFace order.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Engine
{
    public class ViewState
    {
        public Vector3 eye;
        public Vector3 dir;
        public Vector3 up;

        public Matrix view;
        public Matrix invView;
        public Matrix invViewProj;

        public float fovy;
        public float aspect;

        public Plane[] frustum = new Plane[6];
    }
}
