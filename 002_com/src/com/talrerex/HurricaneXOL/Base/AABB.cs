/*
 * Axis-aligned box given by its minimum and maximum corners.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Base
{
    public struct AABB
    {
        public Vector3 min;
        public Vector3 max;
    }
}
