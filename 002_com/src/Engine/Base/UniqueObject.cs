/*
 * UniqueObject takes an ID from Utility.GenerateNewID once at construction and returns it
 * unchanged. VertexElementArray adds a VertexElement array on top of that.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Base {
    public class UniqueObject : IUniqueObject {
        //----------------------------------------------------------------------
        public UniqueObject() {
            // The ID is fetched once per instance, and GetUniqueID never changes it.
            _uniqueID = Utility.GenerateNewID();
        }
        //----------------------------------------------------------------------
        public int GetUniqueID() {
            return _uniqueID;
        }
        //----------------------------------------------------------------------
        private int _uniqueID;
        //----------------------------------------------------------------------
    }
    //-----------------------------------------------------------------
    public class VertexElementArray : UniqueObject {
        public VertexElement[] data;

        public VertexElementArray() {

        }

        public VertexElementArray( VertexElement[] data_ ){
            // This stores the caller's array reference; the parameterless constructor leaves data
            // null.
            data = data_;
        }
    }
    //-----------------------------------------------------------------
}
