/*
 * Accumulates ticks and call counts for one profiled item, and every seven frames turns them into
 * per-call time, per-frame time and calls per frame. All instances read one shared static
 * Stopwatch in TimeSpan ticks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace com.talrerex.HurricaneXOL.Profile
{
    public class ProfilerElement : IComparer<ProfilerElement>
    {
        /// <summary>
        /// Started by the first element constructed; PerformanceProfiler.EndProfileElement also
        /// reads it for end ticks.
        /// </summary>
        public static Stopwatch Watch = new Stopwatch();
        public int TotalSample = 1;
        public long TotalTicks = 0;
        public string ElementName = "";
        public int Group = 0;
        public int frames = 1;
        public long timeInOnceCall = 0;
        public long timeInOnceFrame = 0;
        public int timesPerFrame = 0;
        public ProfilerElement()
        {
            if (Watch.IsRunning == false)
            {
                Watch.Start();
            }
        }

        public int Compare(ProfilerElement x, ProfilerElement y)
        {
            return x.TotalTicks.CompareTo(y.TotalTicks);
        }

        internal void Reset()
        {
            TotalTicks = 0;
            TotalSample = 0;
            frames = 0;
        }
        private long starttick =0;
        public void Begin()
        {
            starttick = Watch.Elapsed.Ticks;
        }

        public void End(long endtick)
        {
            TotalSample ++;
            TotalTicks +=  endtick - starttick;
        }

        public void FrameEnd()
        {
            // frames is incremented after the check, so each published window covers seven calls;
            // integer division turns 10 calls over 7 frames into 1 per frame.
            if (frames == 7)
            {
                if (TotalSample != 0)
                {
                    timeInOnceCall = TotalTicks / TotalSample;
                }
                timeInOnceFrame = TotalTicks / frames;
                timesPerFrame = TotalSample / frames;

                TotalSample = 0;
                TotalTicks = 0;
                frames = 0;
            }
            frames++;
        }
    }
}
