/*
 * Checks two shadow-map fitters against a fixed camera and a scene box centred on the origin. The
 * LisPSM tests hand the fitter the scene bound and the light, then either map scene points through
 * the resulting shadow matrix into the shadow map's clip cube or expect a refusal. The cascaded
 * tests compute split distances, then fit one split through a stub light that records what it was
 * handed. Camera builds the ViewState that both test classes share, and every fit is preceded by
 * UpdateSceneBound.
 */
using System;
using com.talrerex.HurricaneXOL.Base;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Com
{
    public class ShadowTests
    {
        /// <summary>
        /// Builds a right-handed view and perspective projection with a 45 degree vertical field of
        /// view and aspect 1.5. It then stores the view's inverse, the inverse of view times
        /// projection, and the frustum planes taken from the uninverted product. It is internal so
        /// the cascaded tests can reuse the same camera.
        /// </summary>
        internal static ViewState Camera(Vector3 eye, Vector3 dir, float near, float far)
        {
            var vs = new ViewState { eye = eye, dir = Vector3.Normalize(dir), up = Vector3.UnitY, fovy = MathHelper.PiOver4, aspect = 1.5f };
            vs.view = Math3D.MatrixFromCameraRH(vs.eye, vs.dir, vs.up, true);
            vs.invView = Matrix.Invert(vs.view);
            Matrix viewProj = vs.view * Math3D.MatrixPerspectiveFovRH(vs.fovy, vs.aspect, near, far);
            vs.invViewProj = Matrix.Invert(viewProj);
            Math3D.FrustumFromViewProjMatrix(vs.frustum, viewProj);
            return vs;
        }

        static AABB Box(float size)
        {
            // Cube of half-size size around the origin, so Box(5) spans -5 to 5 on every axis.
            return new AABB { min = new Vector3(-size, -size, -size), max = new Vector3(size, size, size) };
        }

        [Theory]
        [InlineData(0.3f, -1, 0.2f)]
        [InlineData(0, 0.1f, 1)] // the camera looks toward the light
        public void E7_LisPSM_FitsVisibleSceneIntoShadowCube(float lightX, float lightY, float lightZ)
        {
            // From z 15, looking slightly down along -Z, the box faces lie 10 and 20 units ahead,
            // inside the near 1 and far 30 planes, so the scene is visible.
            ViewState vs = Camera(new Vector3(0, 2, 15), new Vector3(0, -0.1f, -1), 1, 30);
            AABB scene = Box(5);
            Vector3 light = Vector3.Normalize(new Vector3(lightX, lightY, lightZ));
            var lispsm = new LisPSM();
            lispsm.UpdateSceneBound(ref scene, vs, light);
            Matrix shadow = Matrix.Identity;
            Assert.True(lispsm.CalculateShadowMatrix(vs, ref light, ref shadow));
            // Each point lies inside the box. After the projective transform it must land in x and
            // y from -1 to 1 and depth from 0 to 1, with 0.001 left for float rounding.
            foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(3, -4, 4), new Vector3(-4, 4, -4) })
            {
                Vector3 s = Math3D.Vector3TransformCoord(p, shadow);
                Assert.InRange(s.X, -1.001f, 1.001f);
                Assert.InRange(s.Y, -1.001f, 1.001f);
                Assert.InRange(s.Z, -0.001f, 1.001f);
            }
        }

        [Fact]
        public void LisPSM_FalseWhenFrustumMissesScene()
        {
            // At z 20, looking along +Z, the camera faces away from the box, whose nearest face is
            // 15 units behind it, so no visible part of the scene is left to fit.
            ViewState vs = Camera(new Vector3(0, 0, 20), new Vector3(0, 0, 1), 1, 30);
            AABB scene = Box(5);
            Vector3 light = -Vector3.UnitY;
            var lispsm = new LisPSM();
            lispsm.UpdateSceneBound(ref scene, vs, light);
            Matrix shadow = Matrix.Identity;
            Assert.False(lispsm.CalculateShadowMatrix(vs, ref light, ref shadow));
        }
    }
}

namespace Tests.Com
{
    public class CascadedShadowMapTests
    {
        /// <summary>
        /// Stub light that keeps the invViewProj it was handed and whether LisPSM fitted a matrix;
        /// every other member answers with a fixed value or does nothing.
        /// </summary>
        class Light : IDirectionalLight
        {
            public Vector3 Direction = Vector3.Normalize(new Vector3(0.2f, -1, 0.1f));
            public Matrix InvViewProjSeen;
            public bool Fitted;
            public void GetDirection(out Vector3 dir) { dir = Direction; }
            /// <summary>
            /// Direction is a field so it can be passed by ref; the matrix is stored whatever the
            /// fit returns.
            /// </summary>
            public void UpdateShadowMatrix(ViewState viewState, LisPSM lisPSM)
            {
                InvViewProjSeen = viewState.invViewProj;
                Matrix m = Matrix.Identity;
                Fitted = lisPSM.CalculateShadowMatrix(viewState, ref Direction, ref m);
                ShadowMatrix = m;
            }
            public Matrix ShadowMatrix { get; private set; }
            public float DepthBias { get; set; }
            public void Update(float deltaTime) { }
            public LightCategory GetCategory() { return LightCategory.Directional; }
            public int GetDetailedTypeHandle() { return 0; }
            public bool GetSphere(out Sphere sphere) { sphere = new Sphere(); return false; }
            public bool IsAffact(Sphere sphere) { return true; }
            public bool IsAffact(AABB aabb) { return true; }
            public void SetTransform(Matrix transform) { }
            public Matrix GetTransform() { return Matrix.Identity; }
            public void SetColor(ref Vector3 color) { }
            public void GetLightVector(ref Vector4 vec) { }
            public void GetLightColor(ref Vector4 color) { }
            public void GetLightRange(ref float nearRange, ref float farRange) { }
            public bool EnableShadow { get; set; }
            public ulong GetLightCode() { return 0; }
        }

        [Fact]
        public void E8_CascadedShadowMap_SplitsAndFitsEachSplitThroughTheLight()
        {
            var csm = new CascadedShadowMap();
            csm.calculateSplitPoints(3, 1, 100, 0.5f);
            Assert.Equal(4, csm.SplitPoints.Length);
            Assert.Equal(1f, csm.SplitPoints[0]);
            Assert.Equal(100f, csm.SplitPoints[3]);
            Assert.True(csm.SplitPoints[1] < csm.SplitPoints[2]);
            // split 1 mixes log (1 * 100^(1/3) = 4.64) and linear (34) halves: 0.5 * 4.64 + 0.5 * 34
            Assert.Equal(0.5f * 4.6416f + 0.5f * 34f, csm.SplitPoints[1], 2);

            // The far plane 100 matches the split range. Split 1 runs from about 19.3 to 44.3: its
            // far point mixes 21.54 from the log half and 67 from the linear half.
            ViewState vs = ShadowTests.Camera(new Vector3(0, 2, 15), new Vector3(0, -0.1f, -1), 1, 100);
            Matrix original = vs.invViewProj;
            var scene = new AABB { min = new Vector3(-5, -5, -5), max = new Vector3(5, 5, 5) };
            IDirectionalLight light = new Light();
            // getShadowMatrix itself returns the identity here, so the fitted matrix is read back
            // from the light; the cast relies on the ref argument still holding the stub.
            Assert.Equal(Matrix.Identity, csm.getShadowMatrix(vs, scene, ref light, 1));
            var seen = (Light)light;
            Assert.True(seen.Fitted);
            // The light saw a narrower inverse view-projection than the full camera's, yet the
            // caller's ViewState keeps its own, so the split frustum is not left behind in vs.
            Assert.NotEqual(original, seen.InvViewProjSeen);
            Assert.Equal(original, vs.invViewProj);
            Vector3 s = Math3D.Vector3TransformCoord(new Vector3(0, 0, 0), seen.ShadowMatrix);
            Assert.InRange(s.Z, -0.001f, 1.001f);
        }

        [Fact]
        public void CascadedShadowMap_RejectsBadSplits()
        {
            var csm = new CascadedShadowMap();
            Assert.Equal("Cannot specify less than 1 splits", Assert.Throws<Exception>(() => csm.calculateSplitPoints(0, 1, 10, 0.5f)).Message);
            // Each successful call rebuilds SplitPoints as count plus one distances, so going from
            // 2 to 3 splits resizes it from 3 to 4 entries.
            csm.calculateSplitPoints(2, 1, 10, 0.5f);
            Assert.Equal(3, csm.SplitPoints.Length);
            csm.calculateSplitPoints(3, 1, 10, 0.5f); // another count over the same range
            Assert.Equal(4, csm.SplitPoints.Length);
            csm.calculateSplitPoints(3, 1, 10, 0); // another lambda
            Assert.Equal(4f, csm.SplitPoints[1], 3); // linear only: 1 + 9 / 3
            Assert.Throws<Exception>(() => csm.calculateSplitPoints(0, 1, 20, 0));
            csm.calculateSplitPoints(3, 1, 20, 0); // the failed call built nothing
            Assert.Equal(20f, csm.SplitPoints[3]);
            // setSplitPoints takes the distances directly, and SplitCount is one less than their
            // number, so {1, 5, 10} gives 2 splits while {1, 10} is refused.
            Assert.Contains("Cannot specify less than 2 splits", Assert.Throws<Exception>(() => csm.setSplitPoints(new float[] { 1, 10 })).Message);
            csm.setSplitPoints(new float[] { 1, 5, 10 });
            Assert.Equal(2, csm.SplitCount);
            // With two splits, index 1 is accepted and index 2 is rejected.
            csm.setOptimalAdjustFactor(1, 2f);
            Assert.Contains("Split index out of range", Assert.Throws<Exception>(() => csm.setOptimalAdjustFactor(2, 1f)).Message);
        }
    }
}
