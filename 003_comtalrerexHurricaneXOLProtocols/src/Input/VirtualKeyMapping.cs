/*
 * Plain record that ties one virtual pad key and a mapping class to a keyboard key, a gamepad
 * button, a PC pad button and a mouse button.
 */
using Microsoft.Xna.Framework.Input;
using com.talrerex.HurricaneXOL.Engine;

namespace com.talrerex.HurricaneXOL.Protocols.Input
{
    /// <summary>
    /// 虚拟键映射
    /// </summary>
    class VirtualKeyMapping
    {
        public VirtualPadKeys Key;
        public MappingClass MappingClass;
        public Keys KeyBoardKey;
        public Buttons PadKey;
        public PcGamePadKeys PcPadButton;
        public MouseButtons MouseButton;
    }
}
