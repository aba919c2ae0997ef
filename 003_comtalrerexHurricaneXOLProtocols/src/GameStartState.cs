/*
 * Names the ways a game can start, with fixed values 0 to 3.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public enum GameStartState
    {
        Continue = 0,
        Restart = 1,
        Normal = 2,
        NewGame = 3
    }
}
