/*
 * Extends ILight for directional lights with a direction, a depth bias and a shadow matrix that is
 * updated from a LisPSM setup.
 */
using com.talrerex.HurricaneXOL.Base;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Engine
{
    public interface IDirectionalLight : ILight
    {
        void GetDirection(out Vector3 dir);
        void UpdateShadowMatrix(ViewState viewState, LisPSM lisPSM);
        Matrix ShadowMatrix { get;}
        float DepthBias { get; set; }
    }
}
