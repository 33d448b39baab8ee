// Stands in for EmbedIO's WebModuleBase: a request handler mounted under a base route.
using System.Threading.Tasks;

namespace EmbedIO
{
    public abstract class WebModuleBase
    {
        protected WebModuleBase(string baseRoute)
        {
            BaseRoute = baseRoute;
        }

        internal string BaseRoute { get; }

        /// <summary>
        /// True when no later module gets the request after this one.
        /// </summary>
        public abstract bool IsFinalHandler { get; }

        protected abstract Task OnRequestAsync(IHttpContext context);

        internal Task HandleRequestAsync(IHttpContext context) => OnRequestAsync(context);
    }
}
