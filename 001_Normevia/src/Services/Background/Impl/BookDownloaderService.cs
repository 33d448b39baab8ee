/*
 * Runs book archive downloads through the Android system download manager and reports their
 * progress to the base downloader handler. Start looks up the book's archive URL, removes earlier
 * downloads and enqueues a new request. It records the course id, download id, byte counts and
 * status in a private preferences file, so the state sits outside this object. StartRefresh then
 * polls once per DEFAULT_REFRESH_TIMEOUT_MS on a background task. Each tick DispatchStatusUpdates
 * reads the saved download and forwards its progress; when the download ends it copies a finished
 * file into book storage, deletes the temporary file and removes every download. State changes are
 * posted to the main thread and dropped while no user is signed in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Channels;
using Microsoft.Maui.ApplicationModel;
using Normevia.Platforms.Android.Utils;
using Normevia.Resources;
using IxveTec.Configuration;
using IxveTec.Models.Database.BookList;
using IxveTec.Models.Enums;
using IxveTec.Providers;
using IxveTec.Repositories;
using IxveTec.Services.Background;
using IxveTec.Services.Tracking;
using IxveTec.Utils;

namespace Normevia.Services.Background.Impl
{
    using System.Linq;
    using System.Threading.Tasks;

    using Android.Content;
    using Android.Database;
    using Android.Content.PM;

    using ADownloadManager = Android.App.DownloadManager;
    using AApp = Android.App;
    using AWidget = Android.Widget;

    /// <summary>
    /// Snapshot of one row from a download manager query, filled by MapDownloadItem.
    /// </summary>
    public class DownloadManagerItem
    {
        public long Id { get; set; }
        
        public string Title { get; set; }

        public string Uri { get; set; }

        public string LocalUri { get; set; }

        public long TotalBytes { get; set; }
        public long CurrentBytes { get; set; }

        public AApp.DownloadStatus Status { get; set; }
        public AApp.DownloadError Reason { get; set; }

        public override string ToString()
        {
            // A TotalBytes below 1 gives zero progress, so nothing is divided by zero. For
            // example, 512 of 2048 bytes gives 0.25, shown as 25.
            var progress = TotalBytes < 1 ? 0 : ((float)CurrentBytes / (float)TotalBytes);
            return $"{Id} {Status} {progress * 100}";
        }


    }
    public class BookDownloaderService : BookDownloaderBackgroundServiceHandler
    {
        /// <summary>
        /// Preference file and keys for the persisted download state; ClearSavedValues wipes every
        /// key at once.
        /// </summary>
        public const string DOWNLOAD_PREFERENCES = "DOWNLOAD_PREFERENCES";
        public const string KEY_SAVED_COURSE_ID = "KEY_SAVED_COURSE_ID";
        public const string KEY_SAVED_BOOK_TITLE = "KEY_SAVED_BOOK_TITLE";
        public const string KEY_SAVED_DOWNLOAD_ID = "KEY_SAVED_DOWNLOAD_ID";
        public const string KEY_SAVED_DOWNLOAD_STATUS = "KEY_SAVED_DOWNLOAD_STATUS";
        public const string KEY_SAVED_DOWNLOAD_CURRENT_BYTES = "KEY_SAVED_DOWNLOAD_CURRENT_BYTES";
        public const string KEY_SAVED_DOWNLOAD_TOTAL_BYTES = "KEY_SAVED_DOWNLOAD_TOTAL_BYTES";

        public const string TRACKING_EVENT_ERROR = "ANDROID_DOWNLOAD_ERROR";
        public const string TRACKING_EVENT_CODE = "REASON_CODE";

        /// <summary>
        /// Package looked up in ADownloaderInfo to tell whether the system download manager is
        /// installed and enabled.
        /// </summary>
        public const string ANDROID_DOWNLOAD_MANAGER_PACKAGE_ID = "com.android.providers.downloads";

        private ISharedPreferences DownloadPrefs
            => _context.GetSharedPreferences(DOWNLOAD_PREFERENCES, FileCreationMode.Private);

        private ADownloadManager ADownloader
            => _context.GetSystemService(Context.DownloadService) as ADownloadManager;

        /// <summary>
        /// Returns null when the package is not installed, so IsADownloaderEnabled reads false.
        /// </summary>
        private ApplicationInfo ADownloaderInfo
        {
            get
            {
                try
                {
                    return _context.PackageManager.GetApplicationInfo(ANDROID_DOWNLOAD_MANAGER_PACKAGE_ID, 0);
                }
                catch (PackageManager.NameNotFoundException)
                {
                    return null;
                }
            }
        }

        private bool IsADownloaderEnabled => ADownloaderInfo?.Enabled ?? false;

        /// <summary>
        /// -1 means no download has been recorded; this is also what remains after
        /// ClearSavedValues.
        /// </summary>
        private long SavedDownloadId
        {
            get => DownloadPrefs.GetLong(KEY_SAVED_DOWNLOAD_ID, -1);
            set
            {
                using var editor = DownloadPrefs.Edit();
                editor.PutLong(KEY_SAVED_DOWNLOAD_ID, value );
                editor.Apply();
            }
        }

        private string SavedCourseId
        {
            get => DownloadPrefs.GetString (KEY_SAVED_COURSE_ID, null);
            set
            {
                using var editor = DownloadPrefs.Edit();
                editor.PutString(KEY_SAVED_COURSE_ID, value );
                editor.Apply();
            }
        }

        /// <summary>
        /// Falls back to Pending when nothing is stored.
        /// </summary>
        private AApp.DownloadStatus SavedDownloadStatus
        {
            get => (AApp.DownloadStatus)DownloadPrefs.GetInt(KEY_SAVED_DOWNLOAD_STATUS, (int)AApp.DownloadStatus.Pending);
            set
            {
                using var editor = DownloadPrefs.Edit();
                editor.PutInt(KEY_SAVED_DOWNLOAD_STATUS, (int)value);
                editor.Apply();
            }
        }

        private long SavedCurrentBytes
        {
            get => DownloadPrefs.GetLong(KEY_SAVED_DOWNLOAD_CURRENT_BYTES, -1);
            set
            {
                using var editor = DownloadPrefs.Edit();
                editor.PutLong(KEY_SAVED_DOWNLOAD_CURRENT_BYTES, value);
                editor.Apply();
            }
        }

        private long SavedTotalBytes
        {
            get => DownloadPrefs.GetLong(KEY_SAVED_DOWNLOAD_TOTAL_BYTES, -1);
            set
            {
                using var editor = DownloadPrefs.Edit();
                editor.PutLong(KEY_SAVED_DOWNLOAD_TOTAL_BYTES, value);
                editor.Apply();
            }
        }

        private string SavedBookTitle
        {
            get => DownloadPrefs.GetString(KEY_SAVED_BOOK_TITLE, "");
            set
            {
                using var editor = DownloadPrefs.Edit();
                editor.PutString(KEY_SAVED_BOOK_TITLE, value );
                editor.Apply();
            }
        }

        /// <summary>
        /// Removes every key in the download preferences, including the course id and the download
        /// id.
        /// </summary>
        private void ClearSavedValues()
        {
            using var editor = DownloadPrefs.Edit();
            editor.Clear();
            editor.Apply();
        }

        /// <summary>
        /// Kept true between OnActivityStart and OnActivityStop; together with _isRunning it
        /// decides whether the poll loop keeps going.
        /// </summary>
        private bool _activityStarted = false;
        /// <summary>
        /// Guards against starting a second poll loop while one is already running.
        /// </summary>
        private volatile bool _isRefreshing = false;
        private volatile bool _isRunning = false;
        private string _courseId = null;

        private Context _context = null;

        private ITrackingService _trackingService;
        
        /// <summary>
        /// Reads the row the cursor is on now, so the caller must first move the cursor to a valid
        /// row.
        /// </summary>
        private DownloadManagerItem MapDownloadItem(ICursor cursor)
        {
            return new DownloadManagerItem()
            {
                Id = cursor.GetLong(cursor.GetColumnIndex(ADownloadManager.ColumnId)),
                Title = cursor.GetString(cursor.GetColumnIndex(ADownloadManager.ColumnTitle)),
                Uri = cursor.GetString(cursor.GetColumnIndex(ADownloadManager.ColumnUri)),
                LocalUri = cursor.GetString(cursor.GetColumnIndex(ADownloadManager.ColumnLocalUri)),

                TotalBytes = cursor.GetLong(cursor.GetColumnIndex(ADownloadManager.ColumnTotalSizeBytes)),
                CurrentBytes = cursor.GetLong(cursor.GetColumnIndex(ADownloadManager.ColumnBytesDownloadedSoFar)),

                Status = (AApp.DownloadStatus)cursor.GetInt(cursor.GetColumnIndex(ADownloadManager.ColumnStatus)),
                Reason = (AApp.DownloadError)cursor.GetInt(cursor.GetColumnIndex(ADownloadManager.ColumnReason)),
            };
        }
        
        /// <summary>
        /// Collects every download the query returns. If an error stops the loop, it is logged and
        /// the items read so far are returned.
        /// </summary>
        private List<DownloadManagerItem> GetAllDownloads()
        {
            var result = new List<DownloadManagerItem>();

            using var query = new ADownloadManager.Query();

            using var cursor = ADownloader.InvokeQuery(query);
            
            try
            {
                if (cursor != null && cursor.MoveToFirst())
                {
                    do
                    {
                        var item = MapDownloadItem(cursor);
                        result.Add(item);
                    } while (cursor.MoveToNext());
                }
            }
            catch (Exception e) 
            {
                _log.Error(e.Message);
            }
            finally
            {
                try
                {
                    // Errors thrown while closing are ignored so that they cannot replace the
                    // result.
                    cursor?.Close();
                }
                catch (Exception){}
            }

            return result;
        }

        /// <summary>
        /// Returns null when no row matches the id or the query fails.
        /// </summary>
        private DownloadManagerItem GetDownloadById(long id)
        {
            using var query = new ADownloadManager.Query();

            query.SetFilterById(new long[] { id });

            using var cursor = ADownloader.InvokeQuery(query);

            try
            {
                if (cursor != null && cursor.MoveToFirst())
                    return MapDownloadItem(cursor);
                else
                    return null;

            }
            catch (Exception e)
            {
                _log.Error(e.Message);
                return null;
            }
            finally
            {
                try
                {
                    cursor?.Close();
                }
                catch (Exception){}
            }
        }

        /// <summary>
        /// Returns the id that the download manager assigns, which Start saves as SavedDownloadId.
        /// The download may use metered networks and shows a visible notification.
        /// </summary>
        private long StartDownload(string url, string title = "", string description = "")
        {
            var request = new ADownloadManager.Request(Android.Net.Uri.Parse(url));

            request.SetTitle(title);
            request.SetDescription(description);
            request.SetAllowedOverMetered(true);
            request.SetNotificationVisibility(AApp.DownloadVisibility.Visible);

            return ADownloader.Enqueue(request);
        }

        /// <summary>
        /// Removes all downloads that GetAllDownloads found and then clears the saved state.
        /// </summary>
        private void StopAllDownloads()
        {
            var ids = GetAllDownloads()
                .Select(x => x.Id)
                .ToArray();

            // When there are no downloads, this returns early and the saved preferences are left
            // as they are.
            if (ids.Length == 0)
                return;

            ADownloader.Remove(ids);

            ClearSavedValues();
        }

        /// <summary>
        /// Starts one background poll loop. The do-while runs at least one tick after the first
        /// delay, even when the activity is stopped or nothing is running.
        /// </summary>
        private void StartRefresh()
        {
            if (_isRefreshing) return;
            _isRefreshing = true;

            
            TaskHelper.HandleCompletion(Task.Run(async () =>
            {
                try
                {
                    do
                    {
                        await Task.Delay(DEFAULT_REFRESH_TIMEOUT_MS);

                        DispatchStatusUpdates();

                    } while(_activityStarted && _isRunning && IsUserAuthenticated);
                }
                catch (Exception e)
                {
                    _log.Error(e.Message);
                }
                finally
                {
                    // Runs on every exit, normal or failed. The id of -1 sets the state to idle,
                    // and a total of -1 skips the progress update.
                    OnDownloadProgress (-1, -1, -1);
                    _isRefreshing = false;
                }
            }));

        }

        /// <summary>
        /// Moves the handler state forward from what the download manager reports for the saved
        /// download id.
        /// </summary>
        private void DispatchStatusUpdates()
        {
            var item = GetDownloadById(SavedDownloadId);

            // A missing row, for example after the downloads were removed, is treated as the end
            // of the download.
            if (item == null)
            {
                // downloadId not working
                SetDownloadFinishedStatus();
                return;
            }

            switch (item.Status)
            {
                case AApp.DownloadStatus.Pending:
                case AApp.DownloadStatus.Running:
                case AApp.DownloadStatus.Paused:
                    SetDownloadProgressStatus(item);
                    break;
                // A failure reports its reason, deletes the temporary file and then resets
                // everything through SetDownloadFinishedStatus.
                case AApp.DownloadStatus.Failed:
                    SetDownloadFailedStatus(item.Reason);
                    RemoveTempDownload(item);
                    SetDownloadFinishedStatus();
                    break;
                // Copying must happen before RemoveTempDownload, because that call deletes the
                // file at LocalUri.
                case AApp.DownloadStatus.Successful:
                    CopyTempDownloadToStorage(item);
                    RemoveTempDownload(item);
                    SetDownloadFinishedStatus();
                    break;
            }
        }

        private void CopyTempDownloadToStorage(DownloadManagerItem item)
        {
            // The target name is the saved course id plus the configured extension, e.g. course id
            // "42" and extension "zip" give "42.zip" in AppBookStoragePath.
            var filePath = Path.Combine(_appConfiguration.AppBookStoragePath, SavedCourseId + "." + _appConfiguration.DefaultFileEntryExt);

            try
            {
                _context.CopyContentFileToLocation(item.LocalUri, filePath);
            }
            catch (Exception e)
            {
                // Deletes a partly written target file so that no incomplete book stays in
                // storage.
                File.Delete(filePath);

                _log.Error(e.Message);
                _trackingService.TrackError(e, new Dictionary<string, string>());

                // An IOException is reported as insufficient space; every other failure is
                // reported as unknown.
                if (e is IOException)
                    SetDownloadFailedStatus (AApp.DownloadError.InsufficientSpace);
                else
                    SetDownloadFailedStatus (AApp.DownloadError.Unknown);
            }
        }

        private void RemoveTempDownload(DownloadManagerItem item)
        {
            try
            {
                _context.DeleteContentFile(item.LocalUri);
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
            }
        }

        /// <summary>
        /// Sends the reason code to tracking, then shows a toast and calls SetError on the main
        /// thread.
        /// </summary>
        private void SetDownloadFailedStatus(AApp.DownloadError reason)
        {
            var errorText = "";

            _trackingService.TrackEvent(TRACKING_EVENT_ERROR, 
                new Dictionary<string, string>() { { TRACKING_EVENT_CODE, $"{(int)reason}"  } });
            
            if (reason == AApp.DownloadError.InsufficientSpace) // insufficient space on device
                errorText = Strings.ErrorBookDownloadOutOfMemory;
            else
                errorText = Strings.ErrorBookDownloadCommon;

            // The course id is read now, because a following SetDownloadFinishedStatus may clear
            // the preferences before the posted action runs.
            var courseId = SavedCourseId;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var t = AWidget.Toast.MakeText(_context, errorText, AWidget.ToastLength.Long);
                t.Show();

                SetError(courseId, new Exception());
            });
        }

        /// <summary>
        /// Removes all downloads, clears the saved state and in-memory flags, and posts the
        /// finished state. The poll loop ends after this tick because _isRunning is false.
        /// </summary>
        private void SetDownloadFinishedStatus()
        {
            StopAllDownloads();
            _isRunning = false;
            _courseId = null;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                SetState(BookDownloaderStatesEnum.finished);
            });
        }

        /// <summary>
        /// Keeps _isRunning true so the poll loop continues, reloads _courseId from the preferences
        /// and saves the latest byte counts and status.
        /// </summary>
        private void SetDownloadProgressStatus(DownloadManagerItem item)
        {
            _isRunning = true;
            _courseId = SavedCourseId;
            SavedCurrentBytes = item.CurrentBytes;
            SavedTotalBytes = item.TotalBytes;
            SavedDownloadStatus = item.Status;

            OnDownloadProgress(item.Id, item.CurrentBytes, item.TotalBytes);
        }

        /// <summary>
        /// A negative id means idle, and any other id means processing. Progress is forwarded only
        /// when the total size is known, that is, above zero.
        /// </summary>
        private void OnDownloadProgress (long id, long currentBytes, long totalBytes)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (id < 0)
                    SetState(BookDownloaderStatesEnum.idle);
                else
                    SetState(BookDownloaderStatesEnum.processing);

                if (totalBytes > 0)
                    SetProgress(currentBytes, totalBytes);
            });
        }

        public BookDownloaderService(BookIndexerBackgroundServiceHandler indexer, Context context, IAppConfiguration appConfiguration, IBookIndexRepository indexRepo, ILog log, IAccountManager accountManager, ITrackingService trackingService)
            : base (indexer)
        {
            _context = context;
            _appConfiguration = appConfiguration;
            _indexRepo = indexRepo;
            _log = log;
            _accountManager = accountManager;
            _trackingService = trackingService;
        }
        
        public override string CourseId => _courseId;
        public override bool IsRuning => _isRunning;

        /// <summary>
        /// Begins downloading the archive for a course. A disabled download manager gets a toast
        /// and an error instead.
        /// </summary>
        public override void Start(string courseId)
        {
            if (!IsADownloaderEnabled)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var t = AWidget.Toast.MakeText(_context, Strings.ErrorBookDownloadServiceDeactivated, AWidget.ToastLength.Long);
                    t.Show();

                    SetError(courseId, new Exception());
                });
                return;
            }

            // These guards return before the try block, so in these cases no refresh is started.
            if (IsRuning || string.IsNullOrEmpty(courseId) || !IsUserAuthenticated) return;
            
            try
            {
                _isRunning = true;
                _courseId = courseId;
            
                // This must come before SavedCourseId is set, because StopAllDownloads clears the
                // preferences when it removes downloads.
                StopAllDownloads();
            
                SavedCourseId = courseId;
            
                var book = GetBookByCourseId(courseId);

                // When there is no archive URL, the in-memory and saved course are reset. The
                // finally block still starts a refresh.
                if (string.IsNullOrEmpty(book?.ArchiveUrl))
                {
                    _isRunning = false;
                    _courseId = null;
                    SavedCourseId = null;

                    return;
                }

                SetState(BookDownloaderStatesEnum.preparing);

                SavedBookTitle = book?.Title ?? "";

                var url = book?.ArchiveUrl?.Trim();

                // The book title becomes the notification description, and the returned id is what
                // later polls look up.
                SavedDownloadId = StartDownload (url, Strings.MessageDownloadTitle, SavedBookTitle);
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
                SetDownloadFailedStatus(AApp.DownloadError.Unknown);
            }
            finally
            {
                // Runs after success, failure and the early return for a missing URL, so the state
                // always gets polled.
                StartRefresh();
            }
        }

        /// <summary>
        /// After removing the downloads, a refresh lets the poll report the resulting state.
        /// </summary>
        public override void Stop()
        {
            StopAllDownloads();
            StartRefresh();
        }

        /// <summary>
        /// Allows the poll loop to keep running across ticks and starts it if it is not already
        /// active.
        /// </summary>
        public void OnActivityStart()
        {
            _activityStarted = true;
            StartRefresh();
        }

        /// <summary>
        /// The poll loop stops after its current tick, once this flag is false.
        /// </summary>
        public void OnActivityStop()
        {
            _activityStarted = false;
        }

        /// <summary>
        /// The id is not used; the next poll looks up SavedDownloadId instead.
        /// </summary>
        public void NotifyDownloadCompleted(long downloadId)
        {
            StartRefresh();
        }

        public override void Dispose()
        {
            
        }
        
        #region Services and resources
        
        private IAppConfiguration _appConfiguration;
        private IBookIndexRepository _indexRepo;
        private ILog _log;
        private IAccountManager _accountManager;

        private bool IsUserAuthenticated => _accountManager.CurrentUser != null;

        /// <summary>
        /// Returns the first web-service book index entry with a matching course id, or null when
        /// there is none.
        /// </summary>
        private BooksTableModel GetBookByCourseId(string courseId)
        {
            var list = _indexRepo.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.webService);

            return list
                .Where(x => x.CourseId == courseId)
                .FirstOrDefault();
        }

        #endregion

        #region Base class overrides

        /// <summary>
        /// Delay in milliseconds between poll ticks in StartRefresh.
        /// </summary>
        public const int DEFAULT_REFRESH_TIMEOUT_MS = 1000;

        /// <summary>
        /// These overrides drop errors, progress and state changes while no user is signed in.
        /// </summary>
        protected override void SetError(string courseId, Exception exception)
        {
            if (!IsUserAuthenticated)
                return;

            base.SetError(courseId, exception);
        }

        protected override void SetProgress(long currentBytes, long totalBytes)
        {
            if (!IsUserAuthenticated)
                return;

            base.SetProgress(currentBytes, totalBytes);
        }

        protected override void SetState(BookDownloaderStatesEnum state)
        {
            if (!IsUserAuthenticated)
                return;

            base.SetState(state);
        }
        #endregion
    }
}
