/*
 * Enumerates virtual pad inputs: directions, rotations, actions, strong directions, face and
 * shoulder buttons, sticks, a modifier, system buttons and reload commands. Max comes after the
 * last key, so its value, 32, equals the key count.
 */
namespace com.talrerex.HurricaneXOL.Engine
{
    public enum VirtualPadKeys
    {
        Left,
        Right,
        Up,
        Down,

        LeftRotation,
        RightRotation,

        Jump,
        Punch,
        Defend,
        Evade,

        StrongLeft,
        StrongRight,
        StrongUp,
        StrongDown,

        A,
        X,
        B,
        Y,
        LB,
        RB,
        LT,
        RT,

        LeftStick,
        RightStick,

        Modifier,

        Record,
        Start,
        Back,

        ReloadGame,
        ReloadBone,
        ReloadUI,
        ReloadEffect,

        Max
    }
}
