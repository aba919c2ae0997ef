/*
 * Maps ulong keys to values using two stores: a fixed-size, never-sorted cache that takes every
 * Add, and a growable array that is sorted lazily and binary searched. When the cache is full, Add
 * first moves all its entries into the array, marking it dirty, then starts the cache again from
 * slot 0. Find sorts the array if needed and searches it, and only on a miss scans the cache
 * linearly. Count and GetData treat the array followed by the cache as one sequence.
 */
using System;
using System.Collections.Generic;

namespace Engine.Base {
    //======================================================================================
    /// <summary>
    /// Class for fast hashing without sorting.
    /// Performance implications: Sorting will always be needed after using
    /// Find. Otherwise expect it to be the high O average B-Search.
    /// </summary>
    public class FastUIntMap<T> { // Good performance boost over standard hashmap if you know you can preconstruct and can sort.
        //----------------------------------------------------------------------------------
        public FastUIntMap( int sortCache ) {
            // The cache Elements are created once here and reused; sortCache sets how many adds
            // fit before a flush.
            _cache = new Element<T>[sortCache];
            for (int i = 0; i < _cache.Length; ++i){
                _cache[i] = new Element<T>();
            }
            _cacheUsage = 0;
        }
        //----------------------------------------------------------------------------------
        public int Count {
            get {
                return _count + _cacheUsage;
            }
        }
        //----------------------------------------------------------------------------------
        public T GetData(int index){
            if (index < _count){
                return _array[index].Data; // Not the best access pattern but oh well.
            } else {
                // Indexes past the array continue into the cache: with 3 entries in the array,
                // index 4 reads cache slot 1.
                return _cache[index - _count].Data;
            }
        }
        //----------------------------------------------------------------------------------
        public void Add(ulong key, T data){
            // Growth
            if (_cache.Length <= _cacheUsage){
                // With sortCache 4, the fifth Add copies the first four entries into the array and
                // resets the cache, then stores itself in cache slot 0, so Count is 5.
                for (int i = 0; i < _cacheUsage; ++i) {
                    // _Add copies Key and Data into the array's own Element, so the cache slot can
                    // be overwritten right after.
                    _Add(_cache[i].Key, _cache[i].Data);
                }
                _cacheUsage = 0;
            }

            _cache[_cacheUsage].Key = key;
            _cache[_cacheUsage].Data = data;
            _cacheUsage++;
        }
        // Adds something to the permenant cache, you should never have to
        // call this externally.
        private void _Add( ulong key, T data ) {
            // Growth
            if (_count == _array.Length) {
                // The array grows by 10 slots. Only slots above _count get new Elements, because
                // CopyTo refills the lower ones.
                Element<T>[] newArray = new Element<T>[_array.Length + 10];
                for (int i = _count; i < newArray.Length; ++i) {
                    newArray[i] = new Element<T>();
                }
                _array.CopyTo(newArray, 0);
                _array = newArray;
            }

            _array[_count].Key = key;
            _array[_count].Data = data;
            _count++;

            _dirty = true;
        }
        //----------------------------------------------------------------------------------
        public bool Find( ulong key, ref T data ) {
            // Only the array is sorted; entries still in the cache take no part in the binary
            // search.
            Sort();

            _searchKey.Key = key;
            int index = Array.BinarySearch<Element<T>>(_array, 0, _count, _searchKey);
            // A key present in both stores is returned from the array, since the cache is checked
            // only on a miss.
            if (index < 0) {
                // Do a slow look up for the cache
                for (int i = 0; i < _cacheUsage; ++i){
                    if (_cache[i].Key == key){
                        data = _cache[i].Data;
                        return true;
                    }
                }
                return false;
            }
            data = _array[index].Data;
            return true;
        }
        //----------------------------------------------------------------------------------
        void Sort() {
            if (!_dirty) {
                return;
            }
            Array.Sort<Element<T>>(_array, 0, _count);
            _dirty = false;
        }
        //----------------------------------------------------------------------------------
        public void Clear() {
            for (int i = 0; i < _count; ++i) {
                _array[i].Data = default(T);
            }
            // Cache values are cleared too, but the cache's Element objects stay for reuse.
            for (int i = 0; i < _cacheUsage; ++i){
                _cache[i].Data = default(T);
            }
            _count = 0;
            _cacheUsage = 0;
        }
        //----------------------------------------------------------------------------------
        Element<T>[] _array = new Element<T>[0];
        Element<T> _searchKey = new Element<T>();
        //----------------------------------------------------------------------------------
        class Element<T2> : IComparable<Element<T2>> {
            //------------------------------------------------------------------------------
            public ulong Key;
            public T2 Data;
            //------------------------------------------------------------------------------
            public int CompareTo(Element<T2> other) {
                return Key.CompareTo(other.Key);
            }
            //------------------------------------------------------------------------------
        }
        //----------------------------------------------------------------------------------
        Element<T>[] _cache; // Cache that is never sorted. Helps perforamce of objects recently added.
        int _cacheUsage; // The useage of the cache.
        //----------------------------------------------------------------------------------
        int _count;
        bool _dirty;
        //----------------------------------------------------------------------------------
    }
}
