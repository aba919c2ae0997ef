/*
 * Classifies a sphere against a plane from the center's signed distance: wholly on the positive
 * side, wholly on the negative side, or crossing it.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Base
{
    /// <summary>
    /// Float type sphere.
    /// </summary>
    public struct Sphere
    { 
        public Vector3 center;
        public float radius;

        public static PlaneClipCode SphereClipPlane(ref Sphere sphere,ref Plane plane)
        {
            float dist = Math3D.PlaneSignedDistance(ref plane, ref sphere.center);

            // With radius 2, distance 3 gives Positive, 1 gives Intersect and -3 gives Negative;
            // touching exactly counts as Intersect.
            if (dist > 0)
            {
                if (sphere.radius < dist)
                {
                    return PlaneClipCode.Positive;
                }
                else
                {
                    return PlaneClipCode.Intersect;
                }
            }
            else
            {
                if (sphere.radius + dist < 0)
                {
                    return PlaneClipCode.Negative;
                }
                else
                {
                    return PlaneClipCode.Intersect;
                }
            }
        }
    }
}
