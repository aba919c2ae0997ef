// Stand-in for the XNA Framework 3.1 input types (Microsoft.Xna.Framework.Input) and PlayerIndex.
// No keyboard hook or game pad exists here: Keyboard and Mouse read what this application's Windows
// Forms windows receive, through a message filter added on first use; GamePad reports no pad.
using System;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed
    }

    /// <summary>Keys by their Windows virtual-key code.</summary>
    public enum Keys
    {
        None = 0,
        Back = 0x08, Tab = 0x09, Enter = 0x0D, Pause = 0x13, CapsLock = 0x14, Escape = 0x1B, Space = 0x20,
        PageUp = 0x21, PageDown = 0x22, End = 0x23, Home = 0x24,
        Left = 0x25, Up = 0x26, Right = 0x27, Down = 0x28, Insert = 0x2D, Delete = 0x2E,
        D0 = 0x30, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 0x41, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        NumPad0 = 0x60, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply = 0x6A, Add = 0x6B, Subtract = 0x6D, Decimal = 0x6E, Divide = 0x6F,
        F1 = 0x70, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 0xA0, RightShift = 0xA1, LeftControl = 0xA2, RightControl = 0xA3, LeftAlt = 0xA4, RightAlt = 0xA5
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1 << 0,
        DPadDown = 1 << 1,
        DPadLeft = 1 << 2,
        DPadRight = 1 << 3,
        Start = 1 << 4,
        Back = 1 << 5,
        LeftStick = 1 << 6,
        RightStick = 1 << 7,
        LeftShoulder = 1 << 8,
        RightShoulder = 1 << 9,
        A = 1 << 12,
        B = 1 << 13,
        X = 1 << 14,
        Y = 1 << 15,
        LeftTrigger = 1 << 16,
        RightTrigger = 1 << 17,
        LeftThumbstickLeft = 1 << 18,
        LeftThumbstickRight = 1 << 19,
        LeftThumbstickUp = 1 << 20,
        LeftThumbstickDown = 1 << 21
    }

    /// <summary>
    /// Records WM_KEYDOWN/WM_KEYUP and WM_MOUSEWHEEL of the application's windows.
    /// </summary>
    internal sealed class InputMessageFilter : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;
        private const int WM_MOUSEWHEEL = 0x020A;

        private static readonly object _sync = new object();
        private static InputMessageFilter _instance;
        private readonly bool[] _down = new bool[256];
        private int _wheel;

        public static InputMessageFilter Instance
        {
            get
            {
                lock (_sync)
                {
                    if (_instance == null)
                    {
                        _instance = new InputMessageFilter();
                        Application.AddMessageFilter(_instance);
                    }
                    return _instance;
                }
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            int code = (int)((long)m.WParam & 0xFF);
            int other = code;
            if (code >= 0x10 && code <= 0x12)
            {
                // Shift, Control and Alt arrive as generic codes: the right key has Shift's right
                // scan code 0x36 or, for Control and Alt, the extended-key bit 24 of lParam.
                // Mono's key-up need not carry the key-down's bit, so a key-up releases both sides.
                long lParam = (long)m.LParam;
                bool right = code == 0x10 ? ((lParam >> 16) & 0xFF) == 0x36 : ((lParam >> 24) & 1) != 0;
                code = (int)Keys.LeftShift + (code - 0x10) * 2 + (right ? 1 : 0);
                other = code ^ 1;
            }
            lock (_sync)
            {
                switch (m.Msg)
                {
                    case WM_KEYDOWN:
                    case WM_SYSKEYDOWN:
                        _down[code] = true;
                        break;
                    case WM_KEYUP:
                    case WM_SYSKEYUP:
                        _down[code] = _down[other] = false;
                        break;
                    case WM_MOUSEWHEEL:
                        _wheel += (short)(((long)m.WParam >> 16) & 0xFFFF);
                        break;
                }
            }
            return false;
        }

        public KeyboardState GetKeyboard()
        {
            lock (_sync)
            {
                return new KeyboardState((bool[])_down.Clone());
            }
        }

        public int Wheel
        {
            get { lock (_sync) { return _wheel; } }
        }
    }

    public struct KeyboardState
    {
        private readonly bool[] _down;

        internal KeyboardState(bool[] down)
        {
            _down = down;
        }

        public bool IsKeyDown(Keys key)
        {
            int code = (int)key;
            return _down != null && code >= 0 && code < _down.Length && _down[code];
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return InputMessageFilter.Instance.GetKeyboard();
        }
    }

    public struct MouseState
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }
        public int ScrollWheelValue { get; internal set; }
        public ButtonState LeftButton { get; internal set; }
        public ButtonState RightButton { get; internal set; }
        public ButtonState MiddleButton { get; internal set; }
        public ButtonState XButton1 { get; internal set; }
        public ButtonState XButton2 { get; internal set; }
    }

    public static class Mouse
    {
        public static MouseState GetState()
        {
            InputMessageFilter filter = InputMessageFilter.Instance;
            System.Drawing.Point position = Control.MousePosition;
            MouseButtons buttons = Control.MouseButtons;
            MouseState state = new MouseState();
            state.X = position.X;
            state.Y = position.Y;
            state.ScrollWheelValue = filter.Wheel;
            state.LeftButton = ToState(buttons, MouseButtons.Left);
            state.RightButton = ToState(buttons, MouseButtons.Right);
            state.MiddleButton = ToState(buttons, MouseButtons.Middle);
            state.XButton1 = ToState(buttons, MouseButtons.XButton1);
            state.XButton2 = ToState(buttons, MouseButtons.XButton2);
            return state;
        }

        private static ButtonState ToState(MouseButtons buttons, MouseButtons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadDPad
    {
        public ButtonState Up { get; }
        public ButtonState Down { get; }
        public ButtonState Left { get; }
        public ButtonState Right { get; }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; }
        public Vector2 Right { get; }
    }

    /// <summary>A pad's state; as no pad is reachable here, it is never connected and holds nothing down.</summary>
    public struct GamePadState
    {
        public bool IsConnected { get; }
        public GamePadDPad DPad { get; }
        public GamePadThumbSticks ThumbSticks { get; }

        public bool IsButtonDown(Buttons button)
        {
            return false;
        }

        public bool IsButtonUp(Buttons button)
        {
            return !IsButtonDown(button);
        }
    }

    public static class GamePad
    {
        /// <summary>No game pad is reachable here: every player's pad reads as not connected.</summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState();
        }
    }
}
