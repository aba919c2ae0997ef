#region Using Directives

using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

using com.talrerex.HurricaneXOL.Engine;
#endregion

namespace com.talrerex.HurricaneXOL.Protocols.Input
{
    public partial class VirtualGamePad
    {
        #region virtual mapping initialization

        private void AddDpadMapping(Buttons up, Buttons down, Buttons left, Buttons right)
        {
            AddMapping(up, VirtualPadKeys.Up);
            AddMapping(down, VirtualPadKeys.Down);
            AddMapping(left, VirtualPadKeys.Left);
            AddMapping(right, VirtualPadKeys.Right);
        }

        private void AddDpadMapping(PcGamePadKeys up, PcGamePadKeys down, PcGamePadKeys left, PcGamePadKeys right)
        {
            AddMapping(up, VirtualPadKeys.Up);
            AddMapping(down, VirtualPadKeys.Down);
            AddMapping(left, VirtualPadKeys.Left);
            AddMapping(right, VirtualPadKeys.Right);
        }

        private void AddDpadMapping(MouseButtons up, MouseButtons down, MouseButtons left, MouseButtons right)
        {
            AddMapping(up, VirtualPadKeys.Up);
            AddMapping(down, VirtualPadKeys.Down);
            AddMapping(left, VirtualPadKeys.Left);
            AddMapping(right, VirtualPadKeys.Right);
        }
        #endregion

        #region IGameInput Members

        /// <summary>
        /// This pad keeps no state per tag: the tagged calls answer as the untagged ones.
        /// </summary>
        public bool GetKeyPressed(int key, int tag)
        {
            return GetKeyPressed(key);
        }

        public bool GetKeyPressing(int key, int tag)
        {
            return GetKeyPressing(key);
        }

        public bool GetComboPressed(int key, bool threshold, bool starterThreshold)
        {
            return GetComboState(key, threshold, starterThreshold).Pressed;
        }

        /// <summary>
        /// The key's state when it is pressed again within ComboThreshold of its last press
        /// (RepeatCount > 1). Without threshold every press counts; with starterThreshold the
        /// combo's first press counts too.
        /// </summary>
        public VirtualPadKeyState GetComboState(int key, bool threshold, bool starterThreshold)
        {
            VirtualPadKeyState state = GetKeyState(key);
            return Counts(state, state.RepeatCount > 1, threshold, starterThreshold);
        }

        public bool GetChainPressed(int key, bool threshold, bool starterThreshold)
        {
            return GetChainState(key, threshold, starterThreshold).Pressed;
        }

        /// <summary>
        /// The key's state when it is pressed within ComboThreshold after a press of another key,
        /// which still holds a RepeatCount then and has not been held longer than ComboThreshold.
        /// </summary>
        public VirtualPadKeyState GetChainState(int key, bool threshold, bool starterThreshold)
        {
            VirtualPadKeyState state = GetKeyState(key);
            bool chained = false;
            VirtualPadState padState = State;
            if (state.Pressed && padState != null)
            {
                foreach (KeyValuePair<int, VirtualPadKeyState> other in padState.States)
                {
                    if (other.Key != key && !other.Value.Pressed && other.Value.RepeatCount > 0 && other.Value.HoldMs <= ComboThreshold)
                    {
                        chained = true;
                        break;
                    }
                }
            }
            return Counts(state, chained, threshold, starterThreshold);
        }

        private static VirtualPadKeyState Counts(VirtualPadKeyState state, bool followed, bool threshold, bool starterThreshold)
        {
            if (state.Pressed && (!threshold || followed || (starterThreshold && state.RepeatCount == 1)))
            {
                return state;
            }
            return VirtualPadKeyState.Empty;
        }
        #endregion
    }
}
