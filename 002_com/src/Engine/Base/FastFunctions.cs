/*
 * Provides table-driven sine, cosine and tangent at tenth-of-a-degree steps, an approximate atan2,
 * and cheap random floats from a pre-generated 4096-entry table, all through one shared instance.
 * The private constructor fills every table once. Rebuild refills only the random table from a new
 * seed. NRandf draws from both that table and _rand.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Engine.Base {
    //=========================================================================
    /// <summary>
    /// Fast function implementations using look-up tables to improve performance.
    /// </summary>
    public class FastFunctions{
        //---------------------------------------------------------------------
        private FastFunctions() {
            GenValues();

            // The look up functions are generated with arrays
            // We will only use 0.1 precision
            for (int i = 0; i < 7200; i++) {
                // Two full turns are stored, with entries i and i+3600 matching, so a negative
                // remainder plus 3600 stays in range.
                float rads = MathHelper.ToRadians((i % 3600) * 0.1f);

                SinTable[i] = (float)Math.Sin(rads);
                CosTable[i] = (float)Math.Cos(rads);
                TanTable[i] = (float)Math.Tan(rads);
            }
        }
        //---------------------------------------------------------------------
        public float FastSin(float theta){
            // The cast truncates toward zero to tenths of a degree: -pi/2 gives -900.
            int thetaTruncated = (int)(MathHelper.ToDegrees(theta) * 10);

            // The remainder keeps its sign, so it lies in -3599..3599 and the index in 1..7199;
            // -900 reads entry 2700, which holds sin(270°) = -1.
            return SinTable[thetaTruncated % 3600 + 3600];
        }
        //---------------------------------------------------------------------
        public float FastCos(float theta) {
            int thetaTruncated = (int)(MathHelper.ToDegrees(theta) * 10);

            return CosTable[thetaTruncated % 3600 + 3600];
        }
        //---------------------------------------------------------------------
        public float FastTan(float theta) {
            int thetaTruncated = (int)(MathHelper.ToDegrees(theta) * 10);

            return TanTable[thetaTruncated % 3600 + 3600];
        }
        //---------------------------------------------------------------------
        // Fast atan2 algorithm from www.dspguru.com
        public static float FastAtan2(float y, float x) {
            // This avoids a 0/0 division in the x >= 0 branch.
            if (y == 0 && x == 0) {
                return 0;
            }
            float abs_y, angle, r2, coeff_1, coeff_2, result;
            coeff_1 = (float)(Math.PI / 4.0f);
            coeff_2 = 3 * coeff_1;
            abs_y = Math.Abs(y);
            if (x >= 0){
                // In the right half, r2 runs from -1 on the +y axis to 1 on the +x axis, so angle
                // falls linearly from pi/2 to 0; (1,1) gives r2 = 0 and pi/4.
                r2 = (x - abs_y) / (x + abs_y);
                angle = coeff_1 - coeff_1 * r2;
            } else {
                // In the left half, r2 is 0 at x = -|y|, giving 3pi/4, and nears -1 as x grows
                // more negative, giving an angle near pi.
                r2 = (x + abs_y) / (abs_y - x);
                angle = coeff_2 - coeff_1 * r2;
            }
            if (y < 0){
                result = -angle;
            }else{
                result = angle;
            }
            return result;
        }
        //---------------------------------------------------------------------
        public static FastFunctions Instance{
            get{ return _instance; }
        }
        //---------------------------------------------------------------------
        static FastFunctions _instance = new FastFunctions();
        //---------------------------------------------------------------------
        public void Rebuild(int seed){
            // The table contents then repeat for a given seed, but _randIndex keeps its position,
            // and references taken earlier from Rand still hold the old generator.
            _rand = new Random(seed);

            GenValues();
        }
        //---------------------------------------------------------------------
        Random _rand = new Random(Environment.TickCount);

        int _randIndex;
        float[] _randValues = new float[4096];

        private void GenValues() {
            // Create the values
            for (int i = 0; i < _randValues.Length; ++i){
                _randValues[i] = (float)_rand.NextDouble();
            }
        }

        public Random Rand{
            get{return _rand;}
        }
        public float FastRand() {
            // The index advances before the read, so after entry 4095 it wraps back to 0.
            _randIndex = (_randIndex + 1) % _randValues.Length;

            return _randValues[_randIndex];
        }

        // Used to get the same value regardless of sequence
        public float FastRand(int seed) {
            // The same seed always gives the same value: seeds 5, -5 and 4101 all read entry 5.
            return _randValues[Math.Abs(seed)%_randValues.Length];
        }

        ///////////////////////////////////////////////////////////////////////
        // Normally distributed random number generator with sigma standard deviation
        public float NRandf(float sigma) {
            if (sigma == 0) return 0;
            float x;
            do {
                // This is rejection sampling: x is exponential, from -log of a table value, and is
                // kept with probability exp(-(x-1)^2/2), which leaves x half-normal.
                x = -(float)Math.Log(Instance.FastRand());
            } while (_rand.NextDouble() > Math.Exp(-(x - 1) * (x - 1) * 0.5f));
            // One random bit picks the sign, and sigma times a fixed factor scales the result.
            if ((_rand.Next() & 1) > 0)
                return x * sigma * 1.2539185f;
            else
                return -x * sigma * 1.2539185f;
        }
        //---------------------------------------------------------------------
        // Look up tables for FastSin, FastCos, FastTan
        float[] SinTable = new float[7200];
        float[] CosTable = new float[7200];
        float[] TanTable = new float[7200];
        //---------------------------------------------------------------------
    }
}
