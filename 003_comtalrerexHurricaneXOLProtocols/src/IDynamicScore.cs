/*
 * Describes a score display with write-only alpha and size, an integer position and Release.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IDynamicScore
    {
        float Alpha
        {
            set;
        }
        float Size
        {
            set;
        }
        void SetLocation(int X, int Y);
        void Release();
    }
}
