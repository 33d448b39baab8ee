// Stands in for the MAUI platform layer for Android: MauiApplication builds the MauiApp, MauiAppCompatActivity creates the
// app's window and drives its lifecycle, the main-thread dispatcher posts to the main looper, and AppInfo and Browser get
// implementations (the app's assembly; a browser that writes the address to the console).
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        public static MauiApplication Current { get; private set; }

        public IServiceProvider Services { get; private set; }

        public IApplication Application => Services.GetRequiredService<IApplication>();

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            IPlatformApplication.Current = this;
            Services = CreateMauiApp().Services;
            // As the platform does, the application gets a handler with the app's MauiContext, which Controls falls
            // back on where an element has none (animations among others).
            Application.Handler = new MauiAppCompatActivity.PlatformHandler(new MauiContext(Services), Application);
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
        internal IWindow MauiWindow { get; private set; }

        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var mauiContext = new MauiContext(MauiApplication.Current.Services);
            MauiWindow = MauiApplication.Current.Application.CreateWindow(new ActivationState(mauiContext));
            MauiWindow.Handler = new PlatformHandler(mauiContext, MauiWindow);
            ((IElementHandler)MauiWindow.Handler).UpdateValue(nameof(IWindow.Content));
            MauiWindow.Created();
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            MauiWindow.Activated();
        }

        protected internal override void OnPause()
        {
            base.OnPause();
            MauiWindow.Deactivated();
        }

        protected internal override void OnStop()
        {
            base.OnStop();
            MauiWindow.Stopped();
        }

        protected internal override void OnDestroy()
        {
            base.OnDestroy();
            MauiWindow.Destroying();
        }

        // A handler with no platform view behind it, for the application, the window and a NavigationPage put in it: it
        // carries the MauiContext that Controls looks up, and finishes stack navigation at once, as the
        // platform's navigation handler does when its transition is over (NavigationPage raises Pushed and Popped then).
        internal sealed class PlatformHandler : IViewHandler
        {
            public PlatformHandler(IMauiContext mauiContext, IElement view)
            {
                MauiContext = mauiContext;
                VirtualView = view;
            }

            public IMauiContext MauiContext { get; private set; }

            public IElement VirtualView { get; private set; }

            public object PlatformView => null;

            public object ContainerView => null;

            public bool HasContainer { get; set; }

            IView IViewHandler.VirtualView => VirtualView as IView;

            public void SetMauiContext(IMauiContext mauiContext)
            {
                MauiContext = mauiContext;
            }

            public void SetVirtualView(IElement view)
            {
                VirtualView = view;
            }

            public void UpdateValue(string property)
            {
                if (property == nameof(IWindow.Content) && (VirtualView as IWindow)?.Content is IStackNavigationView navigation && navigation.Handler == null)
                {
                    navigation.Handler = new PlatformHandler(MauiContext, navigation);
                }
            }

            public void Invoke(string command, object args)
            {
                if (args is NavigationRequest request)
                {
                    ((IStackNavigation)VirtualView).NavigationFinished(request.NavigationStack);
                }
            }

            public void DisconnectHandler()
            {
                VirtualView = null;
            }

            // A page takes all the room it is given.
            public Size GetDesiredSize(double widthConstraint, double heightConstraint)
            {
                return new Size(widthConstraint, heightConstraint);
            }

            public void PlatformArrange(Rect frame)
            {
            }
        }
    }

    // Installs what MAUI asks of the platform: the main-thread dispatcher, AppInfo and Browser.
    static class MauiPlatform
    {
        static readonly IDispatcherProvider Dispatchers = new LooperDispatcherProvider();

        public static void Initialize(Assembly appAssembly)
        {
            DispatcherProvider.SetCurrent(Dispatchers);
            typeof(AppInfo).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new HostAppInfo(appAssembly) });
            typeof(Browser).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new HostBrowser() });
        }

        sealed class LooperDispatcherProvider : IDispatcherProvider
        {
            readonly IDispatcher _dispatcher = new LooperDispatcher();

            public IDispatcher GetForCurrentThread()
            {
                return _dispatcher;
            }
        }

        // Every thread gets the main thread's dispatcher: dispatching is required everywhere but on the main looper.
        sealed class LooperDispatcher : IDispatcher
        {
            public bool IsDispatchRequired => Thread.CurrentThread != Looper.MainLooper?.Thread;

            public bool Dispatch(Action action)
            {
                return Looper.MainLooper.Post(action);
            }

            public bool DispatchDelayed(TimeSpan delay, Action action)
            {
                Task.Delay(delay).ContinueWith(_ => Dispatch(action));
                return true;
            }

            public IDispatcherTimer CreateTimer()
            {
                return new LooperDispatcherTimer(this);
            }
        }

        sealed class LooperDispatcherTimer : IDispatcherTimer
        {
            readonly IDispatcher _dispatcher;
            Timer _timer;

            public LooperDispatcherTimer(IDispatcher dispatcher)
            {
                _dispatcher = dispatcher;
            }

            public TimeSpan Interval { get; set; }

            public bool IsRepeating { get; set; } = true;

            public bool IsRunning { get; private set; }

            public event EventHandler Tick;

            public void Start()
            {
                Stop();
                IsRunning = true;
                var interval = Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1);
                _timer = new Timer(_ => _dispatcher.Dispatch(OnTick), null, interval, IsRepeating ? interval : Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                IsRunning = false;
                _timer?.Dispose();
            }

            void OnTick()
            {
                if (!IsRunning)
                {
                    return;
                }

                IsRunning = IsRepeating;
                Tick?.Invoke(this, EventArgs.Empty);
            }
        }

        sealed class HostAppInfo : IAppInfo
        {
            readonly AssemblyName _name;

            public HostAppInfo(Assembly appAssembly)
            {
                _name = appAssembly.GetName();
            }

            /// <summary>
            /// Package name, name, version and build all come from the app assembly's name here;
            /// MAUI on Android reads them from the installed package's id, label, version name and
            /// version code.
            /// </summary>
            public string PackageName => _name.Name;

            public string Name => _name.Name;

            public string VersionString => _name.Version.ToString(3);

            public Version Version => _name.Version;

            public string BuildString => _name.Version.Revision.ToString();

            /// <summary>
            /// Always Light and left-to-right here, whatever the device settings, which MAUI on
            /// Android reads from the current configuration.
            /// </summary>
            public AppTheme RequestedTheme => AppTheme.Light;

            public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

            public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

            public void ShowSettingsUI()
            {
                // Only prints the package name; MAUI on Android opens the app's system settings
                // screen.
                Console.WriteLine($"Settings: {PackageName}");
            }
        }

        sealed class HostBrowser : IBrowser
        {
            public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
            {
                // The options are ignored, and true is returned without anything being opened.
                Console.WriteLine($"Browser: {uri}");
                return Task.FromResult(true);
            }
        }
    }
}
