/*
 * Maps int keys to values in one growable array of reusable Element objects. Add appends in any
 * order and marks the array dirty. Find sorts the used range once per batch of adds, then binary
 * searches it. Clear drops the values but keeps the Element objects, so later adds refill them
 * without allocating.
 */
using System;
using System.Collections.Generic;

namespace Engine.Base{
    /// <summary>
    /// Class for sorted hashing without all the GC clogging hashmaps do.
    /// Performance implications: Sorting will always be needed after using
    /// Find. Otherwise expect it to be the high O average B-Search.
    /// </summary>
    public class FastIntMap<T> { // 10-15% better performance of just using BinarySearch.
        //----------------------------------------------------------------------------------
        public int Count{
            get{ return _count; }
        }
        //----------------------------------------------------------------------------------
        public T GetData(int index){
            // The index is a position, not a key: it follows insertion order until a Find sorts
            // the array.
            return _array[index].Data;
        }
        //----------------------------------------------------------------------------------
        public void Add(int key, T data){
            // Growth
            if (_count == _array.Length){
                // The array grows by 10 slots. Only slots from _count up get new Elements, since
                // CopyTo then puts the existing ones back in the first _count slots.
                Element<T>[] newArray = new Element<T>[_array.Length + 10];
                for (int i = _count; i < newArray.Length; ++i){
                    newArray[i] = new Element<T>();
                }
                _array.CopyTo(newArray, 0);
                _array = newArray;
            }

            // This fills the Element already sitting in the slot rather than allocating one.
            _array[_count].Key = key;
            _array[_count].Data = data;
            _count++;

            _dirty = true;
        }
        //----------------------------------------------------------------------------------
        public bool Find( int key, ref T data ){
            // Sorting is skipped unless an Add happened since the last sort, so repeated Finds
            // cost only the search.
            Sort();

            // One reused probe element avoids an allocation per lookup; CompareTo reads only Key.
            _searchKey.Key = key;
            // With duplicate keys, any one of the matching entries may be returned.
            int index = Array.BinarySearch<Element<T>>(_array, 0, _count, _searchKey);
            if (index < 0){
                return false;
            }
            data = _array[index].Data;
            return true;
        }
        //----------------------------------------------------------------------------------
        void Sort(){
            if (!_dirty){
                return;
            }
            Array.Sort<Element<T>>(_array, 0, _count);
            _dirty = false;
        }
        //----------------------------------------------------------------------------------
        public void Clear(){
            for (int i = 0; i < _count; ++i) {
                _array[i].Data = default(T);
            }
            _count = 0;
        }
        //----------------------------------------------------------------------------------
        Element<T>[] _array = new Element<T>[0];
        Element<T> _searchKey = new Element<T>();
        //----------------------------------------------------------------------------------
        class Element<T2>: IComparable<Element<T2>>{
            //------------------------------------------------------------------------------
            public int Key;
            public T2 Data;
            //------------------------------------------------------------------------------
            public int CompareTo(Element<T2> other) {
                return Key.CompareTo(other.Key);
            }
            //------------------------------------------------------------------------------
        }

        int _count;
        bool _dirty;
        //----------------------------------------------------------------------------------
    }
}
