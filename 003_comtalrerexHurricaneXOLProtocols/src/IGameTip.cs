/*
 * Declares a screen tip handle as returned by IGameUI.CreateGameTip: it can be switched to another
 * tip by name, moved by an int offset, faded through Alpha, resized and released. Alpha and Size
 * are write-only, so only Visible and Name can be read back.
 */
using System;
using Microsoft.Xna.Framework;

using com.talrerex.HurricaneXOL.Engine;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IGameTip
    {
        #region Properties
        float Alpha { set; }
        void SetRelativeLocation(int offsetX, int offsetY);
        int Size { set; }
        bool Visible{ get; set; }
        string Name { get; }
        #endregion

        #region Functions
        bool ChangeTo( String name );
        void Release();
        #endregion
    }
}
