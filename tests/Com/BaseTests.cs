/*
 * Tests for the engine's base utilities: lookup-table trigonometry and seeded random numbers,
 * growable lists, int and uint maps, object pools and arenas, ID-keyed lists, bit flags, unique
 * IDs, update tasks and pad key state. Each test builds its own containers, except FastFunctions,
 * which is a shared singleton. Its Rebuild reseeds tables that every other caller reads. The
 * containers are driven through add, find, remove and clear, so the tests pin down ordering after
 * removal and what a clear leaves behind.
 */
using System;
using Engine.Base;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.Com
{
    public class BaseTests
    {
        [Fact]
        public void E2_FastFunctions_TablesAtan2AndRandom()
        {
            // FastFunctions.Instance is shared, so the Rebuild(7) calls below reseed the same
            // tables that every other user of the instance reads.
            FastFunctions f = FastFunctions.Instance;
            // Table lookups are checked only to two decimals: sin(π/6) = 0.5, cos(π/3) = 0.5 and
            // tan(π/4) = 1. The negative angle checks that sine keeps its odd symmetry.
            Assert.Equal(0.5f, f.FastSin(MathHelper.Pi / 6), 2);
            Assert.Equal(0.5f, f.FastCos(MathHelper.Pi / 3), 2);
            Assert.Equal(1f, f.FastTan(MathHelper.PiOver4), 2);
            Assert.Equal(-0.5f, f.FastSin(-MathHelper.Pi / 6), 2);
            // (1,1) must give π/4 and (-1,-1) must give -3π/4, so the result follows the quadrant
            // of both arguments rather than only their ratio. The (0,0) case must be exactly 0,
            // not NaN.
            Assert.Equal(MathHelper.PiOver4, FastFunctions.FastAtan2(1, 1), 2);
            Assert.Equal(-3 * MathHelper.PiOver4, FastFunctions.FastAtan2(-1, -1), 2);
            Assert.Equal(0f, FastFunctions.FastAtan2(0, 0));

            // FastRand(123) is read after one Rebuild(7) and again after a second one, and both
            // values must match, so the seed alone fixes the table. The unseeded FastRand in
            // between must stay in [0, 1].
            f.Rebuild(7);
            float bySeed = f.FastRand(123);
            float r = f.FastRand();
            Assert.InRange(r, 0f, 1f);
            f.Rebuild(7);
            Assert.Equal(bySeed, f.FastRand(123));
            // A negative index must read the same entry as its absolute value, so -5 and 5 give
            // the same number.
            Assert.Equal(f.FastRand(5), f.FastRand(-5));
            // A sigma of 0 must give exactly 0, and a sigma of 2 must still give a real number.
            Assert.Equal(0f, f.NRandf(0));
            Assert.False(float.IsNaN(f.NRandf(2)));
            float sum = 0;
            // 20000 draws keep the sample mean of |NRandf(1)| steady enough to land inside the ±5%
            // window checked below.
            for (int i = 0; i < 20000; i++)
                sum += Math.Abs(f.NRandf(1));
            Assert.InRange(sum / 20000, 0.95f, 1.05f); // the mean distance from zero is sigma
        }

        [Fact]
        public void E3_FastList_AddContainsRemoveAndGrow()
        {
            var list = new FastList<string>(1, 2);
            list.Add("a");
            list.Add("b");
            list.Add("c");
            Assert.Equal(3, list.Count);
            // Removing "a" from slot 0 moves the last element "c" into the hole instead of
            // shifting "b" down. The order is therefore not kept and Data[0] becomes "c".
            list.Remove("a");
            Assert.Equal(2, list.Count);
            Assert.Equal("c", list.Data[0]);
            Assert.False(list.Contains("a"));
            // Clear resets Count and also nulls the used slots of Data, so the list holds no
            // references to the cleared items.
            list.Clear();
            Assert.Equal(0, list.Count);
            Assert.Null(list.Data[0]);
        }

        [Fact]
        public void FastIntMap_FindsAfterUnsortedAdds()
        {
            var map = new FastIntMap<string>();
            // Keys arrive in descending order (60, 57, …, 3), so Find must not depend on the adds
            // being sorted. 31 is not a multiple of 3 and misses until it is added late, after
            // lookups have already been made.
            for (int i = 20; i > 0; i--)
                map.Add(i * 3, "v" + i * 3);
            string found = null;
            Assert.True(map.Find(30, ref found));
            Assert.Equal("v30", found);
            Assert.False(map.Find(31, ref found));
            map.Add(31, "late");
            Assert.True(map.Find(31, ref found));
            Assert.Equal("late", found);
            map.Clear();
            Assert.Equal(0, map.Count);
            Assert.False(map.Find(30, ref found));
        }

        [Fact]
        public void FastUIntMap_CacheSpillsIntoSortedArray()
        {
            // The argument 2 is the number of entries the unsorted cache holds before an Add
            // spills them into the sorted array.
            var map = new FastUIntMap<int>(2);
            map.Add(50, 5);
            map.Add(10, 1);
            Assert.Equal(2, map.Count);
            map.Add(30, 3); // cache full: 50 and 10 move to the sorted array
            Assert.Equal(3, map.Count);
            int value = 0;
            Assert.True(map.Find(10, ref value));
            Assert.Equal(1, value);
            // GetData indexes the sorted part first, in key order (10→1, then 50→5), and then the
            // cache (30→3). Indices are therefore not in key order across the two parts.
            Assert.Equal(1, map.GetData(0)); // sorted part first
            Assert.Equal(5, map.GetData(1));
            Assert.Equal(3, map.GetData(2)); // then the cache
            Assert.True(map.Find(30, ref value));
            Assert.Equal(3, value);
            // 20 falls between the sorted keys 10 and 50 and is not in the cache, so the search
            // misses in both parts.
            Assert.False(map.Find(20, ref value));
            map.Clear();
            Assert.Equal(0, map.Count);
        }

        [Fact]
        public void ObjectPool_AndArena_ReuseObjects()
        {
            var pool = new ObjectPool<object>(1);
            object a = new object(), b = new object();
            // The pool returns objects last-in, first-out: b is put in last and comes out first.
            pool.PutObject(a);
            pool.PutObject(b);
            object got = null;
            pool.GetObject(ref got);
            Assert.Same(b, got);
            pool.GetObject(ref got);
            Assert.Same(a, got);
            pool.GetObject(ref got); // empty pool leaves the reference alone
            Assert.Same(a, got);

            // The arena creates objects as they are requested. Reset only rewinds the usage count,
            // so the next GetObject hands back the first instance again, and objects handed out
            // earlier stay reachable through GetUsedObject.
            var arena = new ObjectAreana<object>(1, 4);
            object first = arena.GetObject();
            object second = arena.GetObject();
            Assert.NotSame(first, second);
            Assert.Equal(2, arena.CurrentUsage);
            arena.Reset();
            Assert.Same(first, arena.GetObject());
            Assert.Same(second, arena.GetUsedObject(1));
        }

        /// <summary>
        /// Item counts its Release calls so the tests can check when a list releases an object on
        /// removal or on Clear.
        /// </summary>
        public class Item : IDSortedObject
        {
            public int Released;
            public override void Release() { Released++; }
        }

        [Fact]
        public void IDObjectList_AddRemoveFindById()
        {
            var list = new IDObjectList<Item>(1);
            Item found = null;
            Assert.False(list.GetObjectByID(0, ref found)); // nothing added yet
            Item a = list.AddObject();
            Item b = list.AddObject();
            Assert.Equal(2, list.Count);
            Assert.True(list.GetObjectByID(b.ID, ref found));
            Assert.Same(b, found);
            int idA = a.ID;
            // Removing by ID must call Release exactly once, and the ID must no longer resolve. ID
            // 99 was never issued, so it misses too. b then moves to index 0.
            list.RemoveObjectByID(idA);
            Assert.Equal(1, a.Released);
            Assert.False(list.GetObjectByID(idA, ref found));
            Assert.False(list.GetObjectByID(99, ref found));
            Assert.Same(b, list[0]);
            // Clear must release every remaining object, so b's count rises to 1.
            list.Clear();
            Assert.Equal(0, list.Count);
            Assert.Equal(1, b.Released);
        }

        [Fact]
        public void IDSortedObjectList_KeepsOrderOfAddingAfterRemoval()
        {
            var list = new IDSortedObjectList<Item>(2);
            Item a = list.AddObject();
            Item b = list.AddObject();
            Item c = list.AddObject();
            // Removing index 0 and then adding d keeps the survivors in adding order b, c, d, with
            // d at the end rather than in the freed slot. Removing c by ID leaves b, d.
            list.RemoveObject(0);
            Item d = list.AddObject();
            Assert.Equal(3, list.Count);
            Assert.Same(b, list[0]);
            Assert.Same(c, list[1]);
            Assert.Same(d, list[2]);
            list.RemoveObjectByID(c.ID);
            Assert.Same(b, list[0]);
            Assert.Same(d, list[1]);
        }

        [Fact]
        public void E4_Flags_SetClearTestAllRawAndInit()
        {
            var f32 = new Flag32();
            // Setting bits 1 and 3, clearing bit 1 and clearing bit 5, which was never set, leaves
            // only bit 3, so Data is 1 << 3 = 8.
            f32.SetFlag(1, true);
            f32.SetFlag(3, true);
            f32.SetFlag(1, false);
            f32.SetFlag(5, false);
            Assert.Equal(8u, f32.Data);
            Assert.True(f32.IsFlagEnabled(3));
            f32.SetAllFlag(true);
            Assert.Equal(uint.MaxValue, f32.Data);
            // Init takes a raw word. 2 has only bit 1 set, so flag 1 must read as enabled.
            f32.Init(2);
            Assert.True(f32.IsFlagEnabled(1));

            var f64 = new Flag64();
            // Flag64 spreads its bits over two 32-bit halves. Bit 40 lands in High as 1 << (40 −
            // 32) = 256, and bit 0 lands in Low as 1. Bit 8 of Low stays clear.
            f64.SetFlag(40, true);
            f64.SetFlag(0, true);
            Assert.Equal(256u, f64.High);
            Assert.Equal(1u, f64.Low);
            Assert.True(f64.IsFlagEnabled(40));
            Assert.False(f64.IsFlagEnabled(8));
            f64.SetFlag(40, false);
            Assert.Equal(0u, f64.High);
            f64.SetAllFlag(true);
            Assert.True(f64.IsFlagEnabled(63));
            // Init takes High first and Low second: Init(1, 0) enables flag 32 and leaves flag 0
            // off.
            f64.Init(1, 0);
            Assert.True(f64.IsFlagEnabled(32));
            Assert.False(f64.IsFlagEnabled(0));
            // Index 64 lies past both halves, and the test expects IndexOutOfRangeException rather
            // than a silent no-op.
            Assert.Throws<IndexOutOfRangeException>(() => f64.SetFlag(64, true));
        }

        [Fact]
        public void E5_UniqueObjects_GetDistinctIds()
        {
            // Two objects of different types must still get different unique IDs.
            // VertexElementArray keeps the given array in data, and GetStringHash must give the
            // same hash for equal strings.
            var a = new UniqueObject();
            var b = new VertexElementArray(new VertexElement[2]);
            Assert.NotEqual(a.GetUniqueID(), b.GetUniqueID());
            Assert.Equal(2, b.data.Length);
            Assert.Equal(Utility.GetStringHash("pelvis"), Utility.GetStringHash("pelvis"));
        }

        [Fact]
        public void E12_UpdateTask_RunsItsCallback_AndKeyStateResets()
        {
            var task = new UpdateTask();
            // With no excute delegate set, DoExecute must return without doing anything. Once the
            // delegate is set, the time step and the view state are passed through unchanged.
            task.DoExecute(1f, null); // nothing set: nothing happens
            float seen = 0;
            var view = new ViewState();
            ViewState seenView = null;
            task.excute = (dt, vs) => { seen = dt; seenView = vs; };
            task.DoExecute(0.25f, view);
            Assert.Equal(0.25f, seen);
            Assert.Same(view, seenView);

            // Reset must clear all three flags, both timers and the repeat count.
            var state = new VirtualPadKeyState { Pressed = true, Pressing = true, Released = true, HoldMs = 3, ReleaseMs = 4, RepeatCount = 2 };
            state.Reset();
            Assert.False(state.Pressed || state.Pressing || state.Released);
            Assert.Equal(0f, state.HoldMs + state.ReleaseMs);
            Assert.Equal(0, state.RepeatCount);
        }
    }
}
