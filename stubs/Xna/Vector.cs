// Stand-in for the XNA Framework 3.1 vector types (Microsoft.Xna.Framework.Vector2/3/4), which no
// registry serves: only the members this code calls, with real math on row vectors.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
        public void Normalize() { this = this / Length(); }

        public static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }

        public static Vector2 TransformNormal(Vector2 v, Matrix m)
        {
            return new Vector2(v.X * m.M11 + v.Y * m.M21, v.X * m.M12 + v.Y * m.M22);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public bool Equals(Vector2 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() * 397; }
        public override string ToString() { return string.Format("{{X:{0} Y:{1}}}", X, Y); }
    }

    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(Vector2 v, float z) { X = v.X; Y = v.Y; Z = z; }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 UnitX { get { return new Vector3(1, 0, 0); } }
        public static Vector3 UnitY { get { return new Vector3(0, 1, 0); } }
        public static Vector3 UnitZ { get { return new Vector3(0, 0, 1); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 Forward { get { return new Vector3(0, 0, -1); } }

        public float Length() { return (float)Math.Sqrt(LengthSquared()); }
        public float LengthSquared() { return X * X + Y * Y + Z * Z; }
        public void Normalize() { this = Normalize(this); }

        public static Vector3 Normalize(Vector3 v) { return v / v.Length(); }
        public static void Normalize(ref Vector3 v, out Vector3 result) { result = Normalize(v); }
        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        public static void Dot(ref Vector3 a, ref Vector3 b, out float result) { result = Dot(a, b); }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static void Cross(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = Cross(a, b); }

        /// <summary>Row vector times matrix, translation included (w = 1, no divide).</summary>
        public static Vector3 Transform(Vector3 v, Matrix m)
        {
            return new Vector3(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41,
                               v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42,
                               v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43);
        }

        public static Vector3 TransformNormal(Vector3 v, Matrix m)
        {
            return new Vector3(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31,
                               v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32,
                               v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
        public static Vector3 operator *(Vector3 a, Vector3 b) { return new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
        public static Vector3 operator /(Vector3 a, float s) { return new Vector3(a.X / s, a.Y / s, a.Z / s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public bool Equals(Vector3 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() * 397 ^ Z.GetHashCode() * 7919; }
        public override string ToString() { return string.Format("{{X:{0} Y:{1} Z:{2}}}", X, Y, Z); }
    }

    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Vector4(Vector3 v, float w) { X = v.X; Y = v.Y; Z = v.Z; W = w; }

        public static Vector4 Zero { get { return new Vector4(); } }

        public static Vector4 Transform(Vector4 v, Matrix m)
        {
            return new Vector4(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + v.W * m.M41,
                               v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + v.W * m.M42,
                               v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + v.W * m.M43,
                               v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + v.W * m.M44);
        }

        public static void Transform(ref Vector3 v, ref Matrix m, out Vector4 result) { result = Transform(new Vector4(v, 1f), m); }

        public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
        public static Vector4 operator *(Vector4 a, float s) { return new Vector4(a.X * s, a.Y * s, a.Z * s, a.W * s); }
        public static bool operator ==(Vector4 a, Vector4 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

        public bool Equals(Vector4 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector4 && this == (Vector4)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() * 397 ^ Z.GetHashCode() * 7919 ^ W.GetHashCode() * 31; }
        public override string ToString() { return string.Format("{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W); }
    }
}
