/*
 * Declares a placeable item with an IActor and a release call. Its SetState takes the position by
 * ref along with angle and size, and its SetBorderFactor has the same Vector4 signature as on
 * IGameCharacter.
 */
using Microsoft.Xna.Framework;

using com.talrerex.HurricaneXOL.Engine;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IGameItem
    {
        #region Properties
        #endregion

        #region Functions
        void Release();
        IActor Actor{ get; }
        void SetState(ref Microsoft.Xna.Framework.Vector3 pos, float angle, float size);
        void SetBorderFactor( Vector4 factor );
	    #endregion
    }
}
