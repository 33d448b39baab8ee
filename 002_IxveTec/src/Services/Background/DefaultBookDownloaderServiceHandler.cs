/*
 * Runs one book download at a time for a course id, using a cancellation source as the running
 * flag and reporting state, progress and errors through the base class members.
 */
using IxveTec.Models.Enums;
using IxveTec.Services.Indexers;
using System;
using System.Threading;

namespace IxveTec.Services.Background
{
    public sealed class DefaultBookDownloaderServiceHandler : BookDownloaderBackgroundServiceHandler
    {
        private GenericBookDownloader _downloader;
        private CancellationTokenSource _tokenSource;
        private string _courseIdInstance;

        public DefaultBookDownloaderServiceHandler(BookIndexerBackgroundServiceHandler indexer, GenericBookDownloader downloader) : base(indexer)
        {
            _downloader = downloader;
        }

        public override void Dispose()
        {
            Stop();
        }

        public override string CourseId => _courseIdInstance;
        public override bool IsRuning => this._tokenSource != null;

        /// <summary>
        /// async void, so callers cannot await it; any exception from the download goes to SetError
        /// with the course id, and the finally block then clears the running flag and the id.
        /// </summary>
        public override async void Start(string courseId)
        {
            if (this.IsRuning) return;

            try
            {
                this._tokenSource = new CancellationTokenSource();
                this._courseIdInstance = courseId;
                await this._downloader.DownloadBookAsync(courseId, this._tokenSource.Token, SetState, SetProgress);
            }
            catch(Exception ex)
            {
                SetError(_courseIdInstance, ex);
            }
            finally
            {
                this._tokenSource = null;
                this._courseIdInstance = null;
            }
        }

        /// <summary>
        /// Requests cancellation of the current download; with nothing running it does nothing.
        /// </summary>
        public override void Stop()
        {
            this._tokenSource?.Cancel();
        }
    }
}
