/*
 * Base for a course download worker. Subclasses run the download through Start and Stop and report
 * back through the protected SetState, SetProgress and SetError, which raise the public events.
 * Reaching the finished state starts the book indexer given to the constructor, so a finished
 * download is followed by an index run.
 */
using System;
using IxveTec.Models.Enums;
using IxveTec.Services.Indexers;

namespace IxveTec.Services.Background
{
    public abstract class BookDownloaderBackgroundServiceHandler : IDisposable
    {
        public BookDownloaderStatesEnum State { get; private set; }
        public event Action<BookDownloaderStatesEnum> OnStateChanged;
        public event Action<String, Int64, Int64> OnProgress;
        public event Action<String, Exception> OnError;

        /// <summary>
        /// Minimum number of milliseconds between two progress reports; subclasses may change it.
        /// </summary>
        protected int RefreshTimeout = 2000;
        protected BookIndexerBackgroundServiceHandler Indexer;
        private DateTime ProgressRefreshedOn;

        public BookDownloaderBackgroundServiceHandler(BookIndexerBackgroundServiceHandler indexer)
        {
            Indexer = indexer;
        }

        public abstract String CourseId { get; }
        public abstract bool IsRuning { get; }

        public abstract void Start(String courseId);
        public abstract void Stop();

        protected virtual void SetState(BookDownloaderStatesEnum state)
        {
            State = state;
            OnStateChanged?.Invoke(State);

            // Only the finished state triggers indexing; every other state just updates State and
            // raises the event.
            if (state == BookDownloaderStatesEnum.finished)
                Indexer.Start(false);
        }

        protected virtual void SetProgress(Int64 currentBytes, Int64 totalBytes)
        {
            // Throttle: with the default 2000 ms, calls every 500 ms give one report about every 2
            // s and the values in between are dropped. The first call reports because
            // ProgressRefreshedOn starts at the earliest DateTime value.
            if ((DateTime.Now - ProgressRefreshedOn).TotalMilliseconds >= RefreshTimeout)
            {
                OnProgress?.Invoke(CourseId, currentBytes, totalBytes);
                // Subclass hook, run after the public event and only for reports that pass the
                // throttle.
                OnProgressEventInvoked(CourseId, currentBytes, totalBytes);

                ProgressRefreshedOn = DateTime.Now;
            }
        }

        protected virtual void SetError(String courseId, Exception exception)
        {
            OnError?.Invoke(courseId, exception);
        }

        protected virtual void OnProgressEventInvoked(String courseId, Int64 currentBytes, Int64 totalBytes) { }

        public abstract void Dispose();
    }
}
