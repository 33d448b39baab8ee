/*
 * Entry handler that, once the native Android edit text is attached, removes its default
 * background drawable and tint, so no native underline or fill is drawn behind the field.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Handlers;
using Entry = Microsoft.Maui.Controls.Entry;
using Android.Content.Res;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Graphics;

namespace Normevia.Handlers.Common
{
    public class EntryCustomHandler : EntryHandler
    {
        protected override void ConnectHandler(AppCompatEditText platformView)
        {
            base.ConnectHandler(platformView);

            // These settings are applied after base.ConnectHandler has set up the view.
            platformView.Background = null;
            platformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
            platformView.BackgroundTintList = ColorStateList.ValueOf(Colors.Transparent.ToAndroid());
        }
    }
}
