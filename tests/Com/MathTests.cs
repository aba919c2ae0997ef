/*
 * Tests for Math3D and related helpers: camera frustum planes and corners, plane and AABB
 * operations, view and projection matrices, decomposition and rotation helpers, sphere-plane
 * clipping and Gaussian blur tables. Expected values are worked by hand from simple setups, such
 * as a camera on the Z axis, planes like y = 2 and unit boxes. This lets each assertion check a
 * sign convention or ordering, such as inward-facing planes, a right-handed view looking down -Z,
 * and depth mapped from 0 to 1.
 */
using com.talrerex.HurricaneXOL.Base;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Com
{
    public class MathTests
    {
        static void Near(Vector3 expected, Vector3 actual)
        {
            // Vectors count as equal when their difference is shorter than 1e-3. Both vectors go
            // into the failure message.
            Assert.True((expected - actual).Length() < 1e-3f, expected + " != " + actual);
        }

        [Fact]
        public void E6_Math3D_FrustumPlanesAndPointsOfACamera()
        {
            // The camera sits at z = 10 looking down -Z with near 1 and far 20. Near corners are
            // therefore at z = 10 − 1 = 9 and far corners at z = 10 − 20 = −10.
            ViewState vs = ShadowTests.Camera(new Vector3(0, 0, 10), -Vector3.UnitZ, 1, 20);
            Matrix proj = Math3D.MatrixPerspectiveFovRH(vs.fovy, vs.aspect, 1, 20);
            Vector2 clip;
            // Near and far are recovered from the projection matrix alone.
            Math3D.GetClipRangeFromPerspectiveMatrix(out clip, ref proj);
            Assert.Equal(1f, clip.X, 3);
            Assert.Equal(20f, clip.Y, 3);

            var points = new Vector3[8];
            Math3D.FrustumPointsFromMatrix(points, ref vs.invViewProj);
            Assert.Equal(9f, points[(int)FrustumPoint.FP_BackRT].Z, 3); // near corners at z = 10 - 1
            Assert.Equal(-10f, points[(int)FrustumPoint.FP_FrontRT].Z, 3);
            Assert.True(points[(int)FrustumPoint.FP_FrontRT].X > 0 && points[(int)FrustumPoint.FP_FrontLT].X < 0);

            // every plane faces inward: the point in the middle is on the positive side of all six
            Vector3 inside = new Vector3(0, 0, 0);
            foreach (Plane p in vs.frustum)
            {
                Plane plane = p;
                Assert.True(Math3D.PlaneSignedDistance(ref plane, ref inside) > 0);
                Assert.Equal(1f, plane.Normal.Length(), 3);
            }
            // frustum[0] is the far plane and frustum[1] the near plane. The origin lies 10 units
            // from the far plane at z = −10 and 9 units from the near plane at z = 9.
            Plane far = vs.frustum[0], near = vs.frustum[1];
            Assert.Equal(10f, Math3D.PlaneSignedDistance(ref far, ref inside), 3);
            Assert.Equal(9f, Math3D.PlaneSignedDistance(ref near, ref inside), 3);

            var bound = new AABB();
            // The box built from the eight corners with the identity matrix spans z from −10 to 9.
            Math3D.AABBFromPointArray(ref bound, points, 8, false, ref Math3D.IdentityMatrix);
            Assert.Equal(-10f, bound.min.Z, 3);
            Assert.Equal(9f, bound.max.Z, 3);
        }

        [Fact]
        public void PlaneAndAabbOperations()
        {
            // Plane(UnitY, −2) holds the points where y − 2 = 0. The segment from (0,0,0) to
            // (0,4,4) crosses it halfway, at (0,2,2). The segment to (0,1,0) ends below y = 2, so
            // the test is bounded by the segment's ends.
            Plane ground = new Plane(Vector3.UnitY, -2); // y = 2
            Vector3 hit = Vector3.Zero, a = new Vector3(0, 0, 0), b = new Vector3(0, 4, 4);
            Assert.True(Math3D.Plane3DIntersectLine(ref hit, ref ground, ref a, ref b));
            Near(new Vector3(0, 2, 2), hit);
            Vector3 c = new Vector3(0, 1, 0);
            Assert.False(Math3D.Plane3DIntersectLine(ref hit, ref ground, ref a, ref c));

            // Moving the plane up by 3 puts it at y = 5, so D becomes −5. Normalising a normal of
            // length 2 also halves D: 4 becomes 2.
            Plane moved = Math3D.PlaneTransform(ground, Matrix.CreateTranslation(0, 3, 0));
            Assert.Equal(-5f, moved.D, 3);
            Plane normalized = Math3D.PlaneNormalize(new Plane(new Vector3(0, 2, 0), 4));
            Assert.Equal(2f, normalized.D, 3);
            Plane reflected = new Plane(Vector3.UnitY, 0);
            // Reflecting through y = 0 flips only the y coordinate: (1, 3, 2) becomes (1, −3, 2).
            Near(new Vector3(1, -3, 2), Math3D.Vector3TransformCoord(new Vector3(1, 3, 2), Math3D.MatrixRelect(reflected)));

            var box = new AABB { min = new Vector3(-1, -1, -1), max = new Vector3(1, 1, 1) };
            var planes = new Plane[6];
            // Each of the six planes faces into the box, so the origin is +1 from every face of
            // the box that spans −1 to 1.
            Math3D.BuildPlanesFromAABB(planes, ref box);
            Vector3 origin = Vector3.Zero;
            foreach (Plane p in planes)
            {
                Plane plane = p;
                Assert.Equal(1f, Math3D.PlaneSignedDistance(ref plane, ref origin), 3);
            }

            Vector3 start = new Vector3(-5, 0, 0), dir = Vector3.UnitX;
            // From outside, the hit is where the ray enters the box. A ray pointing away from the
            // box must miss.
            Assert.True(Math3D.AABBIntersectRay(ref hit, ref box, ref start, ref dir));
            Near(new Vector3(-1, 0, 0), hit); // the near side, where the ray enters the box
            Assert.True(Math3D.AABBIntersectRay(ref hit, ref box, ref origin, ref dir));
            Near(new Vector3(1, 0, 0), hit); // from inside, where the ray leaves it
            Vector3 away = -Vector3.UnitX;
            Assert.False(Math3D.AABBIntersectRay(ref hit, ref box, ref start, ref away));

            var other = new AABB { min = new Vector3(0.5f, 0.5f, 0.5f), max = new Vector3(3, 3, 3) };
            // The boxes overlap on all axes at first. Moving other.min.X to 1.5 separates them on
            // X. Merging then grows box.max to (3,3,3).
            Assert.True(Math3D.AABBIntersectTest(box, other));
            other.min.X = 1.5f;
            Assert.False(Math3D.AABBIntersectTest(box, other));
            Math3D.AABBMerge(ref box, ref other);
            Near(new Vector3(3, 3, 3), box.max);

            AABB moved2;
            // Rotating the unit box by 45° about Z carries the corner (1,−1) to x = √2 ≈ 1.4142. Z
            // is untouched, so max.Z stays 1.
            Math3D.AABBFromTransformedAABB(out moved2, new AABB { min = new Vector3(-1, -1, -1), max = new Vector3(1, 1, 1) }, Matrix.CreateRotationZ(MathHelper.PiOver4));
            Assert.Equal(1.4142f, moved2.max.X, 3);
            Assert.Equal(1f, moved2.max.Z, 3);
        }

        [Fact]
        public void CameraAndProjectionMatrices()
        {
            Vector3 eye = new Vector3(1, 2, 3);
            // Looking from eye toward (1,2,−7) equals MatrixFromCameraRH with direction −Z, with
            // or without the final true argument. A point 5 units ahead of the eye maps to view z
            // = −5.
            Matrix lookAt = Math3D.MatrixLookAtRH(eye, new Vector3(1, 2, -7), Vector3.UnitY);
            Matrix fromCamera = Math3D.MatrixFromCameraRH(eye, -Vector3.UnitZ, Vector3.UnitY, true);
            Assert.Equal(lookAt, fromCamera);
            Assert.Equal(lookAt, Math3D.MatrixFromCameraRH(eye, -Vector3.UnitZ, Vector3.UnitY));
            Near(new Vector3(0, 0, -5), Math3D.Vector3TransformCoord(new Vector3(1, 2, -2), lookAt));

            // With a 90° FOV, aspect 2 and near 1, far 11, depth maps the near plane to 0 and the
            // far plane to 1. At z = −1, x = 2 maps to 2 · (1 / (2 · tan 45°)) / 1 = 1.
            Matrix proj = Math3D.MatrixPerspectiveFovRH(MathHelper.PiOver2, 2f, 1, 11);
            Assert.Equal(0f, Math3D.Vector3TransformCoord(new Vector3(0, 0, -1), proj).Z, 4);
            Assert.Equal(1f, Math3D.Vector3TransformCoord(new Vector3(0, 0, -11), proj).Z, 4);
            Assert.Equal(1f, Math3D.Vector3TransformCoord(new Vector3(2, 1, -1), proj).X, 4);

            Vector3 position, scale;
            Matrix rotation;
            // Building from position, rotation and scale and decomposing again must return
            // position (4,5,6), scale (2,3,4) and an identity rotation.
            Matrix prs = Math3D.MatrixFromPRS(new Vector3(4, 5, 6), Quaternion.Identity, new Vector3(2, 3, 4));
            Math3D.MatrixDecomposeToPRS(ref prs, out position, out rotation, out scale);
            Near(new Vector3(4, 5, 6), position);
            Near(new Vector3(2, 3, 4), scale);
            Assert.Equal(Matrix.Identity, rotation);

            // The rotation between two equal vectors is the identity. The rotation from X to Y
            // carries UnitX onto UnitY.
            Assert.Equal(Matrix.Identity, Math3D.SetRotationV0V1(Vector3.UnitX, Vector3.UnitX));
            Near(Vector3.UnitY, Vector3.Transform(Vector3.UnitX, Math3D.SetRotationV0V1(Vector3.UnitX, Vector3.UnitY)));

            // The quaternion (0, 0, sin 45°, cos 45°) is 90° about Z, so W holds π/2 and Z holds
            // the unit axis.
            Vector4 axisAngle = Math3D.AxisAngleFromQuaternion(new Quaternion(0, 0, 0.7071068f, 0.7071068f));
            Assert.Equal(MathHelper.PiOver2, axisAngle.W, 3);
            Assert.Equal(1f, axisAngle.Z, 3);
            // −π maps to π, and 4π + 1 wraps down to 1.
            Assert.Equal(MathHelper.Pi, Math3D.NormalizeAngle(-MathHelper.Pi), 4);
            Assert.Equal(1f, Math3D.NormalizeAngle(MathHelper.TwoPi * 2 + 1), 4);
            Assert.True(Math3D.PointInTriangle(new Vector3(0.2f, 0.2f, 0), Vector3.Zero, Vector3.UnitX, Vector3.UnitY));
            Assert.False(Math3D.PointInTriangle(new Vector3(1, 1, 0), Vector3.Zero, Vector3.UnitX, Vector3.UnitY));
        }

        /// <summary>
        /// The sphere has radius 2 and the plane is y = 0. A centre at 3 lies fully above and at −3
        /// fully below. Centres at 1 and at −2 count as Intersect, so a sphere that just touches
        /// the plane is not counted as Negative.
        /// </summary>
        [Theory]
        [InlineData(3f, PlaneClipCode.Positive)]
        [InlineData(1f, PlaneClipCode.Intersect)]
        [InlineData(-2f, PlaneClipCode.Intersect)]
        [InlineData(-3f, PlaneClipCode.Negative)]
        public void Sphere_ClipCodeAgainstPlane(float height, PlaneClipCode expected)
        {
            var sphere = new Sphere { center = new Vector3(0, height, 0), radius = 2 };
            Plane plane = new Plane(Vector3.UnitY, 0);
            Assert.Equal(expected, Sphere.SphereClipPlane(ref sphere, ref plane));
        }

        [Fact]
        public void GaussianBlur_WeightsSumToMultiplierAndOffsetsMirror()
        {
            var weights = new Vector4[7];
            // The seven weights must sum to 1 and fall off from index 0. Index 4 must equal index
            // 1, so slots 1–3 and 4–6 mirror each other on each side of the centre.
            GaussianBlur.CalGaussianWeights(weights, 2f, 1f, 7);
            float sum = 0;
            foreach (Vector4 w in weights) sum += w.X;
            Assert.Equal(1f, sum, 4);
            Assert.True(weights[0].X > weights[1].X && weights[1].X > weights[3].X);
            Assert.Equal(weights[1], weights[4]);

            var offsets = new float[7];
            // The offsets follow the same layout, in steps of one texel of a 512-wide texture:
            // centre, then +1..+3, then −1..−3.
            GaussianBlur.CalGaussianOffsets(512, offsets, 7);
            Assert.Equal(new[] { 0f, 1 / 512f, 2 / 512f, 3 / 512f, -1 / 512f, -2 / 512f, -3 / 512f }, offsets);

            var samples = new Vector4[16];
            // For a 4×2 texture, the 16 samples run from −1.5 to +1.5 texels on each axis, scaled
            // by 1/4 on X and 1/2 on Y.
            GaussianBlur.CalDownScale4x4Offsets(4, 2, samples);
            Assert.Equal(new Vector4(-1.5f / 4, -1.5f / 2, 0, 0), samples[0]);
            Assert.Equal(new Vector4(1.5f / 4, 1.5f / 2, 0, 0), samples[15]);
        }
    }
}
