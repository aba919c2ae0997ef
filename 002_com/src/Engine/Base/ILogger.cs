/*
 * Declares a logger contract in which each logger can point to another through NextLogger.
 */
namespace Engine.Base
{
    public interface ILogger
    {
        void Close();
        void WriteLine(Log.Category category, string message);

        ILogger NextLogger
        {
            get;
            set;
        }
    }
}
