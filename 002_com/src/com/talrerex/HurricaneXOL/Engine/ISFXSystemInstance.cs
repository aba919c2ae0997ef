/*
 * Declares an effect instance that can be activated and deactivated and updated each frame with
 * the view state. Named nodes can be toggled on and off. Vector3 data is exchanged through handles
 * that are looked up from data IDs first.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Engine
{
    public interface ISFXSystemInstance
    {
        void ActiveNode(string name, bool active);

        void Activate();
        void Deactivate();
        bool IsActive { get;}

        void Update(float deltaTime, ViewState viewState);

        int GetDataHandleByID(int dataID);
        void SetData(int handle, Vector3 v);
        bool GetData(int handle, ref Vector3 outResult);

        int GetNodeIndexByNameID(int nameID);

        void ClearAllRPC();
    }
}
