// Stand-in for the DirectInput game pad wrapper (Soopah.Xna.Input) that reads PC game pads. No
// DirectInput device exists here, so the list of pads stays empty; a pad's state holds its D-pad,
// thumb sticks and buttons.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Soopah.Xna.Input
{
    public class DirectInputGamepad
    {
        private static readonly List<DirectInputGamepad> _gamepads = new List<DirectInputGamepad>();

        /// <summary>The attached pads, found by ReloadGamepads; none without DirectInput.</summary>
        public static List<DirectInputGamepad> Gamepads
        {
            get { return _gamepads; }
        }

        /// <summary>Enumerates the attached pads again; none can be enumerated here.</summary>
        public static void ReloadGamepads()
        {
            _gamepads.Clear();
        }

        public DirectInputGamepad()
        {
            Buttons = new DirectInputButtons();
        }

        public DirectInputDPad DPad { get; set; }
        public DirectInputThumbSticks ThumbSticks { get; set; }
        public DirectInputButtons Buttons { get; private set; }
    }

    public struct DirectInputDPad
    {
        public ButtonState Up, Down, Left, Right;
    }

    public struct DirectInputThumbSticks
    {
        public Vector2 Left, Right;
    }

    public class DirectInputButtons
    {
        private readonly List<ButtonState> _list = new List<ButtonState>();

        /// <summary>Button states in the pad's own order.</summary>
        public List<ButtonState> List
        {
            get { return _list; }
        }
    }
}
