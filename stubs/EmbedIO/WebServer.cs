// Stands in for EmbedIO's WebServer, WebServerState and WebServerStateChangedEventArgs:
// System.Net.HttpListener serves http://localhost:<port>/ and http://127.0.0.1:<port>/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace EmbedIO
{
    public enum WebServerState
    {
        Created,
        Listening,
        Stopped
    }

    public class WebServerStateChangedEventArgs : EventArgs
    {
        public WebServerStateChangedEventArgs(WebServerState newState)
        {
            NewState = newState;
        }

        public WebServerState NewState { get; }
    }

    public class WebServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<WebModuleBase> _modules = new List<WebModuleBase>();

        public WebServer(int port)
        {
            _listener.Prefixes.Add($"http://localhost:{port}/");
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public WebServerState State { get; private set; } = WebServerState.Created;

        public event EventHandler<WebServerStateChangedEventArgs> StateChanged;

        public void WithModule(WebModuleBase module)
        {
            _modules.Add(module);
        }

        /// <summary>
        /// Listens until the token is cancelled, handling each request on its own task.
        /// </summary>
        public async Task RunAsync(CancellationToken cancellationToken)
        {
            _listener.Start();
            SetState(WebServerState.Listening);
            using (cancellationToken.Register(() => _listener.Stop()))
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception) when (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    _ = HandleAsync(context, cancellationToken);
                }
            }
            SetState(WebServerState.Stopped);
        }

        /// <summary>
        /// Passes the request to each module whose base route starts its path, up to the first final
        /// handler, answers 404 when no module matched, and closes the response.
        /// </summary>
        private async Task HandleAsync(HttpListenerContext listenerContext, CancellationToken cancellationToken)
        {
            try
            {
                var context = new HttpContext(listenerContext, cancellationToken);
                var path = listenerContext.Request.Url.AbsolutePath;
                var handled = false;
                foreach (var module in _modules.Where(m => path.StartsWith(m.BaseRoute, StringComparison.Ordinal)))
                {
                    handled = true;
                    await module.HandleRequestAsync(context);
                    if (module.IsFinalHandler) break;
                }
                if (!handled) listenerContext.Response.StatusCode = (int)HttpStatusCode.NotFound;
            }
            finally
            {
                listenerContext.Response.Close();
            }
        }

        private void SetState(WebServerState state)
        {
            State = state;
            StateChanged?.Invoke(this, new WebServerStateChangedEventArgs(state));
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
