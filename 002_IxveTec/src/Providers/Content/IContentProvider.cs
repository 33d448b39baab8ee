/*
 * Generic provider producing a T from a parameters object;
 * IContentProviderResolver.RegisterProvider accepts these.
 */
namespace IxveTec.Providers.Content
{
    public interface IContentProvider<T>
    {
        T GetResult(IContentProviderParameters param);
    }
}
