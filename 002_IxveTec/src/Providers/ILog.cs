/*
 * Logging contract with error and info levels, each with or without a tag.
 */
namespace IxveTec.Providers
{
    public interface ILog
    {
        void Error(string tag, string message);
        void Error(string message);
        void Info(string tag, string message);
        void Info(string message);
    }
}
