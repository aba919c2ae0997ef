/*
 * Tests for PerformanceProfiler. Named elements, keyed by category and element, are timed between
 * Begin and End calls, and FrameEnd accumulates frames. Values are published after seven frames
 * and the per-frame average after eleven. Reset clears the accumulated values but keeps the
 * elements. The second test checks the critical-section timer text and the sfx actor counters.
 */
using System.Threading;
using com.talrerex.HurricaneXOL.Profile;
using Xunit;

namespace Tests.Com
{
    public class ProfilerTests
    {
        [Fact]
        public void E11_PerformanceProfiler_AveragesOverSevenAndElevenFrames()
        {
            var p = new PerformanceProfiler();
            float call = -1, frame = -1, times = -1, per = -1;
            for (int i = 0; i < 11; i++)
            {
                // Each frame times element (1,2) twice, with about 2 ms of sleep the first time.
                // Beginning it again under a new name keeps the first name, "draw". Ending an
                // element that was never begun must be ignored.
                p.BeginProfileElement(1, 2, "draw");
                Thread.Sleep(2);
                p.EndProfileElement(1, 2);
                p.BeginProfileElement(1, 2, "renamed");
                p.EndProfileElement(1, 2);
                p.EndProfileElement(4, 4); // never begun: ignored
                p.FrameEnd();
                if (i == 5)
                {
                    Assert.True(p.TryGetValue(1, 2, ref call, ref frame, ref times, ref per));
                    Assert.Equal(0f, times); // nothing published before the seventh frame
                    Assert.Equal(-1f, per);
                }
                if (i == 6)
                {
                    // By the seventh frame two calls per frame are published, the frame time
                    // includes the 2 ms sleep, and the per-frame average is still unset.
                    Assert.True(p.TryGetValue(1, 2, ref call, ref frame, ref times, ref per));
                    Assert.Equal(2f, times);
                    Assert.InRange(frame, 2f, 100f);
                    Assert.InRange(call, 0.9f, 50f);
                    Assert.Equal(-1f, per); // the frame average comes after eleven frames
                }
            }
            // After eleven frames the per-frame average is published. An unknown element or an
            // unknown category returns false.
            Assert.True(p.TryGetValue(1, 2, ref call, ref frame, ref times, ref per));
            Assert.InRange(per, 1f, 1000f);
            Assert.False(p.TryGetValue(1, 3, ref call, ref frame, ref times, ref per));
            Assert.False(p.TryGetValue(9, 2, ref call, ref frame, ref times, ref per));

            Assert.Equal(1, p.GetCategoriesNum());
            Assert.Equal(1, p.GetCategoriesElementNum(1));
            Assert.Equal(0, p.GetCategoriesElementNum(9));
            Assert.Equal("draw", p.GetCategorieElementString(1, 2));
            // An unknown element gives an empty name. Calculate, with or without a category, only
            // needs to run without throwing.
            Assert.Equal("", p.GetCategorieElementString(1, 3));
            p.Calculate();
            p.Calculate(1);

            // After Reset, eight empty frames publish zeros for the element, which still exists.
            p.Reset();
            for (int i = 0; i < 8; i++)
                p.FrameEnd();
            Assert.True(p.TryGetValue(1, 2, ref call, ref frame, ref times, ref per));
            Assert.Equal(0f, times);
            Assert.Equal(0f, frame);
        }

        [Fact]
        public void CriticalSectionAndSfxCounters()
        {
            var p = new PerformanceProfiler();
            p.BeginCriticalProfile();
            p.EndCriticalProfile();
            // Result shows the elapsed time since BeginCriticalProfile. An immediate End keeps it
            // under one second.
            Assert.StartsWith("Total elapsed: 00:00:00", p.Result);

            // ClipInfo reports the active and clipped counts only; the draw counter does not
            // appear in it. ResetSfx zeroes both counts.
            p.CountActiveSfxActor();
            p.CountActiveSfxActor();
            p.CountClippedSfxActor();
            p.CountDrawSfxActor();
            Assert.Equal("2 active sfx actors 1 clipped sfx actors", p.ClipInfo);
            p.ResetSfx();
            Assert.Equal("0 active sfx actors 0 clipped sfx actors", p.ClipInfo);
        }
    }
}
