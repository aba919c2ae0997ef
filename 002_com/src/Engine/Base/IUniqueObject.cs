/*
 * Declares a contract for objects that report an integer identifier.
 */
namespace Engine.Base
{
    public interface IUniqueObject
    {
        int GetUniqueID();
    }
}
