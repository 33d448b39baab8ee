/*
 * Returns an instance of a requested reference type T.
 */
namespace IxveTec.Services.Utils
{
    public interface IResolver
    {
        T Get<T>() where T : class;
    }
}
