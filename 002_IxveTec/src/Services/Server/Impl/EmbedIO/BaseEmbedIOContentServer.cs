/*
 * Hosts an EmbedIO web server on localhost port 5657 that serves book content through
 * EmbedIOBookReaderModule, and can be started and stopped repeatedly. ResumeAsync creates a fresh
 * token source and server, runs it in the background and waits until it is listening. PauseAsync
 * cancels the token, waits for the run to end, disposes the server and resets the completion
 * handle so the next run can signal it. Subclasses can hook in before creation and after
 * destruction.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EmbedIO;
using SharpCompress.Compressors.PPMd;
using IxveTec.Configuration;
using IxveTec.Storages;
using IxveTec.Utils;

namespace IxveTec.Services.Server.Impl.EmbedIO
{
    public class BaseEmbedIOContentServer : IContentServer, IDisposable, EmbedIOBookReaderModule.IListener
    {
        /// <summary>
        /// Wait no more than 30 sec on web server Idle
        /// </summary>
        public const int COMPLETION_WAITING_TIMEOUT = 1000 * 30; // 30 sec

        protected IAppConfiguration _appConfig;
        protected IBookContentDataStorage _contentResolver;

        /// <summary>
        /// Server interface that handles all content request
        /// </summary>
        protected WebServer _server;

        /// <summary>
        /// Allows stop server execution
        /// </summary>
        protected CancellationTokenSource _tokenSource;

        /// <summary>
        /// Completion wait handle on stopping
        /// </summary>
        protected EventWaitHandle _serverCompletionWaitHandle;

        /// <summary>
        /// The finally sets the completion handle even when RunAsync throws, so PauseAsync does not
        /// have to sit out its full timeout.
        /// </summary>
        private void RunServer()
        {
            TaskHelper.HandleCompletion(Task.Run(async () => {
                try
                {
                    await _server.RunAsync(_tokenSource.Token);
                }
                finally
                {
                    _serverCompletionWaitHandle.Set();
                }
            }));
        }

        private async Task WaitForServer(WebServerState state = WebServerState.Listening)
        {
            var latch = new SemaphoreSlim(0);

            void stateHandler(object s, WebServerStateChangedEventArgs e)
            {
                if (e.NewState == state) latch.Release();
            }

            try
            {
                // The handler is attached before the state check so a transition between the check
                // and the subscription cannot be missed.
                _server.StateChanged += stateHandler;
                if (_server.State == state)
                {
                    // No need to wait - target stated is already reached
                    latch.Release();
                    return;
                }

                // Timeout or cancellation is swallowed by the catch, so callers continue after at
                // most 30 seconds even if the state was never reached.
                await latch.WaitAsync(COMPLETION_WAITING_TIMEOUT, _tokenSource.Token);
            }
            catch (Exception)
            {
                // ignore errors - just waiting server phase completed
            }
            finally
            {
                _server.StateChanged -= stateHandler;
                latch.Dispose();
            }
        }

        private int ServerPort = 5657;


        public event Func<Uri, Uri> OnOverrideRedirect;

        public Uri Endpoint { get; private set; }

        /// <summary>
        /// A cancelled source stays in place after PauseAsync, so the server reports inactive until
        /// ResumeAsync replaces it.
        /// </summary>
        public bool IsServerActive { get => _tokenSource != null && !_tokenSource.IsCancellationRequested; }

        public BaseEmbedIOContentServer(IAppConfiguration appConfig, IBookContentDataStorage contentResolver)
        {
            _appConfig = appConfig;
            _contentResolver = contentResolver;
            Endpoint = new Uri($"http://localhost:{ServerPort}/");
            // Manual reset: once set it stays set until PauseAsync resets it after a stop.
            _serverCompletionWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        /// <summary>
        /// Shutdown is started in the background and not awaited.
        /// </summary>
        public void Dispose()
        {
            TaskHelper.HandleCompletion(Task.Run(async () => {
                await this.PauseAsync();
                _contentResolver?.Dispose();
            }));
        }


        public Uri OnModuleOverrideRedirect(Uri uri)
        {
            // Returns null when no handler is attached.
            return OnOverrideRedirect?.Invoke(uri);
        }

        public Task ResumeAsync()
        {
            return Task.Run(async () => {
                if (IsServerActive == true) return;

                _tokenSource = new CancellationTokenSource();
                OnBeforeServerCreated();

                _server = new WebServer(ServerPort);
                _server.WithModule(new EmbedIOBookReaderModule(this, _appConfig, _contentResolver));
                RunServer();

                await WaitForServer(WebServerState.Listening);
                return;
            });
        }

        public Task PauseAsync()
        {
            return Task.Run(() =>
            {
                if (IsServerActive == false) return;
                _tokenSource?.Cancel();
                // Waits up to COMPLETION_WAITING_TIMEOUT for RunServer to signal that RunAsync has
                // returned before the server is disposed.
                _serverCompletionWaitHandle.WaitOne(COMPLETION_WAITING_TIMEOUT);
                _server?.Dispose();
                _server = null;
                OnAfterServerDestroyed();
                _serverCompletionWaitHandle.Reset();
            });
        }

        public Task SetCourseIdAsync(string courseId)
        {
            return Task.Run(() =>
            {
                // Only re-initializes the content storage; a running server keeps serving through
                // the same storage object.
                _contentResolver.Initialize(courseId);
            });
        }

        protected virtual void OnBeforeServerCreated()
        {
        }

        protected virtual void OnAfterServerDestroyed()
        {
        }
    }
}
