/*
 * Groups profiler elements by integer key, and Rebuild sums their TotalTicks into TotalMs.
 */
using System.Collections.Generic;

namespace com.talrerex.HurricaneXOL.Profile
{
    public class ProfilerGroup
    {
        public Dictionary<int, ProfilerElement> group = new Dictionary<int,ProfilerElement>();
        /// <summary>
        /// Starts at 1 until the first Rebuild; a Rebuild over an empty group leaves it at 0.
        /// </summary>
        public float TotalMs = 1;

        public void Rebuild()
        {
            TotalMs = 0.0f;
            foreach (ProfilerElement pe in group.Values)
            {
                TotalMs += pe.TotalTicks;
            }
        }
    }
}
