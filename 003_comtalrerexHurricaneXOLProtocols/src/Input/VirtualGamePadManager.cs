/*
 * Gathers keyboard, mouse, XNA gamepad and DirectInput gamepad state once per frame and answers
 * button queries for the game's virtual pads. Init must run first: it allocates the per-slot state
 * arrays, creates virtual pads 0 and 1 and loads their mappings from XML. Each Refresh moves the
 * current snapshots into the "last" fields, reads new ones, then refreshes every virtual pad,
 * which calls back into TestMapping and GetThumbState with its own index. Pressed-edge checks
 * compare the two snapshots, so Refresh should run exactly once per frame.
 */
namespace com.talrerex.HurricaneXOL.Protocols.Input
{
    using com.talrerex.HurricaneXOL.Engine;
    using global::Engine.Base;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Soopah.Xna.Input;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;

    public class VirtualGamePadManager : IGameInputManager
    {
        /// <summary>
        /// Process-wide singleton built eagerly; its arrays stay null until Init runs, so queries
        /// made before Init throw.
        /// </summary>
        private static VirtualGamePadManager _instance = new VirtualGamePadManager();
        /// <summary>
        /// Virtual pads keyed by player index; Init always creates 0 and 1, and the XML may add
        /// more indices.
        /// </summary>
        private Dictionary<int, VirtualGamePad> _pads = new Dictionary<int, VirtualGamePad>();
        private GamePadState[] _thisGamePadState;
        private GamePadState[] _lastGamePadState;
        private KeyboardState _thisKeyboardState,_lastKeyboardState;
        private MouseState _lastMouseState,_thisMouseState;
        /// <summary>
        /// DirectInput devices per slot, used as a fallback when the XNA pad in the same slot
        /// reports disconnected.
        /// </summary>
        private DirectInputGamepad[] _thisPcPad,_lastPcPad;
        public const int MaxPadCount = 4;
        public const string ConfigFile = "input.xml";

        public static VirtualGamePadManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public bool GamePadConnected
        {
            get
            {
                // Scans every XNA slot in the current snapshot and stops at the first connected
                // one.
                for (int i = 0; i < _thisGamePadState.Length;i++ )
                {
                    var state=_thisGamePadState[i];
                    if(state.IsConnected)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Init(string mappingFile)
        {
            _thisGamePadState = new GamePadState[MaxPadCount];
            _lastGamePadState = new GamePadState[MaxPadCount];
            _thisPcPad=new DirectInputGamepad[MaxPadCount];
            _lastPcPad = new DirectInputGamepad[MaxPadCount];
            // Pads 0 and 1 are recreated before the file check, so a missing file still leaves two
            // usable pads with default settings and a false result.
            _pads.Clear();
            _pads.Add(0, new VirtualGamePad(0,this));
            _pads.Add(1, new VirtualGamePad(1,this));
            if(!File.Exists(mappingFile))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(mappingFile);
            XmlNodeList nodeList = doc.SelectNodes("InputMapping/PadDef");
            foreach(XmlNode node in nodeList)
            {
                // A PadDef without an index attribute applies to pad 0; repeated indices reuse the
                // same pad, so LoadSettings runs once per matching node.
                int index = node.GetIntAttribute("index",0);
                VirtualGamePad pad;
                if (_pads.ContainsKey(index))
                {
                    pad = _pads[index];
                }
                else
                {
                    pad=new VirtualGamePad(index, this);
                    _pads.Add(index,pad);
                }
                pad.LoadSettings(node);
            }
            return true;
        }


        public bool GetKeyboardPressed(Keys key)
        {
            // True only on the frame the key goes from up to down, so holding the key reports it
            // once.
            return _thisKeyboardState.IsKeyDown(key) && _lastKeyboardState.IsKeyUp(key);
        }

        public bool GetKeyboardIsDown(Keys key)
        {
            return _thisKeyboardState.IsKeyDown(key);
        }

        public bool GetPadButtonPressed(Buttons but)
        {
            // Checks all four XNA slots; a pad that was disconnected in the previous frame cannot
            // produce a press edge.
            for (int i = 0; i < _thisGamePadState.Length;i++ )
            {
                GamePadState thisState = _thisGamePadState[i];
                GamePadState lastState = _lastGamePadState[i];
                if(thisState.IsConnected&&lastState.IsConnected&&thisState.IsButtonDown(but) && lastState.IsButtonUp(but))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool QuickGetState(VirtualPadKeys vkey, params int[] pads)
        {
            // Pad 0 is always tested, so listing 0 in pads is redundant; the results are ORed,
            // giving true if any of the pads reports the key pressed.
            bool pressed = QuickGetPadState(vkey,0);

            foreach(int padIndex in pads)
            {
                pressed |= QuickGetPadState(vkey, padIndex);
            }
            return pressed;
        }

        public static bool QuickGetPadState(VirtualPadKeys vkey, int pad)
        {
            // A missing pad index yields false rather than an exception.
            if (Instance.GetPad(pad) != null && Instance.GetPad(pad).GetState(vkey).Pressed)
            {
                return true;
            }
            return false;
        }

        public VirtualGamePad this[int index]
        {
            // Throws KeyNotFoundException for an unknown index, unlike GetPad, which returns null.
            get { return _pads[index]; }
        }

        /// <summary>
        /// 检查某个按钮的状态有没有被按下
        /// </summary>
        internal bool TestMapping(VirtualPadKeys item, VirtualKeyMapping virtualPadKeyMapping,int index)
        {
            // Relies on Left..Down being contiguous in VirtualPadKeys; those keys read the D-pad
            // or the left stick directly and ignore the mapping's PadKey and PcPadButton.
            bool pressed = false;
            if (item >= VirtualPadKeys.Left && item <= VirtualPadKeys.Down)
            {
                GamePadState thisState=_thisGamePadState[index];
                bool connected=thisState.IsConnected;
                if(connected)
                {
                    switch (item)
                    {
                        case VirtualPadKeys.Left:
                            pressed |= thisState.DPad.Left == ButtonState.Pressed;
                            // Stick deflection past a threshold also counts: with a threshold of
                            // 0.5, an X of -0.6 is Left while -0.4 is not.
                            pressed |= thisState.ThumbSticks.Left.X < -GameConstant.ThumbStickCheckLeftThreshold;
                            break;
                        case VirtualPadKeys.Right:
                            pressed |= thisState.DPad.Right == ButtonState.Pressed;
                            pressed |= thisState.ThumbSticks.Left.X > GameConstant.ThumbStickCheckRightThreshold;
                            break;
                        case VirtualPadKeys.Up:
                            pressed |= thisState.DPad.Up == ButtonState.Pressed;
                            pressed |= thisState.ThumbSticks.Left.Y > GameConstant.ThumbStickCheckUpThreshold;
                            break;
                        case VirtualPadKeys.Down:
                            pressed |= thisState.DPad.Down == ButtonState.Pressed;
                            pressed |= thisState.ThumbSticks.Left.Y < -GameConstant.ThumbStickCheckDownThreshold;
                            break;
                    }
                }
                // The DirectInput device is read only while the XNA pad in this slot is
                // disconnected, so one physical pad seen through both APIs is not counted twice.
                if (_thisPcPad.Length>index && _thisPcPad[index] != null&&!connected)
                {
                    try
                    {
                        switch (item)
                        {
                            case VirtualPadKeys.Left:
                                pressed |= _thisPcPad[index].DPad.Left == ButtonState.Pressed;
                                pressed |= _thisPcPad[index].ThumbSticks.Left.X < -GameConstant.ThumbStickCheckLeftThreshold;
                                break;
                            case VirtualPadKeys.Right:
                                pressed |= _thisPcPad[index].DPad.Right == ButtonState.Pressed;
                                pressed |= _thisPcPad[index].ThumbSticks.Left.X > GameConstant.ThumbStickCheckRightThreshold;
                                break;
                            case VirtualPadKeys.Up:
                                pressed |= _thisPcPad[index].DPad.Up == ButtonState.Pressed;
                                // The DirectInput Y value is negated before the comparison, so
                                // with a threshold of 0.5 a raw Y of -0.8 becomes 0.8 and counts
                                // as Up.
                                pressed |= -_thisPcPad[index].ThumbSticks.Left.Y > GameConstant.ThumbStickCheckUpThreshold;
                                break;
                            case VirtualPadKeys.Down:
                                pressed |= _thisPcPad[index].DPad.Down == ButtonState.Pressed;
                                pressed |= -_thisPcPad[index].ThumbSticks.Left.Y < -GameConstant.ThumbStickCheckDownThreshold;
                                break;
                        }

                    }
                    catch (Exception e)
                    {
                        // A failing device is dropped for this frame and the device list is
                        // reloaded; the next Refresh can assign it again.
                        _thisPcPad[index] = null;
                        DirectInputGamepad.ReloadGamepads();
                        Trace.WriteLine(string.Format("Error in input update: {0}", e.Message));
                    }
                }
            }else
            {
                // Non-directional keys honour the mapping's class flags, so each source
                // contributes only if its bit is set.
                if(_thisGamePadState[index].IsConnected && (virtualPadKeyMapping.MappingClass&MappingClass.GamePad)!=0)
                {
                    pressed |= _thisGamePadState[index].IsButtonDown(virtualPadKeyMapping.PadKey);
                }
                if (_thisPcPad.Length > index && (virtualPadKeyMapping.MappingClass & MappingClass.PCPad) != 0 && _thisPcPad[index] != null)
                {
                    try
                    {
                        // PcPadButton is cast to an index into the button list; an index outside
                        // that list throws and is handled by the catch below.
                        pressed |= _thisPcPad[index].Buttons.List[(int)virtualPadKeyMapping.PcPadButton] == ButtonState.Pressed;
                    }
                    catch (Exception e)
                    {
                        _thisPcPad[index] = null;
                        
                        Trace.WriteLine(string.Format("Error in input update: {0}", e.Message));
                    }

                }
            }
            // Keyboard and mouse are added to every result, including directional keys, whenever
            // their mapping bits are set.
            if(((virtualPadKeyMapping.MappingClass & MappingClass.Keyboard) != 0) )
            {
                pressed |= _thisKeyboardState.IsKeyDown(virtualPadKeyMapping.KeyBoardKey);
            }
            if ((virtualPadKeyMapping.MappingClass & MappingClass.Mouse) != 0)
            {
                switch(virtualPadKeyMapping.MouseButton)
                {
                    case MouseButtons.Left:
                       pressed |= _thisMouseState.LeftButton == ButtonState.Pressed;
                        break;
                    case MouseButtons.Right:
                        pressed |= _thisMouseState.RightButton == ButtonState.Pressed;
                        break;
                    case MouseButtons.Middle:
                        pressed |= _thisMouseState.MiddleButton == ButtonState.Pressed;
                        break;
                    case MouseButtons.XButton1:
                        pressed |= _thisMouseState.XButton1 == ButtonState.Pressed;
                        break;
                    case MouseButtons.XButton2:
                        pressed |= _thisMouseState.XButton2 == ButtonState.Pressed;
                        break;
                }
            }
            return pressed;
        }
        public int GetFirstGamePadIndex()
        {
            // Queries the XNA gamepads directly instead of the cached snapshot, so the result is
            // current even between Refresh calls; it returns 0 to 3, or -1 when none is connected.
            for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; ++pi)
            {
                if (GamePad.GetState(pi).IsConnected)
                {
                    return (int)pi;
                }
            }
            return -1;
        }
        public void Refresh(float deltaTime)
        {
            // Order matters: the old snapshot is saved before the new read, so one call per frame
            // keeps last and this one frame apart, and a second call in the same frame would make
            // press edges disappear.
            for (int i = 0; i < _thisGamePadState.Length&&i<MaxPadCount; i++)
            {
                _lastGamePadState[i] = _thisGamePadState[i];
                _thisGamePadState[i] = GamePad.GetState((PlayerIndex)(i));
                try
                {
                    _lastPcPad[i] = _thisPcPad[i];
                    // When fewer DirectInput devices exist than the slot number, the slot keeps
                    // its previous reference.
                    if(DirectInputGamepad.Gamepads.Count>i)
                        _thisPcPad[i] = DirectInputGamepad.Gamepads[i];
                }
                catch (Exception) { }
            }
            _lastKeyboardState = _thisKeyboardState;
            _thisKeyboardState = Keyboard.GetState();
            _lastMouseState = _thisMouseState;
            _thisMouseState = Mouse.GetState();
            
            // Virtual pads refresh after all raw states are updated, so their TestMapping calls
            // see this frame's input.
            foreach(VirtualGamePad pad in _pads.Values)
            {
                pad.Refresh(deltaTime);
            }
        }

        public VirtualGamePad GetPad(int index)
        {
            VirtualGamePad pad = null;
            _pads.TryGetValue(index,out pad);
            return pad;
        }

        public bool PadConnected(int index)
        {
            // Reports XNA connection only; a slot served by DirectInput alone returns false, and
            // an index outside 0 to 3 throws.
            var gp = _thisGamePadState[index];
            return gp.IsConnected;
        }

        public void ClearState()
        {
            foreach(VirtualGamePad pad in _pads.Values)
            {
                pad.ClearState();
            }
        }

        /// <summary>
        /// Outputs are written only when a device is available; otherwise the caller's vectors stay
        /// unchanged.
        /// </summary>
        internal void GetThumbState(ref Vector2 leftThumb, ref Vector2 rightThumb,int index)
        {
            // Like TestMapping, the XNA pad takes priority and DirectInput is used only when it is
            // disconnected.
            if (_thisGamePadState[index].IsConnected)
            {
                leftThumb = _thisGamePadState[index].ThumbSticks.Left;
                rightThumb = _thisGamePadState[index].ThumbSticks.Right;
            }
            else
            {
                if (_thisPcPad.Length>index && _thisPcPad[index] != null)
                {
                    leftThumb = _thisPcPad[index].ThumbSticks.Left;
                    rightThumb = _thisPcPad[index].ThumbSticks.Right;
                }
            }
        }

        public IGameInput GetUserInput(int i)
        {
            if (_pads.ContainsKey(i))
            {
                return _pads[i];
            }
            // An unknown index is logged and returns null instead of throwing.
            Trace.WriteLine("Control not found!!" + i);
            return null;
        }

        public bool GetMouseLeftDown()
        {
            // True on the frame the left button changes from pressed to released, so a click is
            // reported on release.
            return _lastMouseState.LeftButton == ButtonState.Pressed && _thisMouseState.LeftButton == ButtonState.Released;
        }

        public bool GetMouseRightDown()
        {
            // Same release-edge logic as the left button, applied to the right button.
            return _lastMouseState.RightButton == ButtonState.Pressed && _thisMouseState.RightButton == ButtonState.Released;
        }
    }
}
