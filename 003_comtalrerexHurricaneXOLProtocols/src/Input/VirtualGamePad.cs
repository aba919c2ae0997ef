/*
 * Turns input from keyboard, mouse, PC pad and game pad into per-player virtual keys. Each virtual
 * key holds one mapping record, whose MappingClass bits say which device fields apply. Each
 * Refresh writes the next slot of a 20-entry ring of VirtualPadState. For every mapped key it asks
 * the manager whether the key is down, and derives press, hold, release and repeat data from the
 * previous slot; it then fills in the thumb values. Readers look only at the newest slot. They get
 * Empty or null before the first Refresh, and after ClearState until the next Refresh.
 * LoadSettings adds XML mappings on top of the defaults.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Engine.Base;
using Microsoft.Xna.Framework.Input;

using com.talrerex.HurricaneXOL.Engine;
using System.Xml;
using System.Diagnostics;
#endregion

namespace com.talrerex.HurricaneXOL.Protocols.Input
{
    public partial class VirtualGamePad : IGameInput
    {
        /// <summary>
        /// Size of the ring of past pad states; once the list is full, slots are reused modulo this
        /// value.
        /// </summary>
        public const int HistoryDepth = 20;
        /// <summary>
        /// Maximum Threshold to check combo   200ms
        /// </summary>
        public const int ComboThreshold = 200;
        int _playerIndex = 0;
        /// <summary>
        /// Counts Refresh calls and is not wrapped. The newest slot is (_currentHistoryIndex - 1) %
        /// HistoryDepth, and 0 means nothing has been recorded yet.
        /// </summary>
        int _currentHistoryIndex = 0;
		/// <summary>
		/// Set by ClearState to hide the current state from every reader; Refresh resets it.
		/// </summary>
		bool _cleared = false;
		internal VirtualGamePadManager Manager { get; set;}
        /// <summary>
        /// Keyed by the VirtualPadKeys value as an int, with one record per virtual key shared by
        /// every device mapped to it.
        /// </summary>
        Dictionary<int, VirtualKeyMapping> _virtualKeys = 
            new Dictionary<int, VirtualKeyMapping>();

        /// <summary>
        /// Grows to HistoryDepth entries over the first refreshes. After that, slot objects are
        /// overwritten in place rather than reallocated.
        /// </summary>
        List<VirtualPadState> _keyStatesHistory = new List<VirtualPadState>(HistoryDepth);

        #region constructors
        public VirtualGamePad(int index, VirtualGamePadManager manager)
        {
            _playerIndex = index;
			Manager = manager;
            InitInternal();
        }

        /// <summary>
        /// Sets default bindings for both the game pad (Buttons) and the PC pad (PcGamePadKeys) in
        /// the same records. Jump's record, for example, holds both A and Button1 with both class
        /// bits set. The stick directions get no PC pad binding here.
        /// </summary>
        private void InitInternal()
        {
            AddMapping( Buttons.LeftThumbstickLeft, VirtualPadKeys.Left);
            AddMapping( Buttons.LeftThumbstickRight, VirtualPadKeys.Right);
            AddMapping( Buttons.LeftThumbstickUp, VirtualPadKeys.Up);
            AddMapping( Buttons.LeftThumbstickDown, VirtualPadKeys.Down);

            AddMapping( Buttons.A, VirtualPadKeys.Jump);
            AddMapping( Buttons.X, VirtualPadKeys.Punch);
            AddMapping( Buttons.B, VirtualPadKeys.Defend);
            AddMapping( Buttons.Y, VirtualPadKeys.Evade);

            AddMapping( Buttons.LeftShoulder, VirtualPadKeys.LB);
            AddMapping( Buttons.RightShoulder, VirtualPadKeys.RB);
            AddMapping( Buttons.LeftTrigger, VirtualPadKeys.LT);
            AddMapping( Buttons.RightTrigger, VirtualPadKeys.RT);

            AddMapping( Buttons.Back, VirtualPadKeys.Back);
            AddMapping( Buttons.Start, VirtualPadKeys.Start);
            AddMapping( Buttons.LeftStick, VirtualPadKeys.LeftStick);
            AddMapping( Buttons.RightStick, VirtualPadKeys.RightStick);

            AddMapping(PcGamePadKeys.Button1, VirtualPadKeys.Jump);
            AddMapping(PcGamePadKeys.Button3, VirtualPadKeys.Punch);
            AddMapping(PcGamePadKeys.Button2, VirtualPadKeys.Defend);
            AddMapping(PcGamePadKeys.Button4, VirtualPadKeys.Evade);

            AddMapping(PcGamePadKeys.Button5, VirtualPadKeys.LB);
            AddMapping(PcGamePadKeys.Button7, VirtualPadKeys.RB);
            AddMapping(PcGamePadKeys.Button6, VirtualPadKeys.LT);
            AddMapping(PcGamePadKeys.Button8, VirtualPadKeys.RT);
            AddMapping(PcGamePadKeys.Button9, VirtualPadKeys.Back);
            AddMapping(PcGamePadKeys.Button10, VirtualPadKeys.Start);
         }
        #endregion

        #region virtual mapping initialization

        /// <summary>
        /// Creates the record on first use, so the AddMapping overloads can index _virtualKeys
        /// directly.
        /// </summary>
        private void VerifyMappingExists(VirtualPadKeys mapedkey)
        {
            if (!_virtualKeys.ContainsKey((int)mapedkey))
            {
                _virtualKeys.Add((int)mapedkey, new VirtualKeyMapping());
            }
        }

        /// <summary>
        /// Each overload replaces the single device field of its class and ORs in that class bit. A
        /// second mapping of the same class overwrites the first, while mappings of other classes
        /// add up.
        /// </summary>
        public void AddMapping(Keys key, VirtualPadKeys mapedkey)
        {
            VerifyMappingExists(mapedkey);
            _virtualKeys[(int)mapedkey].KeyBoardKey = key;
            _virtualKeys[(int)mapedkey].MappingClass |= MappingClass.Keyboard;

        }

        public void AddMapping(MouseButtons button, VirtualPadKeys mapedkey)
        {
            VerifyMappingExists(mapedkey);
            _virtualKeys[(int)mapedkey].MouseButton = button;
            _virtualKeys[(int)mapedkey].MappingClass |= MappingClass.Mouse;
        }

        public void AddMapping(PcGamePadKeys button, VirtualPadKeys mapedkey)
        {
            VerifyMappingExists(mapedkey);
            _virtualKeys[(int)mapedkey].PcPadButton = button;
            _virtualKeys[(int)mapedkey].MappingClass |= MappingClass.PCPad;
        }

        public void AddMapping(Buttons button, VirtualPadKeys mapedkey)
        {
            VerifyMappingExists(mapedkey);
            _virtualKeys[(int)mapedkey].PadKey = button;
            _virtualKeys[(int)mapedkey].MappingClass |= MappingClass.GamePad ;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Returns the state of key. There's a list of possible keys in VirtualPadKeys enum
        /// </summary>
        public VirtualPadKeyState this[VirtualPadKeys key]
        {
            get
            {
                return GetState(key);
            }
        }

        public void Refresh(float deltaTime)
        {
			// Lifts the ClearState mask before recording, so a cleared pad reports again from this
			// refresh on.
			_cleared = false;
            RefreshControls(deltaTime);
        }

        private void RefreshControls(float deltaTime)
        {
            VirtualPadState lastState = null;
            VirtualPadState nextState = null;
            // On the first call there is no previous slot, so lastState stays null and
            // RefreshKeyState takes its first-update branch.
            if (_currentHistoryIndex > 0)
            {
                lastState = _keyStatesHistory[(_currentHistoryIndex - 1) % HistoryDepth];
            }
            // Example: on call 21, the list already holds 20 slots and _currentHistoryIndex is 20.
            // Slot 0 is reused, and lastState comes from slot 19.
            if (_keyStatesHistory.Count < HistoryDepth)
            {
                nextState = new VirtualPadState();
                _keyStatesHistory.Add(nextState);
            }
            else
            {
                nextState = _keyStatesHistory[(_currentHistoryIndex) % HistoryDepth];
            }

            // Incremented before the keys are filled, so the slot being written already counts as
            // the newest.
            _currentHistoryIndex++;

            foreach (int key in _virtualKeys.Keys)
            {
                VirtualPadKeys mapedKey = (VirtualPadKeys)key;
                RefreshKeyState(mapedKey, _virtualKeys[key], lastState, nextState, deltaTime);
            }
            // Thumb values go by ref into the same slot, after the buttons.
            Manager.GetThumbState(ref nextState.ThumbLeft, ref nextState.ThumbRight, _playerIndex);
        }

        private void RefreshKeyState(VirtualPadKeys item, VirtualKeyMapping virtualPadKeyMapping, VirtualPadState lastState, VirtualPadState nextState, float deltaTime)
        {
            VirtualPadKeyState nextKeyState;
            // Reused slots keep their per-key objects, and Reset clears the old values before they
            // are recomputed.
            if (!nextState.States.TryGetValue((int)item, out nextKeyState))
            {
                nextKeyState = new VirtualPadKeyState();
                nextState.States.Add((int)item, nextKeyState);
            }
            else nextKeyState.Reset();

            // The manager decides from the mapping and this player index whether the virtual key
            // is down in this update.
            bool pressed = Manager.TestMapping(item, virtualPadKeyMapping, this._playerIndex);

            if (lastState != null)
            {
                // Indexed directly, so the previous slot must hold an entry for every mapped key.
                // This holds when no mapping is added between two refreshes.
                VirtualPadKeyState lastKeyState = lastState.States[(int)item];
                // RepeatCount carries over by default. It changes only on a new press, or after a
                // release longer than ComboThreshold.
                nextKeyState.RepeatCount = lastKeyState.RepeatCount;

                // If the key was down last update and is still down, it becomes Pressing and
                // HoldMs grows by deltaTime. If it is now up, it becomes Released and HoldMs
                // returns to 0.
                if (lastKeyState.Pressed || lastKeyState.Pressing)
                {
                    if (pressed)
                    {
                        nextKeyState.Pressing = true;
                        nextKeyState.HoldMs = lastKeyState.HoldMs + deltaTime;
                    }
                    else
                    {
                        nextKeyState.Released = true;
                        nextKeyState.HoldMs = 0;
                    }
                }
                else
                {
                    // If the key was up, a new press sets Pressed and raises RepeatCount, so quick
                    // taps count 1, 2, 3.
                    if (pressed)
                    {
                        nextKeyState.Pressed = true;
                        nextKeyState.RepeatCount = lastKeyState.RepeatCount + 1;
                    }
                    else
                    {
                        // ReleaseMs accumulates while the key stays up. Once it passes
                        // ComboThreshold (200), the combo count drops to 0. With deltaTime in
                        // milliseconds, 13 idle updates of 16 give 208 and end the combo.
                        nextKeyState.ReleaseMs = lastKeyState.ReleaseMs + deltaTime;
                        if (nextKeyState.ReleaseMs > ComboThreshold)
                            nextKeyState.RepeatCount = 0;
                    }
                }
            }
            else
            {
                // On the first recorded update, a key already down counts as a fresh press with
                // RepeatCount 1.
                nextKeyState.RepeatCount = pressed ? 1 : 0;
                nextKeyState.Pressed = pressed;
            }
        }

        public VirtualPadKeyState GetState(VirtualPadKeys key)
        {
            // Keys with no entry, and any read before the first Refresh or while cleared, give
            // VirtualPadKeyState.Empty.
            if (_currentHistoryIndex == 0 || _cleared)
            {
                return VirtualPadKeyState.Empty; 
            }
            int index = (_currentHistoryIndex - 1) % VirtualGamePad.HistoryDepth;
            VirtualPadKeyState result;
            if (_keyStatesHistory[index].States.TryGetValue((int)key, out result))
            {
                return result;
            }
            else
            {
                return VirtualPadKeyState.Empty;
            }

        }

        public VirtualPadState State
        {
            get {
                // Returns the live slot object. A caller holding it sees it overwritten once
                // HistoryDepth more refreshes wrap onto it.
                if (_currentHistoryIndex == 0 || _cleared)
                {
                    return null;
                }
                int index = (_currentHistoryIndex - 1) % VirtualGamePad.HistoryDepth;
                return _keyStatesHistory[index]; 
            }
        }
        #endregion


        internal void LoadSettings(XmlNode item)
        {
            // Any exception stops the rest of the load and is only written to Trace. Mappings
            // applied before it stay on top of the InitInternal defaults.
            try
            {
                // for key mapping
                XmlNodeList nodes = item.SelectNodes("KeyMapping");
                // Each KeyMapping needs key, class and mapping attributes, and each is parsed as
                // an enum name ignoring case.
                foreach(XmlNode node in nodes )
                {
                    VirtualPadKeys key = (VirtualPadKeys)Enum.Parse(typeof(VirtualPadKeys), 
                        Utility.GetStringAttribute(node, "key"), true);
                    MappingClass mappingClass = (MappingClass)Enum.Parse(typeof(MappingClass), 
                        Utility.GetStringAttribute(node, "class"), true);

                    // A comma-separated class parses to combined bits that match no case, so that
                    // entry is ignored, just like None.
                    switch (mappingClass)
                    {
                        case MappingClass.GamePad:
                            Buttons padkey = (Buttons)Enum.Parse(typeof(Buttons),
                                Utility.GetStringAttribute(node, "mapping"), true);
                            AddMapping(padkey, key);
                            break;
                        case MappingClass.Keyboard:
                            Keys keyboardkey = (Keys)Enum.Parse(typeof(Keys),
                                Utility.GetStringAttribute(node, "mapping"), true);
                            AddMapping(keyboardkey, key);
                            break;
                        case MappingClass.PCPad:
                            var pcpadkey = (PcGamePadKeys)Enum.Parse(typeof(PcGamePadKeys),
                                Utility.GetStringAttribute(node, "mapping"), true);
                            AddMapping(pcpadkey, key);
                            break;
                        case MappingClass.Mouse:
                            var mousekey = (MouseButtons)Enum.Parse(typeof(MouseButtons),
                                Utility.GetStringAttribute(node, "mapping"), true);
                            AddMapping(mousekey, key);
                            break;
                        case MappingClass.None:
                            break;
                    }
                }

                // The DPad node is read after all KeyMapping nodes, so its directions overwrite
                // any Up, Down, Left or Right mapping of the same class given above.
                var dpad = item.SelectSingleNode("DPad");
                var dclass = (MappingClass)Enum.Parse(typeof(MappingClass), 
                    Utility.GetStringAttribute(dpad, "class"), true);
                switch (dclass)
                {
                    case MappingClass.Keyboard:
                        var upkeyboardkey = GetKey<Keys>(dpad, "up");
                        var downkeyboardkey = GetKey<Keys>(dpad, "down");
                        var leftkeyboardkey = GetKey<Keys>(dpad, "left");
                        var rightkeyboardkey = GetKey<Keys>(dpad, "right");
                        AddDpadMapping(upkeyboardkey, downkeyboardkey, leftkeyboardkey, rightkeyboardkey);
                        break;
                    case MappingClass.GamePad:
                        var uppadkey = GetKey<Buttons>(dpad, "up");
                        var downpadkey = GetKey<Buttons>(dpad, "down");
                        var leftpadkey = GetKey<Buttons>(dpad, "left");
                        var rightpadkey = GetKey<Buttons>(dpad, "right");
                        AddDpadMapping(uppadkey, downpadkey, leftpadkey, rightpadkey);
                        break;
                    case MappingClass.PCPad:
                        var uppcpadkey = GetKey<PcGamePadKeys>(dpad, "up");
                        var downpcpadkey = GetKey<PcGamePadKeys>(dpad, "down");
                        var leftpcpadkey = GetKey<PcGamePadKeys>(dpad, "left");
                        var rightpcpadkey = GetKey<PcGamePadKeys>(dpad, "right");
                        AddDpadMapping(uppcpadkey,downpcpadkey,leftpcpadkey,rightpcpadkey);
                        break;
                    case MappingClass.Mouse:
                        var upmousekey = GetKey<MouseButtons>(dpad, "up");
                        var downmousekey = GetKey<MouseButtons>(dpad, "down");
                        var leftmousekey = GetKey<MouseButtons>(dpad, "left");
                        var rightmousekey = GetKey<MouseButtons>(dpad, "right");
                        AddDpadMapping(upmousekey, downmousekey, leftmousekey, rightmousekey);
                        break;
                    case MappingClass.None:
                        break;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Error in Setting: {0} \r\n\tStack{1}",
                    ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Parses the named attribute into enum T, ignoring case. An unknown name throws, which
        /// LoadSettings catches.
        /// </summary>
        public T GetKey<T>(XmlNode node, string key)
        {
            return (T)Enum.Parse(typeof(T), Utility.GetStringAttribute(node, key), true);
        }

        /// <summary>
        /// Each direction's keyboard binding is replaced and gets the Keyboard class bit; bindings
        /// from other devices stay.
        /// </summary>
        private void AddDpadMapping(Keys upkeyboardkey, Keys downkeyboardkey, Keys leftkeyboardkey, Keys rightkeyboardkey)
        {
            AddMapping(upkeyboardkey, VirtualPadKeys.Up);
            AddMapping(downkeyboardkey, VirtualPadKeys.Down);
            AddMapping(leftkeyboardkey, VirtualPadKeys.Left);
            AddMapping(rightkeyboardkey, VirtualPadKeys.Right);
        }

        #region IGameInput Members

		internal void ClearState()
		{
			// Before any Refresh there is nothing to hide, so the flag stays unset. Otherwise
			// readers see empty state until the next Refresh.
			if (_currentHistoryIndex == 0 )
			{
				return; 
			}
			_cleared = true;
		}

		public VirtualPadState GetPadState()
		{
			if (_currentHistoryIndex == 0 || _cleared)
			{
				return null;
			}
			int index = (_currentHistoryIndex - 1) % VirtualGamePad.HistoryDepth;
			return _keyStatesHistory[index];
		}


        public bool GetKeyPressed(int key)
        {
			// While cleared, returns false without a lookup; otherwise it reads Pressed from
			// GetKeyState.
			if (_cleared) 
			{
				return false;
			}
            VirtualPadKeyState state = GetKeyState(key);
            return (state.Pressed);
        }

        public bool GetKeyPressing(int key)
        {
			if (_cleared) 
			{
				return false;
			}
			VirtualPadKeyState state = GetKeyState(key);
            return (state.Pressing);
        }

        public bool GetKeyPressedOrPressing(int key)
        {
            // True for a new press or a held key; a key that is Released in this update gives
            // false.
            return (GetKeyPressed(key) || GetKeyPressing(key));
        }

        public VirtualPadKeyState GetKeyState(int key)
        {
            // Values outside 0 to VirtualPadKeys.Max - 1, such as -1 or Max itself, return Empty
            // instead of being cast to an undefined key.
            if ((key >= 0) && (key < (int)VirtualPadKeys.Max))
                return GetState((VirtualPadKeys)key);

            return GetSingleKeyState();
         }

        private VirtualPadKeyState GetSingleKeyState()
        {
            return VirtualPadKeyState.Empty;
        }

		public void Clear()
		{
			// Only masks the state. Mappings and history stay, and the next Refresh resumes
			// reporting.
			ClearState();
		}

		#endregion
	}
}
