/*
 * Sets the audio listener's pose and motion in one call, taking position, Euler angles and
 * velocity as ref Vector3 values so none of them is copied.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols {
    public interface IGameListener{
        #region Properties
        #endregion

        #region Functions
        void SetState( ref Vector3 position, ref Vector3 eulerAngles, ref Vector3 velocity );
        #endregion
    }
}
