/*
 * A 2D line stored as a unit normal N and an offset C, so that N·p + C is the signed distance of
 * point p from the line.
 */
using System;
using Microsoft.Xna.Framework;
namespace com.talrerex.HurricaneXOL.Protocols
{
    public struct Plane2D
    {
        public Vector2 N;
        public Single C;
        public Vector2 Reflect(Vector2 v)
        {
            Vector2 result = v - N * (Vector2.Dot(N, v) * 2.0f);
            return result ;
        }

        public Single SignedDistance(Vector2 point)
        {
            return SignedDistance(point.X, point.Y);
        }

        public Single SignedDistance(Single x, Single y)
        {
            return N.X * x + N.Y * y + C;
        }

        public static Plane2D BuildFrom(Vector2 p0, Vector2 p1)
        {
            Plane2D output = new Plane2D();
            Vector2 diff = p1 - p0;
            output.N = new Vector2(diff.X, diff.Y);
            output.N.Normalize();

            // Turns the normalized direction a quarter turn, so a line from p0 toward +X gets N of
            // about (0, 1). C then places p0 on the line.
            output.N = Vector2.TransformNormal(output.N, Matrix.CreateRotationZ(MathHelper.PiOver2)); 

            output.C = -Vector2.Dot(p0, output.N);
            return output;
        }

    }

}
