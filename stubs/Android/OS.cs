// Stands in for Android.OS: the main looper is one .NET thread running posted work in order; StatFs reads the real free
// space of the drive; external storage is a folder inside the host's data folder.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Android.Content;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public sealed class Looper : Java.Lang.Object
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        public static Looper MainLooper { get; internal set; }

        internal Thread Thread { get; private set; }

        internal bool Post(Action action)
        {
            try
            {
                _queue.Add(action);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        // Runs the posted work on the calling thread, one item after another, until Quit.
        internal void Loop()
        {
            Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));

            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"Unhandled exception on the main thread: {e}");
                }
            }
        }

        internal void Quit()
        {
            _queue.CompleteAdding();
        }

        // Brings await continuations started on the main thread back to it, as on Android.
        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _looper.Post(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action)
        {
            return _looper.Post(action);
        }
    }

    public class StatFs : Java.Lang.Object
    {
        const long BlockSize = 4096;

        readonly DriveInfo _drive;

        public StatFs(string path)
        {
            _drive = new DriveInfo(path);
        }

        public long BlockSizeLong => BlockSize;

        public long AvailableBlocksLong => _drive.AvailableFreeSpace / BlockSize;
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Path.Combine(Context.DataDir, "storage", type));
        }
    }
}
