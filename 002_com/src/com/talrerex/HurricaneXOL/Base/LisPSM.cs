/*
 * Fits a light-space shadow matrix to the part of the camera frustum that lies inside the scene
 * box, using two calls that share this object's scratch arrays. UpdateSceneBound must run first.
 * It clips the six frustum faces against the box planes, closes each cut with a cap polygon,
 * copies the surviving vertices into one run of PointsPool, and appends the box hits of rays cast
 * toward the light. CalculateShadowMatrix then reads that run. It builds a light view whose Y axis
 * follows the light, turns it so the camera direction becomes the depth axis, applies a
 * perspective warp, and fits the result into a unit cube with depth in [0,1]. It returns false
 * when the last UpdateSceneBound left no points.
 */
using System;
using Microsoft.Xna.Framework;
using System.Diagnostics;
using com.talrerex.HurricaneXOL.Engine;


namespace com.talrerex.HurricaneXOL.Base
{
    public class LisPSM
    {
        public LisPSM()
        {
        }

        /// <summary>
        /// One convex polygon: num vertices starting at index first of a point pool, plus its
        /// plane. For polygonPool entries, first indexes PointsPool. For InterEdgePolygonPool
        /// entries, it indexes InterEdgePointsPool, and the run holds the points where that polygon
        /// was cut by the current box plane.
        /// </summary>
        private struct TempPolygon
        { 
            public Plane plane;
            public int first;
            public int num;
        }

        /// <summary>
        /// Scratch space for camera view-space copies of the clipped points; getNearCameraPointE
        /// asserts they fit in 128.
        /// </summary>
        private Vector3[] LVS = new Vector3[128];
        private Plane[] sceneBoundPlanes = new Plane[6];
        private Vector3[] fPoints = new Vector3[8];
        /// <summary>
        /// Append-only vertex storage for one UpdateSceneBound call: the frustum faces, every
        /// clipped generation of polygons, then the final contiguous run. Nothing is reclaimed
        /// during the call, so all of it must fit in 512 points.
        /// </summary>
        private Vector3[] PointsPool = new Vector3[512];
        /// <summary>
        /// Polygon generations sit back to back. Each clip pass reads Polygons entries from
        /// PolygonRIndex and writes the next generation right after them, all within 64 entries.
        /// </summary>
        private TempPolygon[] polygonPool = new TempPolygon[64];
        /// <summary>
        /// Per-vertex flag for the polygon being clipped; true when the vertex has negative signed
        /// distance to the current box plane.
        /// </summary>
        private bool[] outsideMask = new bool[64];
        private Vector3[] InterEdgePointsPool = new Vector3[128];
        /// <summary>
        /// An entry is kept (its index advanced) only when its polygon survives and was actually
        /// cut; otherwise the next polygon reuses the slot.
        /// </summary>
        private TempPolygon[] InterEdgePolygonPool = new TempPolygon[64];
        /// <summary>
        /// Indices of cut edges not yet chained into the cap polygon.
        /// </summary>
        private int[] edgeIndices = new int[32];

        /// <summary>
        /// Start of the result run in PointsPool, read by every later method.
        /// </summary>
        private int _boundPointOffset = 0;
        /// <summary>
        /// Number of clipped frustum vertices at the start of the result run.
        /// </summary>
        private int _frustumSceneCount = 0;
        /// <summary>
        /// Clipped vertices plus ray hits; zero makes CalculateShadowMatrix return false.
        /// </summary>
        private int _totalCount = 0;

        /// <summary>
        /// Picks the clipped frustum vertex nearest the camera. It transforms only the first
        /// _frustumSceneCount points of the run (ray hits excluded) into camera view space, then
        /// maps the winner back to world space through invView.
        /// </summary>
        private void getNearCameraPointE(out Vector3 ne, ViewState viewState)
        {
            Debug.Assert(LVS.Length >= _frustumSceneCount);
            int Nearest = 0;
            for (int i = 0; i < _frustumSceneCount; i++)
            {
                Math3D.Vector3TransformCoord(ref PointsPool[_boundPointOffset + i], ref viewState.view, out LVS[i]);
            }
            // With the camera looking down -Z, as in XNA's right-handed views, the largest Z is
            // closest to the eye.
            for (int i = 0; i < _frustumSceneCount; i++)
            {
                if (LVS[Nearest].Z < LVS[i].Z)
                    Nearest = i;
            }
            Math3D.Vector3TransformCoord(ref LVS[Nearest], ref viewState.invView, out ne);
        }

        /// <summary>
        /// Gives the camera direction as seen in light space, flattened onto the plane across the
        /// light. It maps ne and ne + dir, subtracts them, and zeroes Y, which
        /// CalculateShadowMatrix made the light axis. A view direction parallel to the light yields
        /// the zero vector.
        /// </summary>
        private void getProjViewDir_ls(out Vector3 projDir, ref Vector3 ne, ref Matrix lightSpace, ViewState viewState)
        {
            Vector3 eps = ne + viewState.dir;
            Vector3 ne_ls, eps_ls;
            Math3D.Vector3TransformCoord(ref ne, ref lightSpace, out ne_ls);
            Math3D.Vector3TransformCoord(ref eps, ref lightSpace, out eps_ls);
            projDir = eps_ls - ne_ls;
            projDir.Y = 0;
        }

        /// <summary>
        /// Finds z0 for calcNoptGeneral. This is the point on the plane through ne perpendicular to
        /// the view direction that lies on the box face Z = b_lsZmax, with the same light-space X
        /// as ne.
        /// </summary>
        private void getZ0_ls(out Vector3 z0_ls, ref Matrix lightSpace, ref Matrix invTlightSpace, ref Vector3 ne, float b_lsZmax, ViewState viewState)
        {
            Plane plane_e;
            Math3D.Plane3DFromPointNormal(out plane_e, ne, viewState.dir);
            // Planes transform by the inverse transpose of the point matrix; with XNA row vectors,
            // the (normal, D) coefficients times invTlightSpace give the light-space plane.
            Vector4 plane_l = Vector4.Transform(new Vector4(plane_e.Normal.X, plane_e.Normal.Y, plane_e.Normal.Z, plane_e.D), invTlightSpace);
            plane_e = Plane.Normalize(new Plane(plane_l));
            Vector3 ne_ls;
            Math3D.Vector3TransformCoord(ref ne, ref lightSpace, out ne_ls);
            // Solves Normal·p + D = 0 for Y with X = ne_ls.X and Z = b_lsZmax. Normal.Y is the
            // view direction's share along the light axis, so it must be nonzero.
            z0_ls = new Vector3(ne_ls.X, (-plane_e.D - plane_e.Normal.Z * b_lsZmax - plane_e.Normal.X * ne_ls.X) / plane_e.Normal.Y, b_lsZmax);
        }


        /// <summary>
        /// Computes the warp distance n = |zmax - zmin| / (sqrt(z1/z0) - 1). Here z0 and z1 are the
        /// camera-space depths of two points on one light-space Z line at the box's max and min Z.
        /// Example: extent 10, z0 = -1, z1 = -9 gives sqrt(9) - 1 = 2, so n = 5.
        /// </summary>
        private float calcNoptGeneral(ref Vector3 ne, ref Matrix lightSpace, ref Matrix invTlightSpace, ref Matrix invLightSpace, ref AABB B_ls, ViewState viewState)
        {
            Vector3 z0_ls;
            getZ0_ls(out z0_ls, ref lightSpace, ref invTlightSpace, ref ne, B_ls.max.Z, viewState);
            Vector3 z1_ls = new Vector3(z0_ls.X, z0_ls.Y, B_ls.min.Z);
            Vector3 z0_w, z1_w;

            Math3D.Vector3TransformCoord(ref z0_ls, ref invLightSpace, out z0_w);
            Math3D.Vector3TransformCoord(ref z1_ls, ref invLightSpace, out z1_w);

            Vector3 z0_e, z1_e;
            Math3D.Vector3TransformCoord(ref z0_w, ref viewState.view, out z0_e);
            Math3D.Vector3TransformCoord(ref z1_w, ref viewState.view, out z1_e);

            float numer = Math.Abs(B_ls.max.Z - B_ls.min.Z);
            // Equal depths make this zero and n infinite, which getLispSmMtx replaces with
            // identity; depths of opposite sign give NaN, which it asserts against.
            float denom = (float)Math.Sqrt(z1_e.Z / z0_e.Z) - 1;

            return numer / denom;
        }

        /// <summary>
        /// Fills P with the OpenGL glFrustum matrix laid out for XNA row vectors, so w becomes -z.
        /// Example with near 1, far 3: M33 = -2 and M43 = -3. Then z = -1 gives -1/1 = -1, and z =
        /// -3 gives 3/3 = 1.
        /// </summary>
        private void frustumGL(out Matrix P, float left, float right, float bottom, float top, float zNearDis, float zFarDis)
        {
            P = Matrix.Identity;
            float rminl = 1.0f / (right - left);
            float tminb = 1.0f / (top - bottom);
            float nmf = 1.0f / (zNearDis - zFarDis);

            P.M11 = 2.0f * zNearDis * rminl;
            P.M21 = 0.0f;
            P.M31 = (right + left) * rminl;
            P.M41 = 0.0f;
            P.M12 = 0.0f;
            P.M22 = 2.0f * zNearDis * tminb;
            P.M32 = (top + bottom) * tminb;
            P.M42 = 0.0f;
            P.M13 = 0.0f;
            P.M23 = 0.0f;
            P.M33 = (zFarDis + zNearDis) * nmf;
            P.M43 = 2.0f * zNearDis * zFarDis * nmf;
            P.M14 = 0.0f;
            P.M24 = 0.0f;
            P.M34 = -1.0f;
            P.M44 = 0.0f;
        }

        /// <summary>
        /// Builds the perspective warp in the rotated light space. It bounds all result points and
        /// puts the projection centre n beyond the max-Z face, above ne. It then maps the slab from
        /// Z max to Z min onto the frustum's near and far planes.
        /// </summary>
        private void getLispSmMtx(out Matrix lispsm, ref Matrix scaleNDC, ref Vector3 ne, Matrix lightSpace, ViewState viewState)
        {
            AABB b_ls = new AABB();
            Math3D.AABBFromPointArray(ref b_ls, PointsPool, _boundPointOffset, _totalCount, false, ref lightSpace);

            Vector3 ne_ls;
            Math3D.Vector3TransformCoord(ref ne, ref lightSpace, out ne_ls);
            // The projected view direction points down -Z here, so the max-Z face is the camera
            // side of the box.
            Vector3 pe_ls = new Vector3(ne_ls.X, ne_ls.Y, b_ls.max.Z);

            Matrix inverseLightSpace;
            Matrix.Invert(ref lightSpace, out inverseLightSpace);
            Matrix inverseTransponedLightSpace;
            Matrix.Transpose(ref inverseLightSpace, out inverseTransponedLightSpace);

            float n = calcNoptGeneral(ref ne, ref lightSpace, ref inverseTransponedLightSpace, ref inverseLightSpace, ref b_ls, viewState);

            Debug.Assert(float.IsNaN(n) == false);

            // No usable warp, so only the later box fit shapes the light projection.
            if (float.IsInfinity(n))
            {
                lispsm = Matrix.Identity;
                return;
            }

            // The frustum looks down -Z from b, so its near plane at distance n lands on Z max and
            // its far plane at n + dist lands on Z min.
            Vector3 b = pe_ls + Vector3.UnitZ * n;

            Matrix trans;
            Matrix.CreateTranslation(-b.X, -b.Y, -b.Z, out trans);
            float dist = Math.Abs(b_ls.max.Z - b_ls.min.Z);
            Matrix perspective;
            frustumGL(out perspective, -1, 1, -1, 1, n, n + dist);

            // scaleNDC is the Z flip passed in by CalculateShadowMatrix.
            perspective = perspective * scaleNDC;

            lispsm = trans * perspective;
        }

        /// <summary>
        /// Maps the box onto [-1,1] on each axis. Example: X in [2,6] gives scale 2/4 = 0.5 and
        /// offset -8/4 = -2, so 2 maps to -1 and 6 maps to 1. A box flat on any axis divides by
        /// zero.
        /// </summary>
        private void scaleTranslateToFit(out Matrix scale, ref Vector3 vMax, ref Vector3 vMin)
        {
            scale = Matrix.Identity;

            float xdiff = vMax.X - vMin.X;
            scale.M11 = 2.0f / xdiff;
            scale.M21 = 0;
            scale.M31 = 0;
            scale.M41 = -(vMax.X + vMin.X) / xdiff;
            float ydiff = vMax.Y - vMin.Y;
            scale.M12 = 0;
            scale.M22 = 2.0f / ydiff;
            scale.M32 = 0;
            scale.M42 = -(vMax.Y + vMin.Y) / ydiff;
            float zdiff = vMax.Z - vMin.Z;
            scale.M13 = 0;
            scale.M23 = 0;
            scale.M33 = 2.0f / zdiff;
            scale.M43 = -(vMax.Z + vMin.Z) / zdiff;

            scale.M14 = 0;
            scale.M24 = 0;
            scale.M34 = 0;
            scale.M44 = 1;
        }

        public bool CalculateShadowMatrix(ViewState viewState, ref Vector3 direction, ref Matrix shadowMatrix)
        {
            Matrix View;
            // A look direction cannot serve as its own up vector, so a light within 0.1 of the
            // camera direction, or of its opposite, uses the camera's up vector instead.
            Vector3 opposite = -viewState.dir;
            if (Math3D.Vector3Alike(ref direction, ref viewState.dir, 0.1f) || Math3D.Vector3Alike(ref direction, ref opposite, 0.1f))
            {
                View = Math3D.MatrixFromCameraRH(viewState.eye, direction, viewState.up, true);
            }
            else
            {
                View = Math3D.MatrixFromCameraRH(viewState.eye, direction, viewState.dir, true);
            }
            Matrix CenterTrafo = Matrix.Identity;
            // UpdateSceneBound produced no points to fit.
            if (_totalCount == 0)
            {
                return false;
            }

            Matrix ScaleTrafo;
            // ScaleTrafo is used twice: inside the warp and as the last flip.
            Matrix.CreateScale(1, 1, -1,out ScaleTrafo); // to get the projective Matrix look at we, we need a -z look at
            // With XNA row vectors this maps (x, y, z) to (x, -z, y), so the light view's -Z (the
            // light direction) becomes +Y; getProjViewDir_ls relies on Y being the light axis.
            Matrix TransformMatrix = Math3D.ZeroMatrix;
            TransformMatrix.M11 = 1;
            TransformMatrix.M32 = -1;
            TransformMatrix.M23 = 1;
            TransformMatrix.M44 = 1;

            CenterTrafo *= TransformMatrix;

            Matrix lightSpace = View * CenterTrafo;
            Vector3 ne;
            // ne and every later bound read the run left by UpdateSceneBound.
            getNearCameraPointE(out ne, viewState);
            Vector3 projDir;
            getProjViewDir_ls(out projDir, ref ne, ref lightSpace, viewState);

            // Rotates about the light axis so the flattened view direction becomes -Z, which
            // getLispSmMtx warps along.
            Matrix projLightToWorldSpace = Math3D.MatrixFromCameraRH(Vector3.Zero, projDir, Vector3.UnitY, true);

            CenterTrafo *= projLightToWorldSpace;

            Matrix ls;
            // View * CenterTrafo, not lightSpace, so the warp works in the rotated frame.
            getLispSmMtx(out ls, ref ScaleTrafo, ref ne, View * CenterTrafo, viewState);

            CenterTrafo *= ls;

            Matrix lispsmSpace = View * CenterTrafo;
            AABB b_lispsm = new AABB();
            // Bounds all points after the warp so that the fit fills the unit cube.
            Math3D.AABBFromPointArray(ref b_lispsm, PointsPool, _boundPointOffset, _totalCount, false, ref lispsmSpace);

            Matrix scaleTrafo;
            scaleTranslateToFit(out scaleTrafo, ref b_lispsm.max, ref b_lispsm.min);

            CenterTrafo *= scaleTrafo;

            // Maps (x, y, z) to (x, z, -y), the inverse of TransformMatrix, returning the light
            // axis to Z before the final Z flip.
            Matrix flipMatrix = Math3D.ZeroMatrix;
            flipMatrix.M11 = 1;
            flipMatrix.M32 = 1;
            flipMatrix.M23 = -1;
            flipMatrix.M44 = 1;
            CenterTrafo *= flipMatrix;// to shift object basis to view space
            CenterTrafo *= ScaleTrafo;// to shift object basis to view space

            // push the object "inside" the light's frustum.
            // (this is useful for letting the object cast shadow also on itself)

            Vector3 posBasisTrans = new Vector3(0.0f, 0.0f, 1.0f);
            // After the fit and flips, depth lies in [-1,1]. O shifts it to [0,2] and S halves it
            // to [0,1], while X and Y stay in [-1,1].
            Matrix O;
            Matrix.CreateTranslation(posBasisTrans.X, posBasisTrans.Y, posBasisTrans.Z, out O);

            // scale it to perform the perspective divide. Most probably not required,
            // simply because it would be compressed use a range [-1,1] and then when 
            // sampling it use as texture coords the range [0,1]
            Matrix S;
            Matrix.CreateScale(1, 1, 0.5f, out S);
            // combine the scaling and the translation

            shadowMatrix = View * CenterTrafo * O * S;

            return true;
        }

        /// <summary>
        /// Clips the camera frustum to sceneBound with one Sutherland–Hodgman pass per box plane.
        /// It leaves the clipped vertices and their light-ray hits in one run of PointsPool.
        /// </summary>
        public void UpdateSceneBound(ref AABB sceneBound, ViewState viewState, Vector3 lightDir)
        {
            _frustumSceneCount = 0;
            _totalCount = 0;
            int PointsCount = PointsPool.Length;
            int PolygonCount = polygonPool.Length;
            int PointsUsed = 0;

            // Seeds the first generation with the six frustum faces, each stored as four corners
            // with its frustum plane, filling PointsPool 0..23 and polygonPool 0..5.
            Math3D.FrustumPointsFromMatrix(fPoints, ref viewState.invViewProj);
            polygonPool[0].plane = viewState.frustum[0];
            polygonPool[0].first = 0;
            polygonPool[0].num = 4;
            PointsPool[PointsUsed++] = fPoints[5];
            PointsPool[PointsUsed++] = fPoints[6];
            PointsPool[PointsUsed++] = fPoints[7];
            PointsPool[PointsUsed++] = fPoints[4];

            polygonPool[1].plane = viewState.frustum[1];
            polygonPool[1].first = 4;
            polygonPool[1].num = 4;
            PointsPool[PointsUsed++] = fPoints[1];
            PointsPool[PointsUsed++] = fPoints[0];
            PointsPool[PointsUsed++] = fPoints[3];
            PointsPool[PointsUsed++] = fPoints[2];

            polygonPool[2].plane = viewState.frustum[2];
            polygonPool[2].first = 8;
            polygonPool[2].num = 4;
            PointsPool[PointsUsed++] = fPoints[5];
            PointsPool[PointsUsed++] = fPoints[1];
            PointsPool[PointsUsed++] = fPoints[2];
            PointsPool[PointsUsed++] = fPoints[6];

            polygonPool[3].plane = viewState.frustum[3];
            polygonPool[3].first = 12;
            polygonPool[3].num = 4;
            PointsPool[PointsUsed++] = fPoints[4];
            PointsPool[PointsUsed++] = fPoints[7];
            PointsPool[PointsUsed++] = fPoints[3];
            PointsPool[PointsUsed++] = fPoints[0];

            polygonPool[4].plane = viewState.frustum[4];
            polygonPool[4].first = 16;
            polygonPool[4].num = 4;
            PointsPool[PointsUsed++] = fPoints[5];
            PointsPool[PointsUsed++] = fPoints[4];
            PointsPool[PointsUsed++] = fPoints[0];
            PointsPool[PointsUsed++] = fPoints[1];

            polygonPool[5].plane = viewState.frustum[5];
            polygonPool[5].first = 20;
            polygonPool[5].num = 4;
            PointsPool[PointsUsed++] = fPoints[6];
            PointsPool[PointsUsed++] = fPoints[2];
            PointsPool[PointsUsed++] = fPoints[3];
            PointsPool[PointsUsed++] = fPoints[7];

            int Polygons = 6;
            int PolygonRIndex = 0;

            Math3D.BuildPlanesFromAABB(sceneBoundPlanes, ref sceneBound);
            for (int pi = 0; pi < 6; pi++)
            {
                int newPolyIndex = 0;
                // The new generation is written right after the current read range.
                int newFirstIndex = PolygonRIndex + Polygons;

                //clear interection edge polygons
                int interEdgeIndex = 0;
                int firstEdgeIndex = 0;
                for (int pj = 0; pj < Polygons; pj++)
                {
                    InterEdgePolygonPool[interEdgeIndex].first = firstEdgeIndex;
                    InterEdgePolygonPool[interEdgeIndex].num = 0;

                    int newPolygonIndex = newFirstIndex + newPolyIndex;
                    polygonPool[newPolygonIndex].first = PointsUsed;
                    polygonPool[newPolygonIndex].num = 0;

                    int currentPolygonIndex = PolygonRIndex + pj;
                    // Polygons cut below three vertices by earlier passes are dropped.
                    if (polygonPool[currentPolygonIndex].num >= 3)
                    {
                        for (int pk = 0; pk < polygonPool[currentPolygonIndex].num; pk++)
                        {
                            outsideMask[pk] = Math3D.PlaneSignedDistance(ref sceneBoundPlanes[pi], ref PointsPool[polygonPool[currentPolygonIndex].first + pk])<0;
                        }

                        // Walks each edge pk to pNext. Outside to inside adds the crossing and the
                        // inside end; inside to outside adds only the crossing; inside to inside
                        // adds the end; outside to outside adds nothing. Each crossing is also
                        // kept as a cut point for the cap.
                        for (int pk = 0; pk < polygonPool[currentPolygonIndex].num; pk++)
                        {
                            int pNext = (pk + 1) % polygonPool[currentPolygonIndex].num;
                            if (outsideMask[pk])
                            {
                                if (!outsideMask[pNext])
                                {
                                    Vector3 inter = new Vector3();
                                        // out of box, compute it
                                    if (Math3D.Plane3DIntersectLine(ref inter, ref sceneBoundPlanes[pi],
                                        ref PointsPool[polygonPool[currentPolygonIndex].first + pk],
                                        ref PointsPool[polygonPool[currentPolygonIndex].first + pNext]))
                                    {
                                        InterEdgePointsPool[firstEdgeIndex++] = inter;
                                        InterEdgePolygonPool[interEdgeIndex].num += 1;
                                        PointsPool[PointsUsed++] = inter;
                                        polygonPool[newPolygonIndex].num += 1;
                                        PointsPool[PointsUsed++] = PointsPool[polygonPool[currentPolygonIndex].first + pNext];
                                        polygonPool[newPolygonIndex].num += 1;
                                    }
                                }
                            }
                            else if (outsideMask[pNext]) // out to in, compute it
                            {
                                Vector3 inter = new Vector3();
                                if (Math3D.Plane3DIntersectLine(ref inter, ref sceneBoundPlanes[pi],
                                    ref PointsPool[polygonPool[currentPolygonIndex].first + pk],
                                    ref PointsPool[polygonPool[currentPolygonIndex].first + pNext]))
                                {
                                    InterEdgePointsPool[firstEdgeIndex++] = inter;
                                    InterEdgePolygonPool[interEdgeIndex].num += 1;
                                    PointsPool[PointsUsed++] = inter;
                                    polygonPool[newPolygonIndex].num += 1;
                                }
                            }
                            else
                            {
                                PointsPool[PointsUsed++] = PointsPool[polygonPool[currentPolygonIndex].first + pNext];
                                polygonPool[newPolygonIndex].num += 1;
                            }
                        }

                        // Only a polygon that kept vertices takes a slot.
                        if (polygonPool[newPolygonIndex].num > 0)
                        {
                            newPolyIndex++;
                            polygonPool[newPolygonIndex].plane = polygonPool[currentPolygonIndex].plane;
                            if (InterEdgePolygonPool[interEdgeIndex].num > 0)
                            {
                                interEdgeIndex++;
                                InterEdgePolygonPool[interEdgeIndex].plane = polygonPool[currentPolygonIndex].plane;
                            }
                        }
                    }
                }

                // Each cut polygon gives one edge lying on the box plane; at least three are
                // needed to close the hole on that plane with a cap polygon.
                if (interEdgeIndex > 2) // has interection polygon
                {
                    // update PolygonR to new
                    int TPolyIndex = newFirstIndex + newPolyIndex;
                    polygonPool[TPolyIndex].first = PointsUsed;
                    polygonPool[TPolyIndex].num = 0;
                    newPolyIndex++;

                    // build new polygon
                    int lastIndex = interEdgeIndex - 1;
                    // A convex polygon crossing the plane is cut at two points, so the cap starts
                    // with both points of the last edge.
                    PointsPool[PointsUsed++] = InterEdgePointsPool[InterEdgePolygonPool[lastIndex].first];
                    PointsPool[PointsUsed++] = InterEdgePointsPool[InterEdgePolygonPool[lastIndex].first + 1];
                    polygonPool[TPolyIndex].num += 2;

                    // The chained edge is swapped to the end of this list, so decrementing
                    // lastIndex removes it.
                    for (int ii = 0; ii < lastIndex; ii++)
                        edgeIndices[ii] = ii;

                    // Each step finds a remaining edge with an endpoint within 1e-05 of the cap's
                    // last point and appends its other endpoint, (find + 1) % 2. Example: with
                    // edges (A,B), (C,A), (B,C), the cap starts B, C, then adds A, then B, and the
                    // closing B is dropped below.
                    for (; 0 < lastIndex; lastIndex--)
                    {
                        Vector3 PPLast = PointsPool[polygonPool[TPolyIndex].first + polygonPool[TPolyIndex].num - 1];

                        int find = -1;
                        for (int ii = lastIndex - 1; ii >= 0; ii--)
                        {
                            for (int k0 = 0; k0 < InterEdgePolygonPool[edgeIndices[ii]].num; k0++)
                            {
                                if (Math3D.Vector3Alike(ref InterEdgePointsPool[InterEdgePolygonPool[edgeIndices[ii]].first + k0], ref PPLast, 1e-05f))
                                {
                                    find = k0;
                                    break;
                                }
                            }

                            if (0 <= find)
                            {
                                int swapIndex = edgeIndices[lastIndex - 1];
                                edgeIndices[lastIndex - 1] = edgeIndices[ii];
                                edgeIndices[ii] = swapIndex;
                                break;
                            }
                        }

                        if (find >= 0)
                        {
                            PointsPool[PointsUsed++] = InterEdgePointsPool[InterEdgePolygonPool[edgeIndices[lastIndex - 1]].first + (find + 1) % 2];
                            polygonPool[TPolyIndex].num += 1;
                        }
                    }

                    polygonPool[TPolyIndex].num = polygonPool[TPolyIndex].num - 1; // remove the last one, becuase it equals the first one.
                    polygonPool[TPolyIndex].plane = new Plane(PointsPool[polygonPool[TPolyIndex].first],
                        PointsPool[polygonPool[TPolyIndex].first + 1], PointsPool[polygonPool[TPolyIndex].first + 2]);
                    // When the plane of the cap's first three points does not match the box
                    // plane's normal within 0.1, the run is reversed in place.
                    if (!Math3D.Vector3Alike(ref polygonPool[TPolyIndex].plane.Normal, ref sceneBoundPlanes[pi].Normal, 0.1f))
                    {
                        int count = polygonPool[TPolyIndex].num / 2;
                        for (int ii = 0; ii < count; ii++)
                        {
                            Vector3 tempPP = PointsPool[polygonPool[TPolyIndex].first + ii];
                            PointsPool[polygonPool[TPolyIndex].first + ii] = PointsPool[polygonPool[TPolyIndex].first + polygonPool[TPolyIndex].num - 1 - ii];
                            PointsPool[polygonPool[TPolyIndex].first + polygonPool[TPolyIndex].num - 1 - ii] = tempPP;
                        }
                    }
                }

                // If every polygon vanished, the frustum lies wholly outside this box plane: no
                // points are left and CalculateShadowMatrix returns false.
                if (newPolyIndex == 0)
                {
                    return;
                }
                PolygonRIndex = newFirstIndex;
                Polygons = newPolyIndex;

                Debug.Assert(PointsUsed <= PointsCount);
                Debug.Assert(newFirstIndex + newPolyIndex <= PolygonCount);
            }

            // Copies the final generation into one contiguous run for the other methods; vertices
            // shared by faces appear once per face.
            _boundPointOffset = PointsUsed;
            for (int pi = 0; pi < Polygons; pi++)
            {
                int index = PolygonRIndex + pi;
                for (int pj = 0; pj < polygonPool[index].num; pj++)
                {
                    PointsPool[PointsUsed++] = PointsPool[polygonPool[index].first + pj];
                }
            }
            _frustumSceneCount = PointsUsed - _boundPointOffset;

            // Casts a ray from each clipped vertex toward the light, against lightDir, and keeps
            // the point where it meets sceneBound.
            Vector3 lightIn = -lightDir;
            Vector3 center = (sceneBound.max + sceneBound.min) * 0.5f;
            // adding some points from scene bound
            for (int pi = 0; pi < _frustumSceneCount; pi++)
            {
                Vector3 start = PointsPool[_boundPointOffset+pi];
                // Moves the start 0.1 toward the box centre on each axis, off the faces it was
                // clipped to. With centre X 0, X = 5 becomes 4.9 and X = -5 becomes -4.9.
                start.X = (start.X > center.X) ? (start.X - 0.1f) : (start.X + 0.1f);
                start.Y = (start.Y > center.Y) ? (start.Y - 0.1f) : (start.Y + 0.1f);
                start.Z = (start.Z > center.Z) ? (start.Z - 0.1f) : (start.Z + 0.1f);
                // The hit goes straight into the next free slot and is counted only on success;
                // after a miss, that slot is overwritten.
                if (Math3D.AABBIntersectRay(ref PointsPool[PointsUsed], ref sceneBound, ref start, ref lightIn))
                {
                    start = PointsPool[PointsUsed];
                    PointsUsed++;
                }
            }

            Debug.Assert(PointsUsed <= PointsCount);
            // Both the clipped vertices and the ray hits are bounded by getLispSmMtx and
            // CalculateShadowMatrix.
            _totalCount = PointsUsed - _boundPointOffset;

            AABB bound = new AABB();
            Math3D.AABBFromPointArray(ref bound, PointsPool, _boundPointOffset, _totalCount, false, ref Math3D.IdentityMatrix);
        }
    }
}
