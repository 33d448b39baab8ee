// Stands in for the Android system around one app: starts its [Application] class and MainLauncher activity the way
// Android does, on a main thread of its own, and plays the screen: each frame it shows the page in front (creating a
// Shell's current page and laying the page out at a phone's size, as the platform renderers would) and writes it to the
// console when it changes. Used by the device launcher and by tests that run the app in-process.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ControlsWindow = Microsoft.Maui.Controls.Window;

namespace Android.App
{
    public sealed class AndroidHost
    {
        const int FrameMilliseconds = 100;

        static readonly Size PortraitScreen = new Size(411, 891);

        readonly Looper _looper = new Looper();
        readonly Thread _mainThread;
        Activity _activity;
        string _shown;

        AndroidHost()
        {
            _mainThread = new Thread(_looper.Loop) { IsBackground = true, Name = "main" };
        }

        // The page in front, as last shown.
        public Page FrontPage { get; private set; }

        // Turning the device.
        public SurfaceOrientation Rotation
        {
            get => WindowManager.Instance.DefaultDisplay.Rotation;
            set => WindowManager.Instance.DefaultDisplay.Rotation = value;
        }

        public static AndroidHost Start(string dataDir, Assembly appAssembly)
        {
            Directory.CreateDirectory(dataDir);
            Context.DataDir = Path.GetFullPath(dataDir);

            var host = new AndroidHost();
            Looper.MainLooper = host._looper;
            MauiPlatform.Initialize(appAssembly);
            host._mainThread.Start();

            try
            {
                host.InvokeAsync(() => host.Launch(appAssembly)).GetAwaiter().GetResult();
            }
            catch
            {
                host._looper.Quit();
                throw;
            }

            return host;
        }

        public Task InvokeAsync(Action action)
        {
            return InvokeAsync(() =>
            {
                action();
                return true;
            });
        }

        public Task InvokeAsync(Func<Task> action)
        {
            return InvokeAsync<Task>(action).Unwrap();
        }

        public Task<T> InvokeAsync<T>(Func<T> func)
        {
            var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

            var posted = _looper.Post(() =>
            {
                try
                {
                    result.SetResult(func());
                }
                catch (Exception e)
                {
                    result.SetException(e);
                }
            });

            if (!posted)
            {
                result.SetException(new InvalidOperationException("The app has stopped."));
            }

            return result.Task;
        }

        // Closes the activity as Android does when the app is left for good, then ends the main thread. Not to be
        // called from the main thread.
        public void Stop()
        {
            try
            {
                InvokeAsync(() =>
                {
                    _activity.OnPause();
                    _activity.OnStop();
                    _activity.OnDestroy();
                }).GetAwaiter().GetResult();
            }
            finally
            {
                _looper.Quit();
                _mainThread.Join();
            }
        }

        void Launch(Assembly appAssembly)
        {
            var types = appAssembly.GetTypes();
            var applicationType = types.First(x => x.IsDefined(typeof(ApplicationAttribute), false));
            var activityType = types.First(x => x.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);

            var application = (Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();

            _activity = (Activity)Activator.CreateInstance(activityType);
            _activity.Application = application;
            _activity.OnCreate(null);
            _activity.OnStart();
            _activity.OnResume();
            OnFrame();
        }

        void OnFrame()
        {
            Task.Delay(FrameMilliseconds).ContinueWith(_ => _looper.Post(OnFrame));

            var window = (_activity as MauiAppCompatActivity)?.MauiWindow as ControlsWindow;
            var root = window?.Navigation.ModalStack.LastOrDefault() ?? window?.Page;
            var page = root switch
            {
                Shell shell => shell.CurrentPage ?? (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent(),
                NavigationPage navigation => navigation.CurrentPage,
                _ => root,
            };

            if (page == null)
            {
                return;
            }

            var landscape = Rotation == SurfaceOrientation.Rotation90 || Rotation == SurfaceOrientation.Rotation270;
            var screen = landscape ? new Size(PortraitScreen.Height, PortraitScreen.Width) : PortraitScreen;

            if (page.Width != screen.Width || page.Height != screen.Height)
            {
                ((IView)page).Measure(screen.Width, screen.Height);
                ((IView)page).Arrange(new Rect(Point.Zero, screen));
            }

            FrontPage = page;
            var shown = root == page ? $"{page.GetType().Name} \"{page.Title}\"" : $"{root.GetType().Name} > {page.GetType().Name} \"{page.Title}\"";

            if (shown != _shown)
            {
                _shown = shown;
                Console.WriteLine($"Page: {shown}");
            }
        }
    }
}
