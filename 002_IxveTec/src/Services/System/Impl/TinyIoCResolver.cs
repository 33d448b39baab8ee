/*
 * Adapts a TinyIoC container to the resolver interface, passing each Get<T> straight to the
 * container's Resolve<T>.
 */
using TinyIoC;

namespace IxveTec.Services.System.Impl
{
    public class TinyIoCResolver : IxveTec.Services.Utils.IResolver
    {
        private TinyIoCContainer _container;

        public TinyIoCResolver(TinyIoCContainer container)
        {
            _container = container;
        }

        public T Get<T>() where T : class
        {
            return _container.Resolve<T>();
        }
    }
}
