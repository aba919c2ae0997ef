/*
 * Collects timings for profiled items keyed by category and subitem id, creating entries on first
 * use. Callers bracket code with BeginProfileElement and EndProfileElement, and call FrameEnd once
 * per frame. FrameEnd lets each element publish its seven-frame averages, while this class
 * averages whole-frame time over eleven frames. TryGetValue reads the results in milliseconds. It
 * also times one critical section and counts sfx actors.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace com.talrerex.HurricaneXOL.Profile
{
    public class PerformanceProfiler
    {
        private int _curGroup = 1;
        private string _result = string.Empty;
        private string[] _categories = new string[]{"Overview", "AI", "Physics", "Efficenty"};

        /// <summary>
        /// Measures whole-frame time for FrameEnd; element timings use ProfilerElement.Watch
        /// instead, and both are read in TimeSpan ticks.
        /// </summary>
        Stopwatch Watch;

        /// <summary>
        /// Maps a category id to its group, whose own dictionary maps subitem ids to elements.
        /// </summary>
        private Dictionary<int, ProfilerGroup> _profilers = new Dictionary<int, ProfilerGroup>();

        public PerformanceProfiler()
        {
            Watch = Stopwatch.StartNew();
        }

        public void Calculate()
        {
            foreach (var item in _profilers.Values)
            {
                item.Rebuild();
            }
        }

        public int GetCategoriesNum()
        {
            return _profilers.Count;
        }

        /// <summary>
        /// Returns 0 for an unknown category rather than throwing.
        /// </summary>
        public int GetCategoriesElementNum(int category)
        {
            ProfilerGroup group;
            if (_profilers.TryGetValue(category, out group))
            {
                return group.group.Count;
            }
            else
            {
                return 0;
            }
        }

        public string GetCategorieElementString(int category, int subitemid)
        {
            ProfilerGroup group;
            if (_profilers.TryGetValue(category, out group) == false)
                return "";
            ProfilerElement ele;
            if (group.group.TryGetValue(subitemid, out ele) == false)
                return "";

            return ele.ElementName;
        }
        public void Calculate(int category)
        {
            ProfilerGroup group;
            if (_profilers.TryGetValue(category, out group))
            {
                group.Rebuild();
            }
        }

        public void Reset()
        {
            foreach (int category in _profilers.Keys)
            {
                ProfilerGroup group = _profilers[category];
                foreach (int subitem in group.group.Keys)
                {
                    ProfilerElement element = group.group[subitem];
                    element.Reset();
                }
            }
        }

        /// <summary>
        /// The name is stored only when the element is created; later calls with a different name
        /// keep the first one.
        /// </summary>
        public ProfilerElement Init(int category, int subitemid, string ename)
        {
            ProfilerGroup group;
            if (!_profilers.TryGetValue(category, out group))
            {
                group = new ProfilerGroup();
                _profilers.Add(category, group);
            }

            ProfilerElement element;
            if (!group.group.TryGetValue(subitemid, out element))
            {
                element = new ProfilerElement();
                element.ElementName = ename;
                group.group.Add(subitemid, element);
            }

            return element;
        }

        public void BeginProfileElement(int category, int subitemid, string ename)
        {
            ProfilerElement element = Init(category, subitemid, ename);

            element.Begin();
        }

        public void EndProfileElement(int category, int subitemid)
        {
            // The end tick is taken before the lookups so the dictionary work is not charged to
            // the element.
            long tick = ProfilerElement.Watch.Elapsed.Ticks;

            ProfilerGroup group;
            // An End for an id that was never begun is ignored.
            if (!_profilers.TryGetValue(category, out group))
            {
                return;
            }

            ProfilerElement element;
            if (!group.group.TryGetValue(subitemid, out element))
            {
                return;
            }

            element.End(tick);
        }

        public void SafeAddProfileElement(int category, int subitemid)
        {     
        }

        public void SafeEndProfileElement(int category, int subitemid)
        {
        }

        /// <summary>
        /// Returns false and leaves the outputs untouched for unknown ids. Times divide TimeSpan
        /// ticks by 10,000 to get milliseconds. per is the element's per-frame ticks in thousandths
        /// of the averaged frame time: 2 ms of a 16 ms frame gives 125. It stays unchanged until a
        /// frame average exists.
        /// </summary>
        public bool TryGetValue(int category, int item, ref float OnceCallTime, ref float OnceFrameTime, ref float TimesPerFrame, ref float per)
        {
            ProfilerGroup group;

            if (!_profilers.TryGetValue(category, out group))
            {
                return false;
            }

            ProfilerElement element;
            if (!group.group.TryGetValue(item, out element))
            {
                return false;
            }

            float total = 0;
            foreach (var ele in group.group.Values)
            {
                float timeassample = ele.TotalTicks / (ele.TotalSample * 10000f);
                total += timeassample;
            }
            OnceCallTime = element.timeInOnceCall / 10000f;
            OnceFrameTime = element.timeInOnceFrame / 10000f;
            TimesPerFrame = element.timesPerFrame;
            if (_onceframetime != 0)
                per = element.timeInOnceFrame * 1000 / _onceframetime;

            return true;
        }
        public void FrameEnd()
        {
            foreach (int category in _profilers.Keys)
            {
                ProfilerGroup group = _profilers[category];
                foreach (int subitem in group.group.Keys)
                {
                    ProfilerElement element = group.group[subitem];
                    element.FrameEnd();
                }
            }
            // The first call measures from construction, since _lasttick starts at 0 on a watch
            // started there.
            long tick = Watch.Elapsed.Ticks;
            _totaltimes += tick - _lasttick;
            _frametimes++;
            // Every eleven calls the average frame ticks are published and the sums restart.
            if (_frametimes >= 11)
            {
                _onceframetime = _totaltimes / _frametimes;
                _frametimes = 0;
                _totaltimes = 0;
            }
            _lasttick = tick;
        }

        Stopwatch criticalWatch;
        /// <summary>
        /// Needs a prior BeginCriticalProfile, which creates criticalWatch; Result then holds the
        /// formatted elapsed time.
        /// </summary>
        internal void EndCriticalProfile()
        {
            criticalWatch.Stop();
            _result = string.Format("Total elapsed: {0}", criticalWatch.Elapsed);
        }

        internal void BeginCriticalProfile()
        {
            criticalWatch = Stopwatch.StartNew();
        }

        int numActiveSfxActors = 0;
        int drawSfxActors = 0;
        int clipedSfxActors = 0;

        public void ResetSfx()
        {
            numActiveSfxActors = 0;
            drawSfxActors = 0;
            clipedSfxActors = 0;
        }

        public void CountActiveSfxActor()
        {
            numActiveSfxActors++;  
        }

        public void CountClippedSfxActor()
        {
            clipedSfxActors++;
        }

        public void CountDrawSfxActor()
        {
            drawSfxActors++;
        }

        /// <summary>
        /// Formats the active and clipped sfx counters accumulated since the last ResetSfx.
        /// </summary>
        public string ClipInfo
        {
            get
            {
                return string.Format("{0} active sfx actors {1} clipped sfx actors", numActiveSfxActors, clipedSfxActors);
            }
        }

        public static PerformanceProfiler DefaultInstance
        {
            get { return _instance; }
        }
        private static PerformanceProfiler _instance = new PerformanceProfiler();

        public string Result
        {
            get { return _result; }
        }

        long _lasttick = 0;
        int _frametimes = 0;
        long _totaltimes = 0;
        /// <summary>
        /// Average frame length in ticks over the last eleven-frame window, 0 until the first
        /// window completes.
        /// </summary>
        long _onceframetime = 0;
    }
}
