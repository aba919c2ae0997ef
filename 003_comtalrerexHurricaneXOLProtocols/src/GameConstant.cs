/*
 * Gathers shared constants in one static class. Integer ids are made by hashing fixed names with
 * Utility.GetStringHash once, when the type is initialized. The readonly fields hold sound names,
 * message levels, input thresholds, material slot indices, adventure map and demo timings, and
 * option switches.
 */
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public class GameConstant
    {
        // shadertech use
        ///constant value of system settings below

        public static int EffectID_Target = Utility.GetStringHash("target");
        /// <summary>
        /// Each id is only the hash of its name, so code matching these ids must hash the same name
        /// with the same Utility.GetStringHash call rather than compare strings.
        /// </summary>
        public static int EffectID_Position = Utility.GetStringHash("position");
        public static int EffectID_Velocity = Utility.GetStringHash("velocity");
        public static int EffectID_Radius = Utility.GetStringHash("radius");
        public static int EffectID_Quantity = Utility.GetStringHash("quantity");
        public static int EffectID_LowBloodStrength = Utility.GetStringHash("LowBloodStrength");

        //具体某个效果节点的标识名字
        public static int EffectNodeID_Hurricane = Utility.GetStringHash("Hurricane");
        public static int EffectNodeID_PostProcess = Utility.GetStringHash("PostProcess");

        /// <summary>
        /// for triggers
        /// </summary>
        public static int MotionID_Motion0 = Utility.GetStringHash("motion0");
        public static int MotionID_Motion1 = Utility.GetStringHash("motion1");

        /// <summary>
        /// Left and right are hashed from lower-case names; a different case gives a different
        /// string and so, in general, a different id.
        /// </summary>
        public static int MotionID_Left = Utility.GetStringHash("left");
        public static int MotionID_Right = Utility.GetStringHash("right");

        // for body part setting
        public static int BoneID_Pelvis = Utility.GetStringHash("pelvis");
        // constant value END

        #region UI Gestures & Sounds

        // menu sounds
        public static readonly string UISoundSelect = "Select";
        /// <summary>
        /// Sound names are plain strings and differ in style, so each must be kept exactly as the
        /// sound is named where it is looked up.
        /// </summary>
        public static readonly string UISoundConfirm = "Confirm";
        public static readonly string UISoundBack = "Back";
        public static readonly string UISoundNewScroll = "NewScroll";
        public static readonly string UISoundNewLevel = "NewLevel";
        public static readonly string UISoundLevelClear = "LevelClear";
        public static readonly string UISoundStart = "sfx_ui_start";
        #endregion


        #region Message types for AddGameMessage

        /// <summary>
        /// INFOLEVEL_LOADGAME_FAILED and INFOLEVEL_SAVEGAME_FAILED share the value 64, so a check
        /// on level 64 matches both.
        /// </summary>
        public static readonly int INFOLEVEL_GAMEMESSAGE = 4;
        public static readonly int INFOLEVEL_GAMEPAD_DISCONNECTED = 32;
        public static readonly int INFOLEVEL_PREPARINGDEVICE = 62;
        public static readonly int INFOLEVEL_SAVINGLOADINGGAME = 63;
        public static readonly int INFOLEVEL_LOADGAME_FAILED = 64;
        public static readonly int INFOLEVEL_SAVEGAME_FAILED = 64;
        #endregion

        #region thumb stick check constants
        /// <summary>
        /// The thresholds are not symmetric: up needs 0.6 and down needs 0.4, left and right both
        /// need 0.7, and both triggers need 0.5.
        /// </summary>
        public static readonly float ThumbStickCheckUpThreshold = 0.6f;
        public static readonly float ThumbStickCheckDownThreshold = 0.4f;
        public static readonly float ThumbStickCheckLeftThreshold = 0.7f;
        public static readonly float ThumbStickCheckRightThreshold = 0.7f;
        public static readonly float RightTriggerThreshold = 0.5f;
        public static readonly float LeftTriggerThreshold = 0.5f;
        #endregion

        #region special material slot ids
        /// <summary>
        /// Slot indices run from 0 to 3, and SPECIALMATERIAL_SLOT_MAX equals their count of 4, so
        /// it can size an array of slots.
        /// </summary>
        public static readonly int SPECIALMATERIAL_SLOT_DEFLECTGLOW = 0;
        public static readonly int SPECIALMATERIAL_SLOT_POWGLOW = 1;
        public static readonly int SPECIALMATERIAL_SLOT_GREENGLOW = 2;
        public static readonly int SPECIALMATERIAL_SLOT_DARKEN = 3;
        public static readonly int SPECIALMATERIAL_SLOT_MAX = 4;
        #endregion

        #region Show Adventure Map UI Option
        /// <summary>
        /// Interval and animation speed values for the adventure map UI, fixed after type
        /// initialization.
        /// </summary>
        public static readonly float AdventureMap_ShowWaitInterval = 0.25f;
        public static readonly float AdventureMap_ShowFocusInterval = 0.85f;
        public static readonly float AdventureMap_ShowChangeInterval = 0.55f;
        public static readonly float AdventureMap_ControlInterval = 0.2f;
        public static readonly float AdventureMap_AnimSpeed = 6;
        public static readonly float AdventureMap_RedbackAnimSpeed = 2;
        public static readonly float AdventureMap_LevelFlashAnimSpeed = 0.3f;
        public static readonly float AdventureMap_LevelFlashGenSpeed = 10;
        #endregion

        #region Show Demo UI Option
        public static readonly float Demo_WaitTime = 5.5f;
        #endregion

        #region Options Infomations

        /// <summary>
        /// Difficulty can be set from the options, but tutorial mode cannot.
        /// </summary>
        public static readonly bool AllowDifficultySetting = true;
        public static readonly bool AllowTutorialModeSetting = false;

        #endregion
    }
}
