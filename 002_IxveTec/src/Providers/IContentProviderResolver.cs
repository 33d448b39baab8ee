/*
 * Results are requested by type T, with or without a parameters object, from providers registered
 * through RegisterProvider.
 */
using IxveTec.Providers.Content;
using IxveTec.Services.Utils;

namespace IxveTec.Providers
{
    public interface IContentProviderResolver
    {
        T GetResult<T>(IContentProviderParameters param) where T : class;
        T GetResult<T>() where T : class;
        void RegisterProvider<M>(IContentProvider<M> provider);
    }
}
