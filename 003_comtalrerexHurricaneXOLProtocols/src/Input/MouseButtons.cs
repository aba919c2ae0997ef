/*
 * Numbers mouse buttons from 0, so Right is 1, Middle 2, XButton1 3 and XButton2 4.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace com.talrerex.HurricaneXOL.Protocols.Input
{
    public enum MouseButtons
    {
        Left = 0,
        Right,
        Middle,
        XButton1,
        XButton2
    };
}
