/*
 * Tests for the virtual game pad manager, a singleton that maps keyboard, mouse and pad input onto
 * virtual pad keys from an XML mapping. Keys are driven by sending key messages through Windows
 * Forms message filtering. Time advances only through Refresh, so each Frame call is one step of a
 * known length in milliseconds. The manager instance outlives each test, so the constructor and
 * Dispose release every key. Tests init it either from a small mapping written to a temporary file
 * or from the shipped config file.
 */
using System;
using System.IO;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Soopah.Xna.Input;
using Xunit;
using Application = System.Windows.Forms.Application;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Message = System.Windows.Forms.Message;

namespace Tests.Protocols
{
    public class InputTests : IDisposable
    {
        /// <summary>
        /// The shared singleton: mappings, key states and timing carry over between tests unless
        /// Init and the key release reset them.
        /// </summary>
        private readonly VirtualGamePadManager _manager = VirtualGamePadManager.Instance;

        public InputTests()
        {
            Keyboard.GetState();
            ReleaseAll();
        }

        public void Dispose()
        {
            // Some tests add to the static DirectInputGamepad.Gamepads list, so Dispose calls
            // ReloadGamepads after the keys are released.
            ReleaseAll();
            DirectInputGamepad.ReloadGamepads();
        }

        private static void ReleaseAll()
        {
            // Sends a key-up for every member of Keys so that no key from an earlier test stays
            // down.
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
            {
                Key(key, false);
            }
        }

        /// <summary>Sends the key as the application's windows receive it.</summary>
        private static void Key(Keys key, bool down)
        {
            // The window handle is empty and the key code goes in as wParam. The message code
            // depends only on down.
            Message m = Message.Create(IntPtr.Zero, down ? 0x0100 : 0x0101, (IntPtr)(int)key, IntPtr.Zero);
            // FilterMessage passes the message to the application's registered message filters,
            // which is how the manager hears keys here.
            Application.FilterMessage(ref m);
        }

        private VirtualGamePad Frame(float ms = 16f)
        {
            // Every key state is worked out during Refresh, so input sent since the last call
            // takes effect only now.
            _manager.Refresh(ms);
            return _manager.GetPad(0);
        }

        private VirtualGamePad InitWith(string padDef)
        {
            string file = Path.GetTempFileName();
            // The mapping is wrapped as pad 0's definition, the only pad the caller's XML
            // describes.
            File.WriteAllText(file, "<InputMapping><PadDef index=\"0\">" + padDef + "</PadDef></InputMapping>");
            Assert.True(_manager.Init(file));
            // The file is deleted right after Init, so Init must have read it completely.
            File.Delete(file);
            return Frame();
        }

        private VirtualGamePad InitShipped()
        {
            // Reads the config file named by ConfigFile from the test's output folder.
            Assert.True(_manager.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, VirtualGamePadManager.ConfigFile)));
            return Frame();
        }

        private static void Tap(VirtualGamePadManager manager, Keys key, int holdFrames, float gapMs)
        {
            Key(key, true);
            for (int i = 0; i < holdFrames; i++)
            {
                // Each held frame lasts 16 ms. One more 16 ms frame sees the release, and then the
                // gap frame lets gapMs pass before the next press.
                manager.Refresh(16f);
            }
            Key(key, false);
            manager.Refresh(16f);
            manager.Refresh(gapMs);
        }

        [Fact]
        public void P3_VirtualGamePadManager_ShippedInputXmlDrivesPadZeroFromTheKeyboard()
        {
            InitShipped();
            Key(Keys.K, true);
            Key(Keys.W, true);
            // In the shipped mapping, K drives Jump and W drives Up on pad 0.
            VirtualGamePad pad = Frame();
            IGameInput input = _manager.GetUserInput(0);

            Assert.True(input.GetKeyPressed((int)VirtualPadKeys.Jump));
            Assert.True(input.GetKeyPressed((int)VirtualPadKeys.Jump, 3));
            Assert.True(pad[VirtualPadKeys.Up].Pressed);
            Assert.False(pad[VirtualPadKeys.Down].Pressed);
            Assert.True(VirtualGamePadManager.QuickGetState(VirtualPadKeys.Jump));
            // Pad 1 does not follow the keyboard.
            Assert.False(_manager.GetPad(1).GetState(VirtualPadKeys.Jump).Pressed);
            Assert.True(_manager.GetKeyboardPressed(Keys.K));
            Assert.True(_manager.GetKeyboardIsDown(Keys.W));
            // No real pad is attached, so the pad queries report nothing connected and -1 as the
            // first index.
            Assert.False(_manager.PadConnected(0));
            Assert.False(_manager.GamePadConnected);
            Assert.Equal(-1, _manager.GetFirstGamePadIndex());
            Assert.False(_manager.GetPadButtonPressed(Buttons.A));
            Assert.False(_manager.GetMouseLeftDown());
            Assert.False(_manager.GetMouseRightDown());
            // 7 is outside the range of the manager's users, and the call returns null rather than
            // throwing.
            Assert.Null(_manager.GetUserInput(7));

            Frame();
            // K is still down, but Pressed is only true on the frame of the press. From now on the
            // key counts as pressing.
            Assert.False(_manager.GetKeyboardPressed(Keys.K));
            Assert.True(input.GetKeyPressing((int)VirtualPadKeys.Jump, 3));
            _manager.ClearState();
            // ClearState drops the held state, even though K is still down.
            Assert.False(input.GetKeyPressedOrPressing((int)VirtualPadKeys.Jump));

            // The manager should report these generic Shift and Alt messages as RightShift and
            // RightAlt.
            Message shift = Message.Create(IntPtr.Zero, 0x0100, (IntPtr)0x10, (IntPtr)(0x36 << 16));
            Message alt = Message.Create(IntPtr.Zero, 0x0104, (IntPtr)0x12, (IntPtr)(1 << 24));
            Application.FilterMessage(ref shift);
            Application.FilterMessage(ref alt);
            Frame();
            Assert.True(_manager.GetKeyboardIsDown(Keys.RightShift) && _manager.GetKeyboardIsDown(Keys.RightAlt));
            Message altUp = Message.Create(IntPtr.Zero, 0x0105, (IntPtr)0x12, IntPtr.Zero); // no extended bit, as Mono sends it
            Application.FilterMessage(ref altUp);
            // The Alt release lacks the flag that the press carried, and RightAlt is still
            // reported up.
            Frame();
            Assert.False(_manager.GetKeyboardIsDown(Keys.RightAlt));
        }

        [Fact]
        public void Init_WithoutSettingsFile_KeepsGamePadOnlyPads()
        {
            // Init returns false for a missing file, but the pads still exist.
            Assert.False(_manager.Init(Path.Combine(Path.GetTempPath(), "no-such-input.xml")));
            Frame();
            Key(Keys.K, true);
            VirtualGamePad pad = Frame();
            Assert.NotNull(_manager.GetPad(1));
            Assert.False(pad[VirtualPadKeys.Jump].Pressed);
            // Jump exists in the pad state but has no keyboard mapping, so K does not press it.
            Assert.True(pad.State.States.ContainsKey((int)VirtualPadKeys.Jump));
        }

        [Theory]
        [InlineData("Keyboard", "K", true, true)]
        [InlineData("PCPad", "Button11", true, true)]
        [InlineData("GamePad", "DPadUp", true, false)]
        [InlineData("Mouse", "XButton2", true, false)]
        [InlineData("None", "K", false, false)]
        public void KeyMapping_ClassDecidesWhatDrivesTheKey(string cls, string mapping, bool mapped, bool pressed)
        {
            // The DPad is set to class None, so only the Modifier mapping is under test.
            InitWith("<KeyMapping key=\"Modifier\" class=\"" + cls + "\" mapping=\"" + mapping + "\" /><DPad class=\"None\" />");
            DirectInputGamepad pc = new DirectInputGamepad();
            for (int i = 0; i < 12; i++)
            {
                // A fake PC pad with 12 buttons, only index 10 pressed. The "Button11" row reads
                // it as pressed, so the names count from 1.
                pc.Buttons.List.Add(i == 10 ? ButtonState.Pressed : ButtonState.Released);
            }
            DirectInputGamepad.Gamepads.Add(pc);
            Key(Keys.K, true);
            VirtualGamePad pad = Frame();
            // GamePad and Mouse mappings are recorded, but there is no matching device input to
            // press them. None leaves Modifier unmapped.
            Assert.Equal(mapped, pad.State.States.ContainsKey((int)VirtualPadKeys.Modifier));
            Assert.Equal(pressed, pad[VirtualPadKeys.Modifier].Pressed);
        }

        [Theory]
        [InlineData("<DPad class=\"Keyboard\" up=\"Y\" down=\"H\" left=\"G\" right=\"N\" />", true)]
        [InlineData("<DPad class=\"None\" up=\"Y\" down=\"H\" left=\"G\" right=\"N\" />", false)]
        [InlineData("<DPad class=\"PCPad\" up=\"Button1\" down=\"Button2\" left=\"Button3\" right=\"Button4\" />", false)]
        public void DPad_KeyboardClassMapsItsFourKeysOntoTheDirections(string dpad, bool mapped)
        {
            InitWith(dpad);
            // Y and N are the up and right keys of the Keyboard-class DPad.
            Key(Keys.Y, true);
            Key(Keys.N, true);
            VirtualGamePad pad = Frame();
            Assert.Equal(mapped, pad[VirtualPadKeys.Up].Pressed);
            Assert.Equal(mapped, pad[VirtualPadKeys.Right].Pressed);
            // H is not sent, so Down stays up in every row.
            Assert.False(pad[VirtualPadKeys.Down].Pressed);
        }

        [Fact]
        public void LoadSettings_StopsAtABadEntry_KeepingTheEarlierOnes()
        {
            // The second entry names a key that does not exist. Loading stops there, keeping the
            // first Jump mapping and skipping the Punch mapping after it.
            InitWith("<KeyMapping key=\"Jump\" class=\"Keyboard\" mapping=\"K\" />" +
                "<KeyMapping key=\"Jump\" class=\"Keyboard\" mapping=\"NoSuchKey\" />" +
                "<KeyMapping key=\"Punch\" class=\"Keyboard\" mapping=\"J\" />");
            Key(Keys.K, true);
            Key(Keys.J, true);
            VirtualGamePad pad = Frame();
            Assert.True(pad[VirtualPadKeys.Jump].Pressed);
            Assert.False(pad[VirtualPadKeys.Punch].Pressed);
        }

        [Fact]
        public void KeyState_GoesPressedPressingReleased_CountingHoldAndReleaseTime()
        {
            InitShipped();
            Key(Keys.K, true);
            VirtualPadKeyState state = Frame()[VirtualPadKeys.Jump];
            // On the frame of the press, a key is pressed, not yet pressing, and counted once.
            Assert.True(state.Pressed && !state.Pressing && state.RepeatCount == 1);
            Frame(16f);
            state = Frame(20f)[VirtualPadKeys.Jump];
            Assert.True(state.Pressing && !state.Pressed);
            // HoldMs counts the frames after the press: 16 + 20 = 36.
            Assert.Equal(36f, state.HoldMs);
            Key(Keys.K, false);
            state = Frame()[VirtualPadKeys.Jump];
            Assert.True(state.Released && !state.Pressing);
            // On the release frame, the hold time goes back to 0.
            Assert.Equal(0f, state.HoldMs);
            state = Frame(30f)[VirtualPadKeys.Jump];
            Assert.False(state.Released || state.Pressed);
            // ReleaseMs counts from the frame after the release, so one 30 ms frame gives 30.
            Assert.Equal(30f, state.ReleaseMs);
        }

        [Theory]
        [InlineData(1, 100f, 2)]
        [InlineData(4, 150f, 2)]
        [InlineData(1, 250f, 1)]
        [InlineData(4, 201f, 1)]
        public void RepeatCount_CountsAPressAgainWithinComboThreshold(int holdFrames, float gapMs, int expected)
        {
            InitShipped();
            Tap(_manager, Keys.K, holdFrames, gapMs);
            Key(Keys.K, true);
            VirtualPadKeyState state = Frame()[VirtualPadKeys.Jump];
            Assert.True(state.Pressed);
            // The rows pair hold lengths with gaps on either side of the combo threshold. A press
            // within it has a repeat count of 2, and one outside it starts again at 1.
            Assert.Equal(expected, state.RepeatCount);
        }

        [Theory]
        [InlineData(false, false, true, true)]
        [InlineData(true, false, false, true)]
        [InlineData(true, true, true, true)]
        public void Combo_CountsRepeatedPresses_AndTheStarterWhenAsked(bool threshold, bool starter, bool first, bool second)
        {
            InitShipped();
            Key(Keys.K, true);
            Frame();
            // With the threshold off, any press counts. With it on, a first press counts only when
            // the starter is asked for.
            Assert.Equal(first, _manager.GetUserInput(0).GetComboPressed((int)VirtualPadKeys.Jump, threshold, starter));
            Key(Keys.K, false);
            Frame();
            // K is up for a 16 ms frame and then a 50 ms frame before the second press.
            Frame(50f);
            Key(Keys.K, true);
            Frame();
            IGameInput input = _manager.GetUserInput(0);
            Assert.Equal(second, input.GetComboPressed((int)VirtualPadKeys.Jump, threshold, starter));
            // The combo state reports the second press as a repeat count of 2 exactly when
            // GetComboPressed holds.
            Assert.Equal(second, input.GetComboState((int)VirtualPadKeys.Jump, threshold, starter).RepeatCount == 2);
        }

        [Theory]
        [InlineData(50f, true, false, true)]
        [InlineData(300f, true, false, false)]
        [InlineData(300f, false, false, true)]
        [InlineData(300f, true, true, true)]
        public void Chain_CountsAPressFollowingAnotherKeyWithinComboThreshold(float gapMs, bool threshold, bool starter, bool expected)
        {
            InitShipped();
            // J is held for two frames, then released and left up for gapMs before K goes down.
            Tap(_manager, Keys.J, 2, gapMs);
            Key(Keys.K, true);
            Frame();
            IGameInput input = _manager.GetUserInput(0);
            // With a 50 ms gap, K counts as chained to J. With 300 ms it counts only when the
            // threshold check is off or the starter is allowed.
            Assert.Equal(expected, input.GetChainPressed((int)VirtualPadKeys.Jump, threshold, starter));
            // Where there is no chain, GetChainState returns the shared Empty state.
            Assert.Equal(expected, input.GetChainState((int)VirtualPadKeys.Jump, threshold, starter) != VirtualPadKeyState.Empty);
            // Punch has no press this frame, so it has no chain.
            Assert.False(input.GetChainPressed((int)VirtualPadKeys.Punch, false, false));

            Key(Keys.K, false);
            Key(Keys.J, true);
            Frame();
            Frame(960f); // J held longer than ComboThreshold starts no chain
            Key(Keys.K, true);
            Frame();
            Assert.False(_manager.GetUserInput(0).GetChainPressed((int)VirtualPadKeys.Jump, true, false));
        }

        [Fact]
        public void Clear_HidesTheFrameUntilTheNextRefresh()
        {
            InitShipped();
            Key(Keys.K, true);
            VirtualGamePad pad = Frame();
            pad.Clear();
            Assert.False(pad.GetKeyPressed((int)VirtualPadKeys.Jump));
            Assert.Null(pad.GetPadState());
            // After Clear, key queries answer with nothing pressed and the shared Empty state, and
            // the pad state is null.
            Assert.Same(VirtualPadKeyState.Empty, pad.GetKeyState((int)VirtualPadKeys.Jump));
            // The next Refresh rebuilds the frame. K is still down, so Jump is pressing.
            Assert.True(Frame().GetKeyPressing((int)VirtualPadKeys.Jump));
        }

        [Fact]
        public void PcPad_ButtonsDPadAndThumbSticksReachThePad()
        {
            DirectInputGamepad pc = new DirectInputGamepad();
            for (int i = 0; i < 12; i++)
            {
                // Button index 0 is the only button pressed, and the shipped mapping reads it as
                // Jump.
                pc.Buttons.List.Add(i == 0 ? ButtonState.Pressed : ButtonState.Released);
            }
            pc.DPad = new DirectInputDPad { Left = ButtonState.Pressed };
            pc.ThumbSticks = new DirectInputThumbSticks { Left = new Vector2(0.2f, -0.8f), Right = new Vector2(1f, 0f) };
            DirectInputGamepad.Gamepads.Add(pc);
            VirtualGamePad pad = InitShipped();
            Assert.True(pad[VirtualPadKeys.Jump].Pressed);
            Assert.True(pad[VirtualPadKeys.Left].Pressed);
            // A left stick of (0.2, -0.8) registers as Up and not as Right.
            Assert.True(pad[VirtualPadKeys.Up].Pressed);
            Assert.False(pad[VirtualPadKeys.Right].Pressed);
            Assert.Equal(new Vector2(0.2f, -0.8f), pad.State.ThumbLeft);
            // The stick vectors reach the pad state unchanged.
            Assert.Equal(new Vector2(1f, 0f), pad.State.ThumbRight);
        }
    }
}
