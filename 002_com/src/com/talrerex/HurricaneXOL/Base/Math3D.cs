/*
 * Provides static 3D math helpers built on the XNA Matrix, Vector3, Vector4, Plane and Quaternion
 * types, together with the engine's AABB and Sphere structs. All matrices use the XNA row-vector
 * layout, with translation in M41–M43, and the camera builders are right-handed with clip depth
 * running from 0 to 1. Vector3TransformCoord applies a matrix followed by a divide by W, and it is
 * the common step that the frustum-corner and AABB builders share. PlaneNormalize and
 * PlaneSignedDistance support the plane, frustum and box code, where a point counts as inside when
 * its signed distance is non-negative. The only state shared between calls is the set of constant
 * fields and one Random used by BiRandom and SphereRandom.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace com.talrerex.HurricaneXOL.Base {
    /// <summary>
    /// Stateless apart from its static fields, so every method can be called in any order and the
    /// methods never depend on each other's earlier calls.
    /// </summary>
    public class Math3D {
        /// <summary>
        /// Maps clip-space x and y from [-1, 1] into [0, 1] texture space and flips y. For example,
        /// x = -1 with w = 1 gives 0.5·-1 + 0.5 = 0, and y = 1 gives -0.5 + 0.5 = 0, so the top
        /// edge lands on v = 0.
        /// </summary>
        public static readonly Matrix ShadowProjectionBiasMatrix = new Matrix( 0.5f, 0.0f, 0.0f, 0.0f,
                                                            0.0f, -0.5f, 0.0f, 0.0f,
                                                            0.0f, 0.0f, 1.0f, 0.0f,
                                                            0.5f, 0.5f, 0.0f, 1.0f );
        /// <summary>
        /// Works like the shadow bias but also negates x, so x = 1 maps to -0.5 + 0.5 = 0 and x =
        /// -1 maps to 1, mirroring the result horizontally.
        /// </summary>
        public static readonly Matrix ProjectionBiasMatrix = new Matrix( -0.5f, 0.0f, 0.0f, 0.0f,
                                                            0.0f, -0.5f, 0.0f, 0.0f,
                                                            0.0f, 0.0f, 1.0f, 0.0f,
                                                            0.5f, 0.5f, 0.0f, 1.0f );
        /// <summary>
        /// Corners of the clip-space cube: the four with z = 0 lie on the near plane and the next
        /// four, with z = 1, on the far plane, each quartet in the same corner order.
        /// FrustumPointsFromMatrix and AABBFromFrustumMatrix rely on this ordering and on the count
        /// of eight.
        /// </summary>
        public static readonly Vector3[] FrustumPoints = new Vector3[]{                                                                                        
                                                                new Vector3(1, 1, 0),
                                                                new Vector3(-1, 1, 0),
                                                                new Vector3(-1, -1, 0),
                                                                new Vector3(1, -1, 0),
                                                                new Vector3(1, 1, 1),
                                                                new Vector3(-1, 1, 1),
                                                                new Vector3(-1, -1, 1),
                                                                new Vector3(1, -1, 1)
                                                            };
        /// <summary>
        /// A plane with a zero normal and D of 0, so PlaneSignedDistance returns 0 for every point
        /// against it.
        /// </summary>
        public static readonly Plane ZeroPlane = new Plane(Vector3.Zero, 0f);
        /// <summary>
        /// Unlike the fields around them, these two are not readonly, and because Quaternion and
        /// Matrix are structs, reading them yields copies of the identity values.
        /// </summary>
        public static Quaternion IdentityQuaternion = Quaternion.Identity;
        public static Matrix IdentityMatrix = Matrix.Identity;
        public static readonly Matrix ZeroMatrix = new Matrix( 0.0f, 0.0f, 0.0f, 0.0f,
                                                            0.0f, 0.0f, 0.0f, 0.0f,
                                                            0.0f, 0.0f, 0.0f, 0.0f,
                                                            0.0f, 0.0f, 0.0f, 0.0f );
        /// <summary>
        /// One generator shared by BiRandom and, through it, SphereRandom.
        /// </summary>
        private static Random rand = new Random();

        /// <summary>
        /// Wraps an angle into [0, 2π) by adding or removing whole turns. For 7, (int)(7 / 6.283) =
        /// 1 and the result is 0.717. For -1, (int)(1 / 6.283) + 1 = 1 turn is added, giving 5.283.
        /// </summary>
        public static float NormalizeAngle(float angle) {
            if (angle >= MathHelper.TwoPi)
                return angle - (int)((angle / MathHelper.TwoPi)) * MathHelper.TwoPi;
            else if (angle < 0f)
                return angle + ((int)(-angle / MathHelper.TwoPi) + 1) * MathHelper.TwoPi;
            else
                return angle;
        }

        /// <summary>
        /// Returns the rotation axis in XYZ and the angle in radians in W, assuming q is a unit
        /// quaternion. For q = (0, 0, 0.7071, 0.7071), the half angle is π/4, the angle is π/2,
        /// 1/sin(π/4) = 1.414, and the axis comes out as (0, 0, 1).
        /// </summary>
        public static Vector4 AxisAngleFromQuaternion(Quaternion q) {
            Vector4 result;
            // Near W = 1 the rotation is almost none and sin of the half angle is close to 0, so a
            // fixed Z axis with angle 0 is returned instead of dividing by it.
            if (q.W > 0.9999f) {
                result.X = 0f;
                result.Y = 0f;
                result.Z = 1f;
                result.W = 0f;
                return result;
            }
            float halfAngle = (float)Math.Acos(q.W);
            result.W = halfAngle + halfAngle;
            float sinInv = 1f / (float)Math.Sin(halfAngle);
            result.X = q.X * sinInv;
            result.Y = q.Y * sinInv;
            result.Z = q.Z * sinInv;
            return result;
        }

        /// <summary>
        /// Compares the squared distance, so epsilon is in squared units: an epsilon of 0.01
        /// accepts points up to 0.1 apart.
        /// </summary>
        public static bool Vector3Alike(ref Vector3 p0, ref Vector3 p1, float epsilon) {
            Vector3 deltaPos = p0 - p1;
            return Vector3.Dot(deltaPos, deltaPos) <= epsilon;
        }

        /// <summary>
        /// The sphere encloses the box: its center is the box midpoint and its radius is half the
        /// diagonal. For min (0,0,0) and max (2,2,2), the center is (1,1,1) and the radius is √12 /
        /// 2 ≈ 1.732.
        /// </summary>
        public static void SphereFromAABB(out Sphere sphere, ref Vector3 vMax, ref Vector3 vMin) {
            sphere.center = (vMax + vMin) * 0.5f;
            Vector3 delta = vMax - vMin;
            sphere.radius = delta.Length() * 0.5f;
        }

        /// <summary>
        /// The loop runs over results.Length, so colors must be at least that long. Each Color
        /// becomes a Vector4 with channels in [0, 1].
        /// </summary>
        public static void ConvertAmbientCube(Vector4[] results, Color[] colors) {
            for (int i = 0; i < results.Length; ++i) {
                results[i] = colors[i].ToVector4();
            }
        }

        #region Vector3
        /// <summary>
        /// Treats v as a point with W = 1, transforms it, then divides by the resulting W. This is
        /// the perspective divide needed after a projection or inverse projection matrix. A
        /// resulting W of 0 yields infinite or NaN components.
        /// </summary>
        public static Vector3 Vector3TransformCoord(Vector3 v, Matrix mat) {
            Vector4 vt;
            Vector4.Transform(ref v, ref mat, out vt);
            return new Vector3(vt.X / vt.W, vt.Y / vt.W, vt.Z / vt.W);
        }

        /// <summary>
        /// Same computation as the overload above, taking its inputs by reference and writing into
        /// result.
        /// </summary>
        public static void Vector3TransformCoord(ref Vector3 v, ref Matrix mat, out Vector3 result) {
            Vector4 vt;
            Vector4.Transform(ref v, ref mat, out vt);
            result = new Vector3(vt.X / vt.W, vt.Y / vt.W, vt.Z / vt.W);
        }
        #endregion

        #region  matrix

        /// <summary>
        /// Recovers the near and far distances from a matrix built like MatrixPerspectiveFovRH. M43
        /// / M33 equals zn, and since M33 + 1 = zn / (zn − zf), M43 / (M33 + 1) equals zf. With zn
        /// = 1 and zf = 100, both M33 and M43 are −1.0101, so X = 1 and Y = −1.0101 / −0.0101 =
        /// 100.
        /// </summary>
        public static void GetClipRangeFromPerspectiveMatrix(out Vector2 clipRange, ref Matrix perspective) {
            clipRange = new Vector2(perspective.M43 / perspective.M33, perspective.M43 / (perspective.M33 + 1));
        }

        /// <summary>
        /// Extracts the six clip planes by adding or subtracting the matrix columns, in the order 0
        /// far, 1 near, 2 left, 3 right, 4 top, 5 bottom. Each normal points inward, so a point
        /// inside the frustum has a non-negative PlaneSignedDistance against all six. The array
        /// must hold at least six planes.
        /// </summary>
        public static void FrustumFromViewProjMatrix(Plane[] frustum, Matrix viewProj) {
            // Left clipping plane
            frustum[2].Normal.X = viewProj.M11 + viewProj.M14;
            frustum[2].Normal.Y = viewProj.M21 + viewProj.M24;
            frustum[2].Normal.Z = viewProj.M31 + viewProj.M34;
            frustum[2].D = viewProj.M41 + viewProj.M44;
            // Right clipping plane
            frustum[3].Normal.X = -viewProj.M11 + viewProj.M14;
            frustum[3].Normal.Y = -viewProj.M21 + viewProj.M24;
            frustum[3].Normal.Z = -viewProj.M31 + viewProj.M34;
            frustum[3].D = -viewProj.M41 + viewProj.M44;
            // Top clipping plane
            frustum[4].Normal.X = -viewProj.M12 + viewProj.M14;
            frustum[4].Normal.Y = -viewProj.M22 + viewProj.M24;
            frustum[4].Normal.Z = -viewProj.M32 + viewProj.M34;
            frustum[4].D = -viewProj.M42 + viewProj.M44;
            // Bottom clipping plane
            frustum[5].Normal.X = viewProj.M12 + viewProj.M14;
            frustum[5].Normal.Y = viewProj.M22 + viewProj.M24;
            frustum[5].Normal.Z = viewProj.M32 + viewProj.M34;
            frustum[5].D = viewProj.M42 + viewProj.M44;

            // Near clipping plane
            frustum[1].Normal.X = viewProj.M13;
            frustum[1].Normal.Y = viewProj.M23;
            frustum[1].Normal.Z = viewProj.M33;
            frustum[1].D = viewProj.M43;

            // Far plane, from w − z ≥ 0.
            frustum[0].Normal.X = -viewProj.M13 + viewProj.M14;
            frustum[0].Normal.Y = -viewProj.M23 + viewProj.M24;
            frustum[0].Normal.Z = -viewProj.M33 + viewProj.M34;
            frustum[0].D = -viewProj.M43 + viewProj.M44;

            // Normalize the plane equations
            for (int i = 0; i < 6; ++i) {
                // Dividing by the normal length turns the plane values into true distances. A
                // normal of zero length here would give infinities or NaN.
                frustum[i] = PlaneNormalize(frustum[i]);
            }
        }

        /// <summary>
        /// Un-projects the clip-space cube through the inverse world-to-projection matrix. The
        /// points array receives the eight world-space frustum corners in FrustumPoints order and
        /// must hold at least eight.
        /// </summary>
        public static void FrustumPointsFromMatrix(Vector3[] points, ref Matrix invWorldToProj) {
            for (int i = 0; i < 8; ++i) {
                Vector3TransformCoord(ref FrustumPoints[i], ref invWorldToProj, out points[i]);
            }
        }
        #endregion
        #region Plane
        /// <summary>
        /// Intersects the segment from start to end with the plane. result is written only when
        /// true is returned. An endpoint lying exactly on the plane is returned as is, and
        /// endpoints strictly on the same side give false.
        /// </summary>
        public static bool Plane3DIntersectLine(ref Vector3 result, ref Plane plane, ref Vector3 start, ref Vector3 end) {
            float startSide = PlaneSignedDistance(ref plane, ref start);
            if (startSide == 0f) {
                result = start;
                return true;
            }
            float endSide = PlaneSignedDistance(ref plane, ref end);
            if (endSide == 0f) {
                result = end;
                return true;
            }
            if (startSide * endSide > 0f) {
                return false;
            }
            // The weight of start that makes the interpolated distance zero. For startSide 2 and
            // endSide −6, the weight is 6 / 8 = 0.75, so the result is 0.75·start + 0.25·end,
            // whose distance is 1.5 − 1.5 = 0.
            float sectDenom = -endSide / (startSide - endSide);
            result = start * sectDenom + end * (1f - sectDenom);
            return true;
        }

        /// <summary>
        /// The result is a true distance only when the plane normal has unit length; otherwise it
        /// is scaled by that length.
        /// </summary>
        public static float PlaneSignedDistance(ref Plane plane, ref Vector3 point) {
            Vector3.Dot(ref plane.Normal, ref point, out float dot);
            return dot + plane.D;
        }

        /// <summary>
        /// Planes transform by the inverse transpose of the matrix applied to points, so that
        /// transformed points still lie on the transformed plane. The result is not renormalized.
        /// </summary>
        public static Plane PlaneTransform(Plane plane, Matrix mat) {
            Vector4 parameters = Vector4.Transform(new Vector4(plane.Normal.X, plane.Normal.Y, plane.Normal.Z, plane.D), Matrix.Transpose(Matrix.Invert(mat)));
            return new Plane(parameters);
        }

        /// <summary>
        /// Variant that takes the inverse transpose already computed, so one inversion can serve
        /// many planes.
        /// </summary>
        public static Plane PlaneTransform2(ref Plane plane, ref Matrix matInvT) {
            Vector4 parameters = Vector4.Transform(new Vector4(plane.Normal.X, plane.Normal.Y, plane.Normal.Z, plane.D), matInvT);
            return new Plane(parameters);
        }

        /// <summary>
        /// Divides both the normal and D by the normal length, despite the variable name. For
        /// normal (0, 3, 4) and D = 10, the length is 5, giving (0, 0.6, 0.8) and D = 2. A zero
        /// normal gives infinities or NaN.
        /// </summary>
        public static Plane PlaneNormalize(Plane plane) {
            float inv = plane.Normal.Length();
            Plane result;
            result.D = plane.D / inv;
            result.Normal = plane.Normal / inv;
            return result;
        }

        /// <summary>
        /// Normalizes the normal first, and D = −n·point makes the point's signed distance zero.
        /// </summary>
        public static void Plane3DFromPointNormal(out Plane plane, Vector3 point, Vector3 normal) {
            Vector3.Normalize(ref normal, out plane.Normal);
            plane.D = -Vector3.Dot(plane.Normal, point);
        }
        #endregion

        #region aabb
        /// <summary>
        /// Inverts localToProj and takes the bounding box of the eight un-projected clip-cube
        /// corners, giving the frustum's bounds in the local space of that matrix.
        /// </summary>
        public static void AABBFromFrustumMatrix(ref AABB aabb, ref Matrix localToProj) {
            Matrix worldprojInverse;
            Matrix.Invert(ref localToProj, out worldprojInverse);
            AABBFromPointArray(ref aabb, FrustumPoints, 8, false, ref worldprojInverse);
        }

        /// <summary>
        /// Bounds points[start] through points[start + count − 1], each passed through transform
        /// with a divide by W. When keepOldData is true, the box grows from its current values and
        /// the first point is examined too. When it is false, the box is seeded from points[start]
        /// and the loop continues from the next point. The count check runs only in debug builds.
        /// </summary>
        public static void AABBFromPointArray(ref AABB aabb, Vector3[] points, int start, int count, bool keepOldData, ref Matrix transform) {
            // This is an exact comparison; only a matrix exactly equal to identity skips the
            // per-point transform.
            if (transform != Matrix.Identity) {
                if (!keepOldData) {
                    System.Diagnostics.Debug.Assert(count > 0);
                    Vector3TransformCoord(ref points[start], ref transform, out aabb.max);
                    aabb.min = aabb.max;
                }
                Vector3 tempVert;
                int i = (keepOldData ? start : start + 1);
                for (; i < start + count; ++i) {
                    Vector3TransformCoord(ref points[i], ref transform, out tempVert);
                    aabb.max.X = Math.Max(aabb.max.X, tempVert.X);
                    aabb.max.Y = Math.Max(aabb.max.Y, tempVert.Y);
                    aabb.max.Z = Math.Max(aabb.max.Z, tempVert.Z);
                    aabb.min.X = Math.Min(aabb.min.X, tempVert.X);
                    aabb.min.Y = Math.Min(aabb.min.Y, tempVert.Y);
                    aabb.min.Z = Math.Min(aabb.min.Z, tempVert.Z);
                }
            } else {
                if (!keepOldData) {
                    System.Diagnostics.Debug.Assert(count > 0);
                    aabb.max = points[start];
                    aabb.min = points[start];
                }
                for (int i = keepOldData ? start : start + 1; i < start + count; ++i) {
                    aabb.max.X = Math.Max(aabb.max.X, points[i].X);
                    aabb.max.Y = Math.Max(aabb.max.Y, points[i].Y);
                    aabb.max.Z = Math.Max(aabb.max.Z, points[i].Z);
                    aabb.min.X = Math.Min(aabb.min.X, points[i].X);
                    aabb.min.Y = Math.Min(aabb.min.Y, points[i].Y);
                    aabb.min.Z = Math.Min(aabb.min.Z, points[i].Z);
                }
            }
        }

        /// <summary>
        /// Same as the start/count overload, with start fixed at 0.
        /// </summary>
        public static void AABBFromPointArray(ref AABB aabb, Vector3[] points, int count, bool keepOldData, ref Matrix transform) {
            if (transform != Matrix.Identity) {
                if (!keepOldData) {
                    System.Diagnostics.Debug.Assert(count > 0);
                    Vector3TransformCoord(ref points[0], ref transform, out aabb.max);
                    aabb.min = aabb.max;
                }
                Vector3 tempVert;
                int i = (keepOldData ? 0 : 1);
                for (; i < count; ++i) {
                    Vector3TransformCoord(ref points[i], ref transform, out tempVert);
                    aabb.max.X = Math.Max(aabb.max.X, tempVert.X);
                    aabb.max.Y = Math.Max(aabb.max.Y, tempVert.Y);
                    aabb.max.Z = Math.Max(aabb.max.Z, tempVert.Z);
                    aabb.min.X = Math.Min(aabb.min.X, tempVert.X);
                    aabb.min.Y = Math.Min(aabb.min.Y, tempVert.Y);
                    aabb.min.Z = Math.Min(aabb.min.Z, tempVert.Z);
                }
            } else {
                if (!keepOldData) {
                    System.Diagnostics.Debug.Assert(count > 0);
                    aabb.max = points[0];
                    aabb.min = points[0];
                }
                for (int i = keepOldData ? 0 : 1; i < count; ++i) {
                    aabb.max.X = Math.Max(aabb.max.X, points[i].X);
                    aabb.max.Y = Math.Max(aabb.max.Y, points[i].Y);
                    aabb.max.Z = Math.Max(aabb.max.Z, points[i].Z);
                    aabb.min.X = Math.Min(aabb.min.X, points[i].X);
                    aabb.min.Y = Math.Min(aabb.min.Y, points[i].Y);
                    aabb.min.Z = Math.Min(aabb.min.Z, points[i].Z);
                }
            }
        }
        /// <summary>
        /// A transformed box can have its extremes at any corner, so all eight corners are
        /// transformed and bounded. They run from max, through the six mixed corners, to min. The
        /// ±100000 seeds are replaced by the first corner only where its coordinates fall inside
        /// that range.
        /// </summary>
        public static void AABBFromTransformedAABB(out AABB result, AABB originalAABB, Matrix transform) {
            result.max = new Vector3(-100000, -100000, -100000);
            result.min = new Vector3(100000, 100000, 100000);
            Vector3 tempVert = Vector3TransformCoord(originalAABB.max, transform);
            result.max.X = Math.Max(result.max.X, tempVert.X);
            result.max.Y = Math.Max(result.max.Y, tempVert.Y);
            result.max.Z = Math.Max(result.max.Z, tempVert.Z);
            result.min.X = Math.Min(result.min.X, tempVert.X);
            result.min.Y = Math.Min(result.min.Y, tempVert.Y);
            result.min.Z = Math.Min(result.min.Z, tempVert.Z);
            tempVert = Vector3TransformCoord(new Vector3(originalAABB.max.X, originalAABB.max.Y, originalAABB.min.Z), transform);
            result.max.X = Math.Max(result.max.X, tempVert.X);
            result.max.Y = Math.Max(result.max.Y, tempVert.Y);
            result.max.Z = Math.Max(result.max.Z, tempVert.Z);
            result.min.X = Math.Min(result.min.X, tempVert.X);
            result.min.Y = Math.Min(result.min.Y, tempVert.Y);
            result.min.Z = Math.Min(result.min.Z, tempVert.Z);
            tempVert = Vector3TransformCoord(new Vector3(originalAABB.max.X, originalAABB.min.Y, originalAABB.max.Z), transform);
            result.max.X = Math.Max(result.max.X, tempVert.X);
            result.max.Y = Math.Max(result.max.Y, tempVert.Y);
            result.max.Z = Math.Max(result.max.Z, tempVert.Z);
            result.min.X = Math.Min(result.min.X, tempVert.X);
            result.min.Y = Math.Min(result.min.Y, tempVert.Y);
            result.min.Z = Math.Min(result.min.Z, tempVert.Z);
            tempVert = Vector3TransformCoord(new Vector3(originalAABB.max.X, originalAABB.min.Y, originalAABB.min.Z), transform);
            result.max.X = Math.Max(result.max.X, tempVert.X);
            result.max.Y = Math.Max(result.max.Y, tempVert.Y);
            result.max.Z = Math.Max(result.max.Z, tempVert.Z);
            result.min.X = Math.Min(result.min.X, tempVert.X);
            result.min.Y = Math.Min(result.min.Y, tempVert.Y);
            result.min.Z = Math.Min(result.min.Z, tempVert.Z);
            tempVert = Vector3TransformCoord(new Vector3(originalAABB.min.X, originalAABB.max.Y, originalAABB.max.Z), transform);
            result.max.X = Math.Max(result.max.X, tempVert.X);
            result.max.Y = Math.Max(result.max.Y, tempVert.Y);
            result.max.Z = Math.Max(result.max.Z, tempVert.Z);
            result.min.X = Math.Min(result.min.X, tempVert.X);
            result.min.Y = Math.Min(result.min.Y, tempVert.Y);
            result.min.Z = Math.Min(result.min.Z, tempVert.Z);
            tempVert = Vector3TransformCoord(new Vector3(originalAABB.min.X, originalAABB.max.Y, originalAABB.min.Z), transform);
            result.max.X = Math.Max(result.max.X, tempVert.X);
            result.max.Y = Math.Max(result.max.Y, tempVert.Y);
            result.max.Z = Math.Max(result.max.Z, tempVert.Z);
            result.min.X = Math.Min(result.min.X, tempVert.X);
            result.min.Y = Math.Min(result.min.Y, tempVert.Y);
            result.min.Z = Math.Min(result.min.Z, tempVert.Z);
            tempVert = Vector3TransformCoord(new Vector3(originalAABB.min.X, originalAABB.min.Y, originalAABB.max.Z), transform);
            result.max.X = Math.Max(result.max.X, tempVert.X);
            result.max.Y = Math.Max(result.max.Y, tempVert.Y);
            result.max.Z = Math.Max(result.max.Z, tempVert.Z);
            result.min.X = Math.Min(result.min.X, tempVert.X);
            result.min.Y = Math.Min(result.min.Y, tempVert.Y);
            result.min.Z = Math.Min(result.min.Z, tempVert.Z);
            tempVert = Vector3TransformCoord(originalAABB.min, transform);
            result.max.X = Math.Max(result.max.X, tempVert.X);
            result.max.Y = Math.Max(result.max.Y, tempVert.Y);
            result.max.Z = Math.Max(result.max.Z, tempVert.Z);
            result.min.X = Math.Min(result.min.X, tempVert.X);
            result.min.Y = Math.Min(result.min.Y, tempVert.Y);
            result.min.Z = Math.Min(result.min.Z, tempVert.Z);
        }

        /// <summary>
        /// Grows currentAABB in place to enclose aabb, one axis bound at a time; aabb is only read.
        /// </summary>
        public static void AABBMerge(ref AABB currentAABB, ref AABB aabb) {
            if (currentAABB.max.X < aabb.max.X) currentAABB.max.X = aabb.max.X;
            if (currentAABB.max.Y < aabb.max.Y) currentAABB.max.Y = aabb.max.Y;
            if (currentAABB.max.Z < aabb.max.Z) currentAABB.max.Z = aabb.max.Z;
            if (currentAABB.min.X > aabb.min.X) currentAABB.min.X = aabb.min.X;
            if (currentAABB.min.Y > aabb.min.Y) currentAABB.min.Y = aabb.min.Y;
            if (currentAABB.min.Z > aabb.min.Z) currentAABB.min.Z = aabb.min.Z;
        }

        /// <summary>
        /// Normals at max point toward −axis and normals at min toward +axis, so all six face into
        /// the box and an inside point has non-negative distance on each, the same convention
        /// FrustumFromViewProjMatrix uses. The array needs at least six entries.
        /// </summary>
        public static void BuildPlanesFromAABB(Plane[] planes, ref AABB aabb) {
            Plane3DFromPointNormal(out planes[0], aabb.max, -Vector3.UnitX); //right
            Plane3DFromPointNormal(out planes[1], aabb.max, -Vector3.UnitY); //top
            Plane3DFromPointNormal(out planes[2], aabb.max, -Vector3.UnitZ); //front
            Plane3DFromPointNormal(out planes[3], aabb.min, Vector3.UnitX); //left
            Plane3DFromPointNormal(out planes[4], aabb.min, Vector3.UnitY); //bottom
            Plane3DFromPointNormal(out planes[5], aabb.min, Vector3.UnitZ); //back
        }

        /// <summary>
        /// One clipping step for one slab side of a ray. p is the signed rate toward the outside
        /// and q the room left. When p &lt; 0 the ray is entering, and r = q/p raises the entry t
        /// (u1). When p &gt; 0 it is leaving, and r lowers the exit t (u2). Returns false once
        /// entry would pass exit. When p is 0 the ray is parallel, and it can hit only if the start
        /// is already within that side (q ≥ 0).
        /// </summary>
        private static bool _clipTest(float p, float q, ref float u1, ref float u2) {
            if (p < 0f) {
                float r = q / p;
                if (r > u2) return false;
                if (r > u1) u1 = r;
                return true;
            } else if (p > 0f) {
                float r = q / p;
                if (r < u1) return false;
                if (r < u2) u2 = r;
                return true;
            } else
                return q >= 0f;
        }

        /// <summary>
        /// The ray's t runs from 0 to 100000 in units of normalizedDir. The six clips run in order
        /// and the &amp;&amp; stops at the first failing side. On success the entry point is
        /// returned when the start lies outside the box, and the exit point when it lies inside.
        /// </summary>
        public static bool AABBIntersectRay(ref Vector3 result, ref AABB aabb, ref Vector3 start, ref Vector3 normalizedDir) {
            Vector3 p1 = start;
            Vector3 d = normalizedDir;
            Vector3 a = aabb.min;
            Vector3 b = aabb.max;
            float mint = 0.0f;
            float maxt = 100000f;
            bool hit =
                _clipTest(-d.Z, p1.Z - a.Z, ref mint, ref maxt) &&
                _clipTest(d.Z, b.Z - p1.Z, ref mint, ref maxt) &&
                _clipTest(-d.Y, p1.Y - a.Y, ref mint, ref maxt) &&
                _clipTest(d.Y, b.Y - p1.Y, ref mint, ref maxt) &&
                _clipTest(-d.X, p1.X - a.X, ref mint, ref maxt) &&
                _clipTest(d.X, b.X - p1.X, ref mint, ref maxt);
            // Example: box (0,0,0)–(1,1,1), start (−2, 0.5, 0.5), dir (1, 0, 0). Z and Y are
            // parallel and inside, the X min side gives mint = 2, and the X max side gives maxt =
            // 3, so the result is (0, 0.5, 0.5).
            if (!hit)
                return false;
            hit = false;
            if (0f < mint) {
                result = p1 + d * mint;
                hit = true;
            } else if (0f <= maxt) {
                result = p1 + d * maxt;
                hit = true;
            }
            return hit;
        }

        /// <summary>
        /// The boxes are disjoint only if they are separated on some axis. Comparisons are strict,
        /// so boxes that share a face count as intersecting.
        /// </summary>
        public static bool AABBIntersectTest(AABB aabb0, AABB aabb1) {
            if (aabb0.max.X < aabb1.min.X || aabb1.max.X < aabb0.min.X)
                return false;
            if (aabb0.max.Y < aabb1.min.Y || aabb1.max.Y < aabb0.min.Y)
                return false;
            if (aabb0.max.Z < aabb1.min.Z || aabb1.max.Z < aabb0.min.Z)
                return false;
            return true;
        }
        #endregion

        /// <summary>
        /// Builds the reflection across the plane, normalizing it first: I − 2nnᵀ in the upper 3×3
        /// block and −2·D·n as the translation. For the plane y = 2, with normal (0, 1, 0) and D =
        /// −2, M42 = 4, so a point at y = 0 maps to y = 4.
        /// </summary>
        public static Matrix MatrixRelect(Plane plane) {
            Matrix result;
            Plane reflectPlane = PlaneNormalize(plane);
            result.M11 = -2f * reflectPlane.Normal.X * reflectPlane.Normal.X + 1f;
            result.M12 = -2f * reflectPlane.Normal.Y * reflectPlane.Normal.X;
            result.M13 = -2f * reflectPlane.Normal.Z * reflectPlane.Normal.X;
            result.M14 = 0f;
            result.M21 = -2f * reflectPlane.Normal.X * reflectPlane.Normal.Y;
            result.M22 = -2f * reflectPlane.Normal.Y * reflectPlane.Normal.Y + 1f;
            result.M23 = -2f * reflectPlane.Normal.Z * reflectPlane.Normal.Y;
            result.M24 = 0f;
            result.M31 = -2f * reflectPlane.Normal.X * reflectPlane.Normal.Z;
            result.M32 = -2f * reflectPlane.Normal.Y * reflectPlane.Normal.Z;
            result.M33 = -2f * reflectPlane.Normal.Z * reflectPlane.Normal.Z + 1f;
            result.M34 = 0f;
            result.M41 = -2f * reflectPlane.Normal.X * reflectPlane.D;
            result.M42 = -2f * reflectPlane.Normal.Y * reflectPlane.D;
            result.M43 = -2f * reflectPlane.Normal.Z * reflectPlane.D;
            result.M44 = 1f;
            return result;
        }

        /// <summary>
        /// For billboards facing the camera, with Z as the world up axis. When camDir is nearly ±Z
        /// (thresholds assume a unit camDir), fixed X and Y vectors are returned, because the
        /// horizontal perpendicular would vanish. billboardLeftZ and billboardLeft always come out
        /// equal.
        /// </summary>
        public static void BilloardVectorsFromCamera(ref Vector3 billboardLeftZ, ref Vector3 billboardLeft, ref Vector3 billboardUp,
                                                Vector3 camUp, Vector3 camDir) {
            if (camDir.Z > 0.99f) {
                billboardLeftZ = Vector3.UnitX;
                billboardLeft = Vector3.UnitX;
                billboardUp = Vector3.UnitY;
                return;
            } else if (camDir.Z < -0.99f) {
                billboardLeftZ = -Vector3.UnitX;
                billboardLeft = -Vector3.UnitX;
                billboardUp = Vector3.UnitY;
                return;
            }
            // Rotates camDir's XY part by 90° to get a horizontal vector perpendicular to it. For
            // camDir (1, 0, 0), left is (0, 1, 0) and up = camDir × left = (0, 0, 1).
            billboardLeftZ.X = -camDir.Y;
            billboardLeftZ.Y = camDir.X;
            billboardLeftZ.Z = 0f;
            billboardLeftZ = Vector3.Normalize(billboardLeftZ);
            billboardLeft = billboardLeftZ;
            billboardUp = Vector3.Cross(camDir, billboardLeft);
            billboardUp = Vector3.Normalize(billboardUp);
        }

        /// <summary>
        /// In the row-vector layout, each of the first three rows is a transformed basis axis, so
        /// its length is the scale on that axis. Lengths are never negative, so a mirrored axis
        /// reports a positive scale.
        /// </summary>
        public static void MatrixDecomposeToScale(ref Matrix transform, out Vector3 scale) {
            Vector3 row0 = new Vector3(transform.M11, transform.M12, transform.M13);
            Vector3 row1 = new Vector3(transform.M21, transform.M22, transform.M23);
            Vector3 row2 = new Vector3(transform.M31, transform.M32, transform.M33);
            scale = default(Vector3);
            scale.X = row0.Length();
            scale.Y = row1.Length();
            scale.Z = row2.Length();
        }

        /// <summary>
        /// Reverses MatrixFromPRS: position comes from the translation row, scale from the row
        /// lengths, and rotation from each row divided by its own scale. rotation starts as
        /// identity so its fourth row and column stay clean. A zero scale on any axis divides by
        /// zero.
        /// </summary>
        public static void MatrixDecomposeToPRS(ref Matrix transform, out Vector3 position, out Matrix rotation, out Vector3 scale) {
            position = default(Vector3);
            scale = default(Vector3);
            position.X = transform.M41;
            position.Y = transform.M42;
            position.Z = transform.M43;
            Vector3 row0 = new Vector3(transform.M11, transform.M12, transform.M13);
            Vector3 row1 = new Vector3(transform.M21, transform.M22, transform.M23);
            Vector3 row2 = new Vector3(transform.M31, transform.M32, transform.M33);
            scale.X = row0.Length();
            scale.Y = row1.Length();
            scale.Z = row2.Length();
            rotation = Matrix.Identity;
            rotation.M11 = transform.M11 / scale.X;
            rotation.M21 = transform.M21 / scale.Y;
            rotation.M31 = transform.M31 / scale.Z;
            rotation.M12 = transform.M12 / scale.X;
            rotation.M22 = transform.M22 / scale.Y;
            rotation.M32 = transform.M32 / scale.Z;
            rotation.M13 = transform.M13 / scale.X;
            rotation.M23 = transform.M23 / scale.Y;
            rotation.M33 = transform.M33 / scale.Z;
        }

        /// <summary>
        /// In row-vector order a point is scaled, then rotated, then translated.
        /// </summary>
        public static Matrix MatrixFromPRS(Vector3 position, Quaternion rotation, Vector3 scale) {
            return Matrix.CreateScale(scale) * Matrix.CreateFromQuaternion(rotation) * Matrix.CreateTranslation(position);
        }

        /// <summary>
        /// Same product as the overload above, written to result.
        /// </summary>
        public static void MatrixFromPRS(out Matrix result, ref Vector3 position, ref Quaternion rotation, ref Vector3 scale) {
            result = Matrix.CreateScale(scale) * Matrix.CreateFromQuaternion(rotation) * Matrix.CreateTranslation(position);
        }

        /// <summary>
        /// View matrix for a camera at eye looking at at. zAxis points from the target back to the
        /// eye, so the view looks down −Z. The basis vectors go in the columns, and the last row
        /// holds −axis·eye to move the eye to the origin. An up parallel to the view direction
        /// makes the cross product zero and the normalize fails to produce a usable axis.
        /// </summary>
        public static Matrix MatrixLookAtRH(Vector3 eye, Vector3 at, Vector3 up) {
            Matrix result;
            Vector3 xAxis, yAxis;
            Vector3 zAxis = Vector3.Normalize(eye - at);
            Vector3 right = Vector3.Cross(up, zAxis);
            xAxis = Vector3.Normalize(right);
            yAxis = Vector3.Cross(zAxis, xAxis);
            result.M11 = xAxis.X;
            result.M12 = yAxis.X;
            result.M13 = zAxis.X;
            result.M14 = 0f;
            result.M21 = xAxis.Y;
            result.M22 = yAxis.Y;
            result.M23 = zAxis.Y;
            result.M24 = 0f;
            result.M31 = xAxis.Z;
            result.M32 = yAxis.Z;
            result.M33 = zAxis.Z;
            result.M34 = 0f;
            result.M41 = -Vector3.Dot(xAxis, eye);
            result.M42 = -Vector3.Dot(yAxis, eye);
            result.M43 = -Vector3.Dot(zAxis, eye);
            result.M44 = 1f;
            return result;
        }

        /// <summary>
        /// Right-handed projection mapping view depth −zn to 0 and −zf to 1 after the divide by w =
        /// −z. At z = −zn, z·M33 + M43 = 0; at z = −zf, it equals zf, which divided by w = zf gives
        /// 1. For fovy = π/2 and aspect 2, yScale = 1 and xScale = 0.5.
        /// </summary>
        public static Matrix MatrixPerspectiveFovRH(float fovy, float aspect, float zn, float zf) {
            Matrix result;
            float yScale = 1f / (float)Math.Tan(fovy * 0.5f);
            float xScale = yScale / aspect;
            result.M11 = xScale;
            result.M12 = 0f;
            result.M13 = 0f;
            result.M14 = 0f;
            result.M21 = 0f;
            result.M22 = yScale;
            result.M23 = 0f;
            result.M24 = 0f;
            result.M31 = 0f;
            result.M32 = 0f;
            result.M33 = zf / (zn - zf);
            result.M34 = -1f;
            result.M41 = 0f;
            result.M42 = 0f;
            result.M43 = zn * zf / (zn - zf);
            result.M44 = 0f;
            return result;
        }

        /// <summary>
        /// View matrix built from a direction instead of a target. With needAdjust set, the axes
        /// are renormalized and Y is recomputed as Z × X, so up only needs to be non-parallel to
        /// dir. Without it, up and −dir are used as given, and the result is orthonormal only if
        /// they are unit length and perpendicular.
        /// </summary>
        public static Matrix MatrixFromCameraRH(Vector3 eye, Vector3 dir, Vector3 up, bool needAdjust) {
            Matrix result;
            Vector3 axisX, axisY, axisZ;
            if (needAdjust) {
                axisZ = Vector3.Normalize(-dir);
                axisY = Vector3.Normalize(up);
                Vector3.Cross(ref axisY, ref axisZ, out axisX);
                axisX.Normalize();
                Vector3.Cross(ref axisZ, ref axisX, out axisY);
            } else {
                axisY = up;
                axisZ = -dir;
                Vector3.Cross(ref axisY, ref axisZ, out axisX);
            }
            result.M11 = axisX.X;
            result.M12 = axisY.X;
            result.M13 = axisZ.X;
            result.M14 = 0f;
            result.M21 = axisX.Y;
            result.M22 = axisY.Y;
            result.M23 = axisZ.Y;
            result.M24 = 0f;
            result.M31 = axisX.Z;
            result.M32 = axisY.Z;
            result.M33 = axisZ.Z;
            result.M34 = 0f;
            result.M41 = -Vector3.Dot(axisX, eye);
            result.M42 = -Vector3.Dot(axisY, eye);
            result.M43 = -Vector3.Dot(axisZ, eye);
            result.M44 = 1f;
            return result;
        }

        /// <summary>
        /// Same as the needAdjust = false path above: no normalization, so dir and up must already
        /// be unit length and perpendicular.
        /// </summary>
        public static Matrix MatrixFromCameraRH(Vector3 eye, Vector3 dir, Vector3 up) {
            Matrix result;
            Vector3 axisX;
            Vector3 axisY = up;
            Vector3 axisZ = -dir;
            axisX = Vector3.Cross(axisY, axisZ);
            result.M11 = axisX.X;
            result.M12 = axisY.X;
            result.M13 = axisZ.X;
            result.M14 = 0f;
            result.M21 = axisX.Y;
            result.M22 = axisY.Y;
            result.M23 = axisZ.Y;
            result.M24 = 0f;
            result.M31 = axisX.Z;
            result.M32 = axisY.Z;
            result.M33 = axisZ.Z;
            result.M34 = 0f;
            result.M41 = -Vector3.Dot(axisX, eye);
            result.M42 = -Vector3.Dot(axisY, eye);
            result.M43 = -Vector3.Dot(axisZ, eye);
            result.M44 = 1f;
            return result;
        }


        /// <summary>
        /// Rotation carrying v0 onto v1 in row-vector form, assuming both are unit vectors. It uses
        /// the cross product as the axis and k = 1/(1 + cos). For v0 = (1,0,0) and v1 = (0,1,0),
        /// cos = 0, axis = (0,0,1) and k = 1, so row 1 is (0, 1, 0) and v0·M = v1.
        /// </summary>
        public static Matrix SetRotationV0V1(Vector3 v0, Vector3 v1) {
            Matrix result = Matrix.Identity;
            // Nearly equal directions return identity straight away.
            if (Math.Abs(1.0f - Vector3.Dot(v0, v1)) < 0.01) {
                return result;
            }
            double cosAngle = Vector3.Dot(v0, v1);
            // For nearly opposite vectors, 1 + cos approaches 0 and k would blow up, so the block
            // is skipped and identity is returned.
            if (!(cosAngle < -0.999)) {
                Vector3 axis = Vector3.Cross(v0, v1);
                double k = 1.0 / (1.0 + cosAngle);
                result.M11 = (float)(cosAngle + k * axis.X * axis.X);
                result.M12 = (float)(k * axis.X * axis.Y + axis.Z);
                result.M13 = (float)(k * axis.X * axis.Z - axis.Y);
                result.M14 = 0.0f;
                result.M21 = (float)(k * axis.X * axis.Y - axis.Z);
                result.M22 = (float)(cosAngle + k * axis.Y * axis.Y);
                result.M23 = (float)(k * axis.Y * axis.Z + axis.X);
                result.M24 = 0.0f;
                result.M31 = (float)(k * axis.X * axis.Z + axis.Y);
                result.M32 = (float)(k * axis.Y * axis.Z - axis.X);
                result.M33 = (float)(cosAngle + k * axis.Z * axis.Z);
                result.M34 = 0.0f;
                result.M41 = 0.0f;
                result.M42 = 0.0f;
                result.M43 = 0.0f;
                result.M44 = 1.0f;
            }
            return result;
        }

        /// <summary>
        /// NextDouble is in [0, 1), so the result lies in [−fRadius, fRadius).
        /// </summary>
        public static float BiRandom(float fRadius) {
            return ((float)rand.NextDouble() * 2f - 1f) * fRadius;
        }

        /// <summary>
        /// Rejection sampling: draws points in the cube of half-size fRadius until one falls inside
        /// the ball, which gives a uniform spread in the ball. About 8 / 4.19 ≈ 1.9 draws are
        /// needed on average. A radius of 0 returns the zero vector on the first draw.
        /// </summary>
        public static Vector3 SphereRandom(float fRadius) {
            Vector3 result;
            do {
                result = new Vector3(BiRandom(fRadius), BiRandom(fRadius), BiRandom(fRadius));
            } while (result.LengthSquared() > fRadius * fRadius);
            return result;
        }

        /// <summary>
        /// Assumes p lies in the triangle's plane. After moving p to the origin, each cross product
        /// gives the orientation of one sub-triangle around p, and p is inside when all three
        /// agree. For triangle (0,0,0), (2,0,0), (0,2,0) and p = (0.5, 0.5, 0), the z values are 2,
        /// 1 and 1, all positive, so the result is true.
        /// </summary>
        public static bool PointInTriangle(Vector3 p, Vector3 p1, Vector3 p2, Vector3 p3) {//any point can be used as peak
            p1 = p1 - p;
            p2 = p2 - p;
            p3 = p3 - p;

            Vector3 v1 = Vector3.Cross(p2, p3);
            Vector3 v2 = Vector3.Cross(p3, p1);

            // Only a strictly negative dot rejects, so a zero cross product from a point on an
            // edge still passes.
            if (Vector3.Dot(v1, v2) < 0) {
                return false;
            }

            Vector3 v3 = Vector3.Cross(p1, p2);
            if (Vector3.Dot(v1, v3) < 0) {
                return false;
            }
            return true;
        }

    }
}
