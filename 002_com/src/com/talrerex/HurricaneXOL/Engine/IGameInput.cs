/*
 * Declares per-user input queries keyed by integer. It returns the whole pad state or the state of
 * single keys: pressed, held, or either. Combo and chain queries take threshold and
 * starter-threshold flags, and the tag overloads let inputs share a tag for resetting. Clear
 * discards the current input state.
 */
namespace com.talrerex.HurricaneXOL.Engine
{
    /// <summary>
    /// 供给SubEngine内部的游戏输入接口，SubEngine不会用到InputSystem
    /// 
    /// </summary>
    public interface IGameInput
    {
        VirtualPadState GetPadState();

        void Clear();

        bool GetKeyPressed(int key);
        bool GetKeyPressing(int key);
        bool GetKeyPressedOrPressing(int key);
        VirtualPadKeyState GetKeyState(int key);

        /// <summary>
        /// Combo and chain queries return either a bool or the full VirtualPadKeyState for the same
        /// key and flags.
        /// </summary>
        bool GetComboPressed(int key, bool threshold, bool starterThreshold);
        VirtualPadKeyState GetComboState(int key, bool threshold, bool starterThreshold);

        bool GetChainPressed(int key, bool threshold, bool starterThreshold);
        VirtualPadKeyState GetChainState(int key, bool threshold, bool starterThreshold);

        /// <summary>
        /// tag可以是用于识别按键的标记，如控制调试相机移动的多个GameInput的tag都可以设为NoneTag，这样它们中任一GameInput随时
        ///  可以把被识别按键的InputState全部复位
        /// </summary>
        bool GetKeyPressed(int key, int tag);
        bool GetKeyPressing(int key, int tag);
    }
}
