/*
 * Computes the view-depth boundaries that split a camera's range into shadow cascades, then
 * prepares the light's shadow setup for one cascade at a time. Split points come either from
 * calculateSplitPoints, which blends logarithmic and linear spacing by lambda, or from
 * setSplitPoints. One of the two must run before getShadowMatrix or getOptimalAdjustFactor,
 * because both read the arrays they allocate. For a given cascade index, getShadowMatrix puts that
 * slice's inverse view-projection into viewState. It then updates the inherited LisPSM scene bound
 * and the light's shadow matrix, and restores the old matrix.
 */
using System;
using Engine;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Profile;

namespace com.talrerex.HurricaneXOL.Base
{
    public class CascadedShadowMap : LisPSM
    {
        /// <summary>
        /// Cached inputs of the last calculateSplitPoints call. They start at -1, so a first call
        /// with ordinary positive distances always computes.
        /// </summary>
        private float _nearDist = -1;
        private float _farDist = -1;
        private float _lambda = -1;

        public void calculateSplitPoints(int splitCount, float nearDist, float farDist, float lambda)
        {
            // When all four inputs match the cached call, the method returns before doing any
            // work, so calling it every frame costs nothing until a parameter changes.
            if (_nearDist == nearDist && _farDist == farDist && mSplitCount == splitCount && _lambda == lambda)
            {
                return;
            }

            if (splitCount < 1)
            {
                throw new Exception("Cannot specify less than 1 splits");
            }
            _nearDist = nearDist;
            _farDist = farDist;
            _lambda = lambda;

            mSplitPoints = new float[splitCount + 1];
            mOptimalAdjustFactors = new float[splitCount];
            mSplitCount = splitCount;

            mSplitPoints[0] = nearDist;

            // Each interior point is lambda*near*(far/near)^(i/n) +
            // (1-lambda)*(near+(i/n)*(far-near)), which needs a positive nearDist. Example with
            // n=3, near=1, far=100, lambda=0.5: the points are 1, 19.32, 44.27, 100.
            for (int i = 1; i < mSplitCount; ++i)
            {
                float fIDM = (float)i / mSplitCount;
                float fLog = (float)(lambda * nearDist * System.Math.Pow((farDist / nearDist), fIDM));
                float fLinear = (float)(nearDist + fIDM * (farDist - nearDist));
                float fSplitPoint = fLog + (1 - lambda) * fLinear;
                mSplitPoints[i] = fSplitPoint;
            }

            mSplitPoints[splitCount] = farDist;
        }

        public void setSplitPoints(float[] newSplitPoints)
        {
            // Requires at least three boundaries, that is two splits. The caller's array itself is
            // kept, and every adjust factor is reset to zero.
            if (newSplitPoints.Length < 3)
            {
                throw new Exception("Cannot specify less than 2 splits -- PSSMShadowCameraSetup::setSplitPoints");
            }

            mSplitCount = newSplitPoints.Length - 1;
            mSplitPoints = newSplitPoints;
            mOptimalAdjustFactors = new float[mSplitCount];
        }

        public void setOptimalAdjustFactor(int splitIndex, float factor)
        {
            // Only the upper bound is checked here; a negative index fails in the array access
            // instead.
            if (splitIndex >= mOptimalAdjustFactors.Length)
            {
                throw new Exception("Split index out of range -- PSSMShadowCameraSetup::setOptimalAdjustFactor");
            }
            mOptimalAdjustFactors[splitIndex] = factor;
        }

        public float getOptimalAdjustFactor()
        {
            // Reads the cascade index recorded by the latest getShadowMatrix call, which is 0
            // before any call.
            return mOptimalAdjustFactors[ mCurrentIteration ];
        }

        public Matrix getShadowMatrix(ViewState viewState, AABB sceneBound, ref IDirectionalLight dirLight, int iteration)
        {
            Matrix ret = Matrix.Identity;

            // The iteration must lie in 0..SplitCount-1, because the slice reads entries iteration
            // and iteration+1.
            float newNear = mSplitPoints[iteration];
            float newFar = mSplitPoints[iteration + 1];

            // Interior boundaries are widened by the padding so neighbouring slices overlap. For
            // example, points 1, 19.32, 44.27, 100 with padding 2 give iteration 1 the range 17.32
            // to 46.27.
            if (iteration > 0)
            {
                newNear -= mSplitPadding;
            }

            if (iteration < mSplitCount - 1)
            {
                newFar += mSplitPadding;
            }

            mCurrentIteration = iteration;

            Matrix frustum = Math3D.MatrixPerspectiveFovRH(viewState.fovy, viewState.aspect, newNear, newFar);
            // The old inverse view-projection is saved so it can be put back after the light has
            // used this slice's matrix.
            Matrix invVPOld = viewState.invViewProj;

            Matrix t = viewState.view * frustum;
            Matrix.Invert(ref t, out viewState.invViewProj);

            Vector3 direction;
            dirLight.GetDirection(out direction);
            UpdateSceneBound(ref sceneBound, viewState, direction);

            dirLight.UpdateShadowMatrix(viewState, this);

            viewState.invViewProj = invVPOld;
            return ret;
        }

        /// <summary>
        /// These setters replace values without resizing the arrays, so SplitPoints must keep
        /// SplitCount + 1 entries.
        /// </summary>
        public int SplitCount
        {
            get { return mSplitCount; }
            set { mSplitCount = value; }
        }
        public float[] SplitPoints
        {
            get { return mSplitPoints; }
            set { mSplitPoints = value; }
        }
        public float SplitPadding
        {
            get { return mSplitPadding; }
            set { mSplitPadding = value; }
        }

        private int mSplitCount;
        private float[] mSplitPoints;
        private float[] mOptimalAdjustFactors;
        private float mSplitPadding;

        private int mCurrentIteration;
    }
}
