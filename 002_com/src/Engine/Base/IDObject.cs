using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace Engine.Base {
    //======================================================================================
    /// <summary>
    /// IDObject classes are very fast to create and access, but need to be guarenteed to
    /// not get acessed after release. They are not affected by the garbage collector.
    /// </summary>
    public abstract class IDObject {
        //----------------------------------------------------------------------------------
        public int ID;
        //----------------------------------------------------------------------------------
        public abstract void Release();
        //----------------------------------------------------------------------------------
    }

    public abstract class IDSortedObject : IDObject {
        public int SortID;
    }
    //======================================================================================
    /// <summary>
    /// IDObjectList is used to get a speed boost by avoiding the GC.
    /// </summary>
    public class IDObjectList<T> where T:IDObject, new(){
        //----------------------------------------------------------------------------------
        public IDObjectList( int capacity ) {
            _pool = new T[Math.Max(1, capacity)];
            _idArray = new int[_pool.Length];
            for (int i = 0; i < _idArray.Length; ++i){
                _idArray[i] = i;
                _pool[i] = new T() { ID = -1 };
            }
        }
        //----------------------------------------------------------------------------------
        public int Count{
            get{ return _count; }
        }
        //----------------------------------------------------------------------------------
        public virtual T AddObject() {
            // Grow the container
            if (_count >= _pool.Length){
                T[] newPool = new T[_pool.Length + Math.Min(16, _pool.Length)];
                _pool.CopyTo(newPool, 0);
                _pool = newPool;

                int[] newIDArray = new int[newPool.Length];
                _idArray.CopyTo(newIDArray, 0);
                for (int i = _idArray.Length; i < newIDArray.Length; ++i){
                    newIDArray[i] = i;
                    _pool[i] = new T() { ID = -1 };
                }
                _idArray = newIDArray;
            }

            // Add the object
            int id = _idArray[_count];
            T obj = _pool[id];
            obj.ID = id;

            AfterAdd(id, obj);

            _count++;
            return obj;
        }
        //----------------------------------------------------------------------------------
        protected virtual void AfterAdd(int id, T obj) {
        }
        //----------------------------------------------------------------------------------
        public T this[int index]{
            get{ 
                Debug.Assert(index < _count); // Index out of range
                return _pool[_idArray[index]]; 
            }
        }
        //----------------------------------------------------------------------------------
        public bool GetObjectByID( int id, ref T obj ) {
            // Check our bounds
            if (id >= _pool.Length || id < 0){
                return false;
            }

            // Check we are not referencing the array incorrectly
            if (_pool[id].ID != id){
                return false;
            }

            obj = _pool[id];
            return true;
        }
        //----------------------------------------------------------------------------------
        public virtual void RemoveObject( int index ){ 
            if (index >= _count){
                return;
            }

            // Get the index into the ID array
            int id = _idArray[index];

            // Release the object at the index and clear it out
            _pool[id].Release();
            _pool[id].ID = -1;

            // Move it to the end
            _count--;

            int temp = _idArray[index];
            _idArray[index] = _idArray[_count];
            _idArray[_count] = temp;
        }
        //----------------------------------------------------------------------------------
        public virtual void RemoveObjectByID( int id ) {
            // Find the index with this ID, remove it
            for (int i = 0; i < _count; ++i){
                if (_idArray[i] == id){
                    _pool[id].Release();
                    _pool[id].ID = -1;

                    _count--;
                    int temp = _idArray[i];
                    _idArray[i] = _idArray[_count];
                    _idArray[_count] = temp;
                }
            }
        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// Clear the lists
        /// </summary>
        public void Clear(){
            // Release the objects at this index and clear it out
            for (int i = 0; i < _count; ++i) {
                int id = _idArray[i];
                _pool[id].Release();
                _pool[id].ID = -1;
            }
            _count = 0;
        }
        //----------------------------------------------------------------------------------
        protected int[] _idArray; // This array stores the IDs. It is what is sorted
        protected T[] _pool;
        protected int _count;
        //----------------------------------------------------------------------------------
    }
    //======================================================================================
    /// <summary>
    /// IDSortedBList
    /// </summary>
    public class IDSortedObjectList<T> : IDObjectList<T> where T : IDSortedObject, new(){
        //----------------------------------------------------------------------------------
        public IDSortedObjectList( int capacity) : base(capacity){
            _sortedList = new int[_pool.Length];
        }
        //----------------------------------------------------------------------------------
        protected override void AfterAdd(int id, T obj) {
            _id++;
            obj.SortID = _id;
        }
        //----------------------------------------------------------------------------------
        public override T AddObject(){
            T obj = base.AddObject();
            Sort();
            return obj;
        }
        //----------------------------------------------------------------------------------
        public override void RemoveObject( int index ){
            base.RemoveObject(index);
            Sort();
        }
        //----------------------------------------------------------------------------------
        public override void RemoveObjectByID( int id ){
            base.RemoveObjectByID(id);
            Sort();
        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// Uses insertion sort to sort the list
        /// </summary>
        public void Sort(){
            // Growth to the size of our source arrays
            if (_sortedList.Length < _idArray.Length){
                _sortedList = new int[_idArray.Length];
            }

            // Clear the sorted list
            for (int i = 0; i < _sortedList.Length; ++i){
                _sortedList[i] = -1;
            }

            // Go through our id array and sort each objects based on sort ID. Use insertion sort
            for (int i = 0; i < _count; ++i){
                T obj = _pool[_idArray[i]];
                for (int j = 0; j < _count; ++j){
                    if (_sortedList[j] == -1){
                        _sortedList[j] = _idArray[i];
                        break;
                    }
                    T sortObj = _pool[_sortedList[j]];
                    if (obj.SortID < sortObj.SortID){
                        ShiftRight(j);
                        _sortedList[j] = _idArray[i];
                        break;
                    }
                }
            }
        }
        //----------------------------------------------------------------------------------
        private void ShiftRight( int i ){
            if(Count < 2){
                return;
            }
            
            for (int j = _count - 2; j >= i; j--){
                _sortedList[j + 1] = _sortedList[j];
            }
            _sortedList[i] = -1;
        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// Indexer is overloaded to return sorted objects.
        /// </summary>
        new public T this[int index] {
            get{
                Debug.Assert(index < _count); // Index out of range
                return _pool[_sortedList[index]];
            }
        }
        //----------------------------------------------------------------------------------
        private int[] _sortedList; // ID array sorted by sort ID
        private int _id; // Used to order elements as they are added
        //----------------------------------------------------------------------------------
    }
}
