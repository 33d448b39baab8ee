/*
 * Creates the AppInitializer, which registers this application as the container's Context, and
 * then resolves IActivityRegistry and subscribes it to activity lifecycle callbacks. After that,
 * MauiProgram builds the app. The initializer is disposed along with the application.
 */
using Android.App;
using Android.Runtime;
using Normevia.Platforms.Android.Utils;
using Normevia.Platforms.Android.Activities;
using GalteVia.MAUI;

namespace Normevia.Platforms.Android;

[Application]
public class MainApplication : MauiApplication
{
    private AppInitializer Initializer { get; set; }

    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp()
    {
        Initializer = new AppInitializer(this);

        this.RegisterActivityLifecycleCallbacks(this.Resolve<IActivityRegistry>());

        return MauiProgram.CreateMauiApp();
    }

    protected override void Dispose(bool disposing)
    {
        Initializer?.Dispose();

        base.Dispose(disposing);
    }
}
