/*
 * Lists the camera modes with fixed integer values 0 to 14, so casting an int from that range
 * gives exactly one mode.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public enum GameCameraMode
    {
        Manual = 0,
        Scene = 1,
        Default = 2,
        Fight = 3,
        FightX = 4,
        FightY = 5,
        Circle = 6,
        CircleLookDown = 7,
        CircleLookUp = 8,
        CircleWideScreen = 9,
        FightWide = 10,
        Trace = 11,
        Director = 12,
        Dual = 13,
        Free = 14
    }
}
