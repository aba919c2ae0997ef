/*
 * Describes an arc with a read-only ID, a free object Tag and a settable Passable flag.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IArc
    {
        int ID
        {
            get;
        }
        object Tag
        {
            get;
            set;
        }
        bool Passable
        {
            get;
            set;
        }
    }

}
