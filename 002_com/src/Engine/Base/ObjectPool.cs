using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine.Base{
    /// <summary>
    /// Object pool gets rid of GC stutter, but you need to be safe with who is using your object.
    /// by putting it back when it is no longer used otherwise problems will appear!
    /// </summary>
    /// <typeparam name="T"></typeparam>
    //==========================================================================
    public class ObjectPool<T> {
        //---------------------------------------------------------------------
        public ObjectPool(int capacity) {
            _pool = new T[Math.Max(1, capacity)];
        }
        //---------------------------------------------------------------------
        public void GetObject(ref T obj) {
            if (_count == 0) {
                return;
            }
            _count--;
            obj = _pool[_count];
        }
        //---------------------------------------------------------------------
        public void PutObject(T obj) {
            if (_count >= _pool.Length) {
                T[] newPool = new T[_pool.Length +
                    Math.Max(Math.Min(16, _pool.Length), _pool.Length / 4)];
                _pool.CopyTo(newPool, 0);
                _pool = newPool;
            }

            _pool[_count] = obj;
            _count++;
        }
        //---------------------------------------------------------------------
        public int Count{
            get { return _count; }
        }
        //---------------------------------------------------------------------
        T[] _pool;
        int _count;
        //---------------------------------------------------------------------
    }

    /// <summary>
    /// ArrayArea is an alternative to Object Pooling in that it has no needs to put things back. It
    /// has a max growth that way no impossibly huge arrays are allocated. This is a fast
    /// way to create a temporary array which does not generate garbage on the vertex. You
    /// CANNOT store a result of an ArenaArea because you have no idea what is going to over
    /// writes the data. This should only be used for continuts SourceData before some sort
    /// of processing that will then be stored away.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ObjectAreana<T> where T:new() {
        //----------------------------------------------------------------------
        public ObjectAreana(int startCount, int maxGrowth){
            _areana = new T[startCount];
            for(int i = 0; i < startCount; ++i){
                _areana[i] = new T();
            }
            _maxGrowth = Math.Max(1, maxGrowth);
        }
        //----------------------------------------------------------------------
        /// <summary>
        /// Make all the arena free again.
        /// </summary>
        public void Reset(){
            _usage = 0;
        }
        //----------------------------------------------------------------------
        public T GetObject() {
            // Grow the object
            if (_usage == _areana.Length) {
                T[] newAreana = _areana;
                _areana = new T[_areana.Length +
                    Math.Max(1, Math.Min(_areana.Length, _maxGrowth))];
                newAreana.CopyTo(_areana, 0);
                for(int i = newAreana.Length; i < _areana.Length; ++i) {
                    _areana[i] = new T();
                }
            }

            return _areana[_usage++];
        }
        //----------------------------------------------------------------------
        public int CurrentUsage{
            get{return _usage;}
        }
        //----------------------------------------------------------------------
        public T GetUsedObject( int index ){
            return _areana[index];
        }
        //----------------------------------------------------------------------
        T[] _areana;
        int _usage; // index into the array is the current useage
        int _maxGrowth;
        //----------------------------------------------------------------------
    }
}
