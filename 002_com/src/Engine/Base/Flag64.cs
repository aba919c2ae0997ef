/*
 * Stores 32 or 64 boolean flags packed into unsigned words, using a shared table of single-bit
 * masks that either class's constructor builds on first use. Flag64 keeps indices 0 to 31 in the
 * low word and 32 to 63 in the high word. The raw words can be read out and restored with Init.
 */
namespace Engine.Base
{
    public class Flag32
    {
        private uint _flagLow;

        public Flag32()
        {
            Flag64.Flag64Init();
        }

        public void SetAllFlag(bool enabled)
        {
            _flagLow = enabled ? uint.MaxValue : 0;
        }

        public void SetFlag(int index, bool enabled)
        {
            // Clearing subtracts only a bit that is set: with flags 10 and index 1, 10 - (10 & 2)
            // leaves 8, while an unset bit subtracts 0. Indices outside 0 to 31 throw from the
            // mask table.
            _flagLow = enabled ? _flagLow | Flag64.bitFlags[index] : _flagLow - (_flagLow & Flag64.bitFlags[index]);
        }

        public bool IsFlagEnabled(int index)
        {
            return (_flagLow & Flag64.bitFlags[index]) != 0;
        }

        public uint Data
        {
            get
            {
                return _flagLow;
            }
        }

        public void Init(uint data)
        {
            _flagLow = data;
        }
    }

    public class Flag64
    {
        /// <summary>
        /// Entry i holds the single bit i; doubling in the loop yields 1, 2, 4 and so on up to
        /// 2^31.
        /// </summary>
        public static uint[] bitFlags;

        private uint _flagHigh;
        private uint _flagLow;

        public Flag64()
        {
            Flag64Init();
        }

        public static void Flag64Init()
        {
            if (bitFlags == null)
            {
                bitFlags = new uint[32];
                uint flags = 1;
                for (int i = 0; i < bitFlags.Length; ++i, flags += flags)
                {
                    bitFlags[i] = flags;
                }
            }
        }

        public void SetAllFlag(bool enabled)
        {
            _flagHigh = enabled ? uint.MaxValue : 0;
            _flagLow = enabled ? uint.MaxValue : 0;
        }

        public void SetFlag(int index, bool enabled)
        {
            if (index < 32)
            {
                _flagLow = enabled ? _flagLow | bitFlags[index] : _flagLow - (_flagLow & bitFlags[index]);
            }
            else
            {
                // Index 40 uses mask entry 8 in the high word; indices above 63 or below 0 throw.
                _flagHigh = enabled ? _flagHigh | bitFlags[index - 32] : _flagHigh - (_flagHigh & bitFlags[index - 32]);
            }            
        }

        public bool IsFlagEnabled(int index)
        {
            if (index < 32)
            {
                return (_flagLow & bitFlags[index]) != 0;
            }
            else
            {
                return (_flagHigh & bitFlags[index - 32]) != 0;
            }
        }

        public uint High
        {
            get
            {
                return _flagHigh;
            }
        }

        public uint Low
        {
            get
            {
                return _flagLow;
            }
        }

        public void Init(uint high, uint low)
        {
            _flagHigh = high;
            _flagLow = low;
        }
    }
}
