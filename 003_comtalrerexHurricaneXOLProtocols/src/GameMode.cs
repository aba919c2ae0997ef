/*
 * Names the game modes with fixed values 0 to 4.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public enum GameMode
    {
        Story = 0,
        StoryReplay = 1,
        Challenge = 2,
        CoopCampaign = 3,
        Vs = 4
    }
}
