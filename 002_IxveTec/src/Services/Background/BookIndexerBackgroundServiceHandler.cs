/*
 * Runs book indexing in the background as one chain: web catalogue books, then web covers started
 * alongside, then locally stored books, then their covers. Each pass is marked as running by a
 * non-null cancellation source, which both blocks a second start of the same pass and lets Stop
 * cancel it. The two cover passes share a one-slot semaphore, so they run one after another. State
 * changes and finished covers reach listeners through the two events.
 */
using IxveTec.Models.Events;
using IxveTec.Providers;
using IxveTec.Services.Indexers;
using IxveTec.Utils;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxveTec.Configuration;

namespace IxveTec.Services.Background
{
    public abstract class BookIndexerBackgroundServiceHandler : IDisposable
    {
        public delegate void BookIndexingStateChangedDelegate(BooksIndexationServiceStates oldValue, BooksIndexationServiceStates newValue);
        public delegate void CoverCompletedDelegate(string id, string coverPath);
        public event BookIndexingStateChangedDelegate OnBookIndexingStateChanged;
        public event CoverCompletedDelegate OnCoverCompleted;

        private BooksIndexationServiceStates _previousBookIndexingState;

        public BooksIndexationServiceStates BookIndexingState { get; private set; }
        public int LaunchesCounter { get; private set; }

        /// <summary>
        /// Null while the matching pass is not running; set at the start of a pass and cleared in
        /// its finally block.
        /// </summary>
        protected CancellationTokenSource BookIndexingTokenSource;
        protected CancellationTokenSource CoverWebIndexingTokenSource;
        protected CancellationTokenSource CoverStorageIndexingTokenSource;
        /// <summary>
        /// One slot, so a storage cover pass started while the web cover pass runs waits until that
        /// pass releases it.
        /// </summary>
        protected readonly SemaphoreSlim CoversIndexingSemaphore = new SemaphoreSlim(1, 1);

        protected readonly ILog Log;
        protected readonly IBookStorageIndexer StorageIndexer;
        protected readonly IBookCoversIndexer BookCoversIndexer;
        protected readonly IAppConfiguration AppConfig;

        public BookIndexerBackgroundServiceHandler(ILog log, IAppConfiguration appConfig, IBookStorageIndexer bookStorageIndexer, IBookCoversIndexer bookCoversIndexer)
        {
            Log = log;
            AppConfig = appConfig;
            StorageIndexer = bookStorageIndexer;
            BookCoversIndexer = bookCoversIndexer;
        }

        private async Task BeginBookIndexing(bool forceRefresh)
        {
            // A call made while indexing is already in progress returns at once without starting a
            // second run.
            if (BookIndexingTokenSource != null) return;

            try
            {
                BookIndexingTokenSource = new CancellationTokenSource();
                SetBookIndexingState(BooksIndexationServiceStates.indexWebItems);
                await StorageIndexer.IndexWebServiceBooksAsync(BookIndexingTokenSource.Token, forceRefresh);

                // Not awaited, so web covers are fetched while storage books are indexed; the
                // task's outcome is left to TaskHelper.HandleCompletion.
                TaskHelper.HandleCompletion(BeginCoverWebIndexing(forceRefresh));

                SetBookIndexingState(BooksIndexationServiceStates.indexStorageItems);
                await StorageIndexer.IndexFileStorageBooksAsync(BookIndexingTokenSource.Token, BooksIndexProgress, forceRefresh);

                // Started only after the storage book step has completed, and likewise not
                // awaited.
                TaskHelper.HandleCompletion(BeginCoverStorageIndexing(forceRefresh));
            }
            finally
            {
                // Runs on success, cancellation or failure, so a later Start can run again;
                // finished is reported even while cover passes may still be running.
                BookIndexingTokenSource = null;
                SetBookIndexingState(BooksIndexationServiceStates.finished);
            }
        }

        private async Task BeginCoverWebIndexing(bool forceRefresh)
        {
            if (CoverWebIndexingTokenSource != null) return;

            try
            {
                // Set before waiting on the semaphore, so a repeat call returns even while this
                // pass is still queued behind the other cover pass.
                CoverWebIndexingTokenSource = new CancellationTokenSource();
                await CoversIndexingSemaphore.WaitAsync();
                await BookCoversIndexer.IndexWebServiceCoversAsync(CoverWebIndexingTokenSource.Token, CoverIndexProgress, forceRefresh);
            }
            finally
            {
                CoverWebIndexingTokenSource = null;
                CoversIndexingSemaphore.Release();
            }
        }

        private async Task BeginCoverStorageIndexing(bool forceRefresh)
        {
            if (CoverStorageIndexingTokenSource != null) return;

            try
            {
                CoverStorageIndexingTokenSource = new CancellationTokenSource();
                await CoversIndexingSemaphore.WaitAsync();
                await BookCoversIndexer.IndexBookStorageCoversAsync(CoverStorageIndexingTokenSource.Token, CoverIndexProgress, forceRefresh);
            }
            finally
            {
                CoverStorageIndexingTokenSource = null;
                CoversIndexingSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns without waiting; the chain runs in the background and its outcome is handled by
        /// TaskHelper.HandleCompletion.
        /// </summary>
        public void Start(bool forceRefresh = false)
        {
            TaskHelper.HandleCompletion(BeginBookIndexing(forceRefresh));
        }

        public virtual void Stop()
        {
            // Cancels only the passes whose source is non-null, that is, those running or queued
            // on the semaphore.
            BookIndexingTokenSource?.Cancel();
            CoverWebIndexingTokenSource?.Cancel();
            CoverStorageIndexingTokenSource?.Cancel();
        }

        protected void SetBookIndexingState(BooksIndexationServiceStates state)
        {
            // Counts a launch only when leaving idle for a greater state; this class never sets
            // idle itself, so a move from finished to indexWebItems is not counted.
            if (BookIndexingState == BooksIndexationServiceStates.idle && state > BooksIndexationServiceStates.idle)
            {
                LaunchesCounter++;
            }

            this.BookIndexingState = state;
            // Listeners get the state from before this call and the new one; on the first call the
            // previous value is the field's default.
            this.OnBookIndexingStateChanged?.Invoke(_previousBookIndexingState, this.BookIndexingState);
            _previousBookIndexingState = state;
        }

        /// <summary>
        /// Passed as the progress callback for storage book indexing; empty here, so subclasses may
        /// override it.
        /// </summary>
        protected virtual void BooksIndexProgress(IndexServiceOnProgressEventArgs args)
        {
            
        }

        protected virtual void CoverIndexProgress(IndexServiceOnProgressEventArgs args)
        {
            // The path joins the configured covers folder with the filename template filled with
            // the course id, e.g. template {0}.png and id 17 give 17.png in that folder.
            var coverPath = Path.Combine(AppConfig.AppBookCoversStoragePath, String.Format(AppConfig.AppBookCoversFilenameTemplate, args.CourseId));
            this.OnCoverCompleted?.Invoke(args.CourseId, coverPath);
        }

        protected virtual void BeforeStart()
        {
        }

        protected virtual void AfterFinished()
        {
        }

        /// <summary>
        /// Disposing only cancels passes that are running.
        /// </summary>
        public virtual void Dispose()
        {
            Stop();
        }
    }
}
