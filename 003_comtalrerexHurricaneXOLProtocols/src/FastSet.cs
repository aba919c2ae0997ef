/*
 * Keeps a growable set of boolean flags addressed by integer id, packed into a list of Flag64
 * words. For each id, id >> 6 picks the word and id & 63 picks the bit inside it. Reading an id
 * past the list returns false and does not grow it. Writing first grows the list through
 * PrepareSets. Clear resets every bit in place, and CopyFrom rebuilds this set as a copy of
 * another.
 */
using System.Collections.Generic;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public class FastSet
    {
        /// <summary>
        /// Word i holds ids 64*i to 64*i+63. The list only grows; Clear resets bits but keeps its
        /// length.
        /// </summary>
        private List<Flag64> _flags = new List<Flag64>();
        public void CopyFrom(FastSet set)
        {
            _flags.Clear();
            foreach (Flag64 flag in set._flags)
            {
                // New Flag64 objects are built from High and Low, so the copy shares no word
                // objects with the source set.
                Flag64 newFlag = new Flag64();
                newFlag.Init(flag.High, flag.Low);
                _flags.Add(newFlag);
            }
        }
        public FastSet(int startCapacity)
        {
            // Starts with one word, so ids 0 to 63 can be set without growing the list.
            _flags.Add(new Flag64());
            Clear();
        }

        #region Accessors
        /// <summary>
        /// Accepts an ID for test / setting flags of type boolean
        /// </summary>
        public bool this[int id]
        {
            get
            {
                // For id 130, index is 2 and innerIndex is 2, so bit 2 of the third word is read.
                int index = id >> 6;
                int innerIndex = id & 63;

                // Ids past the allocated words count as unset instead of throwing, and a read
                // never allocates.
                if (index >= _flags.Count)
                    return false;

                Flag64 flag = _flags[index];
                if (null == flag)
                    return false;

                return flag.IsFlagEnabled(innerIndex);
            }
            set
            {
                // Must run before indexing: it appends empty words up to and including the word
                // for id, so _flags[index] below exists.
                PrepareSets(id);
               
                int index = id >> 6;
                int innerIndex = id & 63;

                
                Flag64 flag = _flags[index];
                flag.SetFlag(innerIndex, value);
            }
        }
        #endregion

        /// <summary>
        /// is mostly useful against single element requests
        /// it clears currently active flags
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < _flags.Count; i++)
            {
                _flags[i].SetAllFlag(false);
            }
        }


        
        private void PrepareSets(int id)
        {
            int index = id >> 6;
            if (index >= _flags.Count)
            {
                // For id 200 with one word, index is 3, so three words are added and Count becomes
                // 4.
                for (int i = _flags.Count; i < index + 1; i++)
                    _flags.Add(new Flag64());
            }
        }

    }
}
