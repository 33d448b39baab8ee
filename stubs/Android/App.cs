// Stands in for Android.App: the application and activity lifecycles (driven by AndroidHost), alert dialogs recorded
// and written to the console with buttons a caller can press, and a download manager that really downloads over HTTP
// into files under the host's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            _callbacks.Add(callback);
        }

        internal void DispatchActivityLifecycle(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in _callbacks.ToArray())
            {
                call(callback);
            }
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityStarted(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityStopped(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityDestroyed(Activity activity);
        }
    }

    // The lifecycle methods are protected internal so that AndroidHost can call them as the system does.
    public class Activity : Context
    {
        internal Application Application;

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
            Application.DispatchActivityLifecycle(x => x.OnActivityCreated(this, savedInstanceState));
        }

        protected internal virtual void OnStart()
        {
            Application.DispatchActivityLifecycle(x => x.OnActivityStarted(this));
        }

        protected internal virtual void OnResume()
        {
            Application.DispatchActivityLifecycle(x => x.OnActivityResumed(this));
        }

        protected internal virtual void OnPause()
        {
            Application.DispatchActivityLifecycle(x => x.OnActivityPaused(this));
        }

        protected internal virtual void OnStop()
        {
            Application.DispatchActivityLifecycle(x => x.OnActivityStopped(this));
        }

        protected internal virtual void OnDestroy()
        {
            Application.DispatchActivityLifecycle(x => x.OnActivityDestroyed(this));
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        const int ButtonPositive = -1;
        const int ButtonNegative = -2;

        EventHandler<DialogClickEventArgs> _positive;
        EventHandler<DialogClickEventArgs> _negative;

        // Every dialog shown so far, newest last: what a person would see on the screen.
        public static List<AlertDialog> Shown { get; } = new List<AlertDialog>();

        public string Title { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public View View { get; private set; }

        public string PositiveButton { get; private set; }

        public string NegativeButton { get; private set; }

        // Pressing a button runs its listener on the main thread, as Android does.
        public void ClickPositive()
        {
            // Unlike Android, where pressing a dialog button also dismisses the dialog, this
            // leaves the dialog in Shown.
            Looper.MainLooper.Post(() => _positive?.Invoke(this, new DialogClickEventArgs(ButtonPositive)));
        }

        public void ClickNegative()
        {
            Looper.MainLooper.Post(() => _negative?.Invoke(this, new DialogClickEventArgs(ButtonNegative)));
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog = new AlertDialog();

            /// <summary>
            /// The context is ignored in this stub, whereas Android uses it to create and theme the
            /// dialog.
            /// </summary>
            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                _dialog.Title = title;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _dialog.Cancelable = cancelable;
                return this;
            }

            public Builder SetView(View view)
            {
                _dialog.View = view;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.PositiveButton = text;
                _dialog._positive = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.NegativeButton = text;
                _dialog._negative = handler;
                return this;
            }

            /// <summary>
            /// Nothing is drawn and there is no way to cancel the dialog, so Cancelable and View
            /// only get stored; on Android, Show displays the dialog, and a cancelable one closes
            /// on back press or outside touch.
            /// </summary>
            public AlertDialog Show()
            {
                lock (Shown)
                {
                    Shown.Add(_dialog);
                }

                Console.WriteLine($"AlertDialog: {_dialog.Title} [{_dialog.PositiveButton}] [{_dialog.NegativeButton}]");
                return _dialog;
            }
        }
    }

    public enum DownloadStatus
    {
        Pending = 1,
        Running = 2,
        Paused = 4,
        Successful = 8,
        Failed = 16,
    }

    // Besides these, a failed download's reason is the HTTP status code, as on Android.
    public enum DownloadError
    {
        Unknown = 1000,
        InsufficientSpace = 1006,
    }

    public enum DownloadVisibility
    {
        Visible = 0,
    }

    public class DownloadManager : Java.Lang.Object
    {
        public const string ColumnId = "_id";
        public const string ColumnTitle = "title";
        public const string ColumnUri = "uri";
        public const string ColumnLocalUri = "local_uri";
        public const string ColumnTotalSizeBytes = "total_size";
        public const string ColumnBytesDownloadedSoFar = "bytes_so_far";
        public const string ColumnStatus = "status";
        public const string ColumnReason = "reason";

        static readonly string[] Columns =
        {
            ColumnId, ColumnTitle, ColumnUri, ColumnLocalUri, ColumnTotalSizeBytes, ColumnBytesDownloadedSoFar, ColumnStatus, ColumnReason,
        };

        static readonly HttpClient Http = new HttpClient();

        readonly List<Download> _downloads = new List<Download>();
        long _lastId;

        public long Enqueue(Request request)
        {
            var download = new Download
            {
                Id = Interlocked.Increment(ref _lastId),
                Title = request.Title,
                Uri = request.Uri.ToString(),
            };
            download.LocalPath = Path.Combine(Context.DataDir, "downloads", download.Id.ToString());

            lock (_downloads)
            {
                _downloads.Add(download);
            }

            // The download starts at once on the thread pool, with no waiting for a network or a
            // retry policy as Android's download service has.
            Task.Run(() => RunAsync(download));
            return download.Id;
        }

        public ICursor InvokeQuery(Query query)
        {
            lock (_downloads)
            {
                var rows = _downloads
                    .Where(x => query.Ids == null || query.Ids.Contains(x.Id))
                    .Select(x => new object[]
                    {
                        x.Id, x.Title, x.Uri, new System.Uri(x.LocalPath).AbsoluteUri, x.TotalBytes, x.BytesSoFar, (int)x.Status, x.Reason,
                    })
                    .ToList();

                return new MatrixCursor(Columns, rows);
            }
        }

        // Cancels the downloads and deletes their files.
        public int Remove(params long[] ids)
        {
            lock (_downloads)
            {
                var removed = _downloads.Where(x => ids.Contains(x.Id)).ToList();

                foreach (var download in removed)
                {
                    download.Cancel.Cancel();
                    _downloads.Remove(download);

                    if (File.Exists(download.LocalPath))
                    {
                        File.Delete(download.LocalPath);
                    }
                }

                return removed.Count;
            }
        }

        static async Task RunAsync(Download download)
        {
            var token = download.Cancel.Token;

            try
            {
                using var response = await Http.GetAsync(download.Uri, HttpCompletionOption.ResponseHeadersRead, token);

                if (!response.IsSuccessStatusCode)
                {
                    download.Fail((int)response.StatusCode);
                    return;
                }

                var folder = Path.GetDirectoryName(download.LocalPath);
                Directory.CreateDirectory(folder);
                download.TotalBytes = response.Content.Headers.ContentLength ?? -1;

                if (download.TotalBytes > new DriveInfo(folder).AvailableFreeSpace)
                {
                    download.Fail((int)DownloadError.InsufficientSpace);
                    return;
                }

                download.Status = DownloadStatus.Running;

                using (var source = await response.Content.ReadAsStreamAsync(token))
                using (var target = File.Create(download.LocalPath))
                {
                    var buffer = new byte[81920];
                    int read;

                    while ((read = await source.ReadAsync(buffer, token)) > 0)
                    {
                        await target.WriteAsync(buffer.AsMemory(0, read), token);
                        download.BytesSoFar += read;
                    }
                }

                download.TotalBytes = download.BytesSoFar;
                download.Status = DownloadStatus.Successful;
            }
            catch (Exception)
            {
                // Any exception fails the download at once with reason Unknown, a lost connection
                // or a cancellation included; Android instead pauses such downloads and retries
                // them, so Paused is never reported here.
                download.Fail((int)DownloadError.Unknown);
            }
            finally
            {
                if (token.IsCancellationRequested && File.Exists(download.LocalPath))
                {
                    File.Delete(download.LocalPath);
                }
            }
        }

        sealed class Download
        {
            public readonly CancellationTokenSource Cancel = new CancellationTokenSource();
            public long Id;
            public string Title;
            public string Uri;
            public string LocalPath;
            public long TotalBytes = -1;
            public long BytesSoFar;
            public DownloadStatus Status = DownloadStatus.Pending;
            public int Reason;

            public void Fail(int reason)
            {
                Reason = reason;
                Status = DownloadStatus.Failed;
            }
        }

        public class Query : Java.Lang.Object
        {
            internal long[] Ids;

            public Query SetFilterById(params long[] ids)
            {
                Ids = ids;
                return this;
            }
        }

        public class Request : Java.Lang.Object
        {
            /// <summary>
            /// Any scheme is accepted here, whereas Android's constructor throws for URIs other
            /// than http and https.
            /// </summary>
            public Request(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            internal Android.Net.Uri Uri { get; }

            internal string Title { get; private set; }

            public Request SetTitle(string title)
            {
                Title = title;
                return this;
            }

            // There is no notification area and no metered network on this host: these settings change nothing.
            public Request SetDescription(string description)
            {
                return this;
            }

            public Request SetAllowedOverMetered(bool allow)
            {
                return this;
            }

            public Request SetNotificationVisibility(DownloadVisibility visibility)
            {
                return this;
            }
        }
    }
}
