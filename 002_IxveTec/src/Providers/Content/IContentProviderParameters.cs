/*
 * Empty marker interface; any object passed to a provider's GetResult must implement it.
 */
namespace IxveTec.Providers.Content
{
    public interface IContentProviderParameters
    {
    }
}
