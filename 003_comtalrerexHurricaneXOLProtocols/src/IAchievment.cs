/*
 * Declares how to activate an achievement by index and how to ask whether it is active.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IAchievment
    {
        void Active(int index);
        bool GetIsActive(int index);
    }
}
