/*
 * Produces shader constants for separable Gaussian blur and 4x4 downsampling: tap weights,
 * matching texture-coordinate offsets, and sixteen centered sample offsets.
 */
using System;
using Microsoft.Xna.Framework;
using System.Diagnostics;

namespace com.talrerex.HurricaneXOL.Base
{
    public class GaussianBlur
    {
        public static readonly int GaussianFilterSize = 7;
        public static readonly float GaussianMultiplier = 1.0f;

        public static float GaussianDistribution(float x, float y, float rho)
        {
            // The constant factor cancels in CalGaussianWeights, which rescales the weights by
            // their sum.
            float g = 1.0f / (float)Math.Sqrt(2.0f * MathHelper.Pi * rho * rho);
            g *= (float)Math.Exp(-(x * x + y * y) / (2 * rho * rho));

            return g;
        }

        /// <summary>
        /// Count must be odd and the array must hold count entries. Index 0 is the center, 1 to
        /// count/2 are distances counting up from 1, and the rest mirror them: for count 7, entries
        /// 4, 5 and 6 copy entries 1, 2 and 3. The final scaling makes all weights sum to
        /// fMultiplier.
        /// </summary>
        public static void CalGaussianWeights(Vector4[] weights, float fDeviation, float fMultiplier, int count)
        {
            Debug.Assert(count % 2 == 1);
            int i = 0;

            float fWeight = GaussianDistribution(0, 0, fDeviation);

            weights[0].X = weights[0].Y = weights[0].Z = weights[0].W = fWeight;
            int colors = count / 2 + 1;
            float totalWeight = fWeight;

            for (i = 1; i < colors; i++)
            {
                fWeight = GaussianDistribution(i, 0, fDeviation);

                weights[i].X = weights[i].Y = weights[i].Z = weights[i].W = fWeight;
                totalWeight += fWeight;
            }
            for (i = colors; i < count; i++)
            {
                weights[i] = weights[i + 1 - colors];
                totalWeight += weights[i].X;
            }

            fMultiplier = fMultiplier / totalWeight;

            for (i = 0; i < count; i++)
            {
                weights[i] *= fMultiplier;
            }
        }

        /// <summary>
        /// Uses the same layout as the weights, in texels of 1/texSize: with texSize 512 and count
        /// 7 the offsets are 0, 1/512, 2/512 and 3/512, then their negatives.
        /// </summary>
        public static void CalGaussianOffsets(int texSize, float[] offsets, int count)
        {
            int i = 0;

            float offsetScale = 1.0f / texSize;

            offsets[0] = 0;
            int colors = count / 2 + 1;

            for (i = 1; i < colors; i++)
            {
                offsets[i] = i * offsetScale;
            }

            for (i = colors; i < count; i++)
            {
                offsets[i] = -offsets[i + 1 - colors];
            }
        }

        public static void CalDownScale4x4Offsets(int width, int height, Vector4[] avSampleOffsets)
        {
            float tu = 1.0f / width;
            float tv = 1.0f / height;

            int index = 0;
            // Steps of x - 1.5 give -1.5, -0.5, 0.5 and 1.5 texels, centering the sixteen taps;
            // the array needs sixteen entries.
            for (int y = 0; y < 4; y++)
            {
                for (int x = 0; x < 4; x++)
                {

                    avSampleOffsets[index].X = (x - 1.5f) * tu;
                    avSampleOffsets[index].Y = (y - 1.5f) * tv;
                    avSampleOffsets[index].Z = 0;
                    avSampleOffsets[index].W = 0;

                    index++;
                }
            }
        }
    }
}
