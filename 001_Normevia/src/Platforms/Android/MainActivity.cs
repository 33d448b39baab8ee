/*
 * Defines the launcher activity. It initializes the tracking service when created and passes its
 * start and stop lifecycle on to the book downloader. Both services are resolved from the
 * container on each property access. The downloader is the BookDownloaderBackgroundServiceHandler
 * registration cast to BookDownloaderService.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Normevia.Platforms.Android.Utils;
using IxveTec.Services.Background;
using IxveTec.Services.Tracking;
using Normevia.Services.Background.Impl;

namespace Normevia.Platforms.Android;

/// <summary>
/// The listed configuration changes are handled in place instead of recreating the activity, so
/// OnCreate does not run again on rotation or a UI mode change.
/// </summary>
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
    private ITrackingService TrackingService => this.Resolve<ITrackingService>();

    private BookDownloaderService BookDownloader => this.Resolve<BookDownloaderBackgroundServiceHandler>() as BookDownloaderService;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        TrackingService.Initialize();
    }

    protected override void OnStart()
    {
        base.OnStart();

        BookDownloader.OnActivityStart();
    }

    protected override void OnStop()
    {
        base.OnStop();

        BookDownloader.OnActivityStop();
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
