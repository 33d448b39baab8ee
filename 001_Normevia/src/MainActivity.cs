namespace Normevia;

using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.App;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density | ConfigChanges.ColorMode | ConfigChanges.FontScale | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Navigation)]
public partial class MainActivity : MauiAppCompatActivity
{
    private const int PermissionRequestID = 1;

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        Platform.Init(this, savedInstanceState);

        CreateNotificationChannel();

        // Ask for the permissions to turn the screen on and to vibrate
        var permissions = new string[] { Android.Manifest.Permission.WakeLock, Android.Manifest.Permission.Vibrate };
        ActivityCompat.RequestPermissions(this, permissions, PermissionRequestID);

        // Make sure it shows above the lock screen and is visible
        // the moment the device wakes up.
        Window?.AddFlags(Android.Views.WindowManagerFlags.ShowWhenLocked |
                         Android.Views.WindowManagerFlags.TurnScreenOn |
                         Android.Views.WindowManagerFlags.KeepScreenOn);

        base.OnCreate(savedInstanceState);
    }
}
