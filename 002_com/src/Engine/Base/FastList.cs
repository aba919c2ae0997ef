using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine.Base{
    //======================================================================================
    /// <summary>
    /// FastList gets rid of low level GC and should only be used for internal structure
    /// maintenence. Use ObjectPool or your own structure if you want to let something else
    /// use the data
    /// </summary>
    public class FastList<T> { // Somewhat more neat then just using list.
        //----------------------------------------------------------------------------------
        public FastList(int capacity, int maxGrow){
            _maxGrow = Math.Max(1, maxGrow);
            _count = 0;
            _data = new T[capacity];
        }
        //----------------------------------------------------------------------------------
        public int Count{
            get { return _count; }
        }
        //----------------------------------------------------------------------------------
        /// <summary>
        /// Just clear to avoid making garbage
        /// </summary>
        public void Clear(){
            for(int i = 0; i < _count; ++i ){
                _data[i] = default(T);
            }
            _count = 0;
        }
        //----------------------------------------------------------------------------------
        public bool Contains(T data){
            for (int i = 0; i < _count; ++i){
                if (_data[i].Equals(data)){
                    return true;
                }
            }
            return false;
        }
        //----------------------------------------------------------------------------------
        public void Add( T data ) {
            // Growth case
            if (_count >= _data.Length){
                T[] newData = new T[_data.Length + Math.Max(1, Math.Min(_maxGrow, _data.Length))];
                _data.CopyTo(newData, 0);
                _data = newData;
            }

            // Set data
            _data[_count] = data;
            _count++;
        }
        //----------------------------------------------------------------------------------
        public void Remove( T data ){
            for (int i = 0; i < _count; ++i) {
                if (_data[i].Equals(data)) {
                    RemoveByIndex(i);
                    break;
                }
            }
        }
        //----------------------------------------------------------------------------------
        public void RemoveByIndex( int index ) {
            _count--;
            _data[index] = _data[_count]; // Cast data away for gc
            _data[_count] = default(T);
        }
        //----------------------------------------------------------------------------------
        public T[] Data {
            get { return _data; }
        }
        //----------------------------------------------------------------------------------
        int _maxGrow;
        int _count;
        T[] _data;
        //----------------------------------------------------------------------------------
    }
}
