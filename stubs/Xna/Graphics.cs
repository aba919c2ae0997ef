// Stand-in for the XNA Framework 3.1 graphics types this code names (Microsoft.Xna.Framework.Graphics):
// Color, packed as 8-bit channels, and VertexElement, which the code only stores in arrays. No device draws here.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public byte R, G, B, A;

        public Color(Vector3 v) : this(v.X, v.Y, v.Z, 1f) { }
        public Color(Vector4 v) : this(v.X, v.Y, v.Z, v.W) { }

        private Color(float r, float g, float b, float a)
        {
            R = ToByte(r); G = ToByte(g); B = ToByte(b); A = ToByte(a);
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255f);
        }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }
        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }

        public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }

        public bool Equals(Color other) { return this == other; }
        public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
        public override int GetHashCode() { return R | G << 8 | B << 16 | A << 24; }
        public override string ToString() { return string.Format("{{R:{0} G:{1} B:{2} A:{3}}}", R, G, B, A); }
    }

    public struct VertexElement
    {
    }
}
