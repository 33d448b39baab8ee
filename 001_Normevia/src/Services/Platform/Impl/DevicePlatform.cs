/*
 * Reports whether the Android display is in portrait or landscape from its current rotation,
 * reaching the window manager through the context given at construction. A rotation of 90 or 270
 * degrees counts as landscape, and 0 or 180 as portrait. Any failure is logged with the type name
 * and message and falls back to portrait, so callers always get a value.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

using IxveTec.Providers;
using IxveTec.Views;

namespace Normevia.Services.Platform.Impl
{
    public class DevicePlatform : IDevicePlatform
    {
        #region Properties
        
        private Context _appContext;
        private ILog _log;

        #endregion

        #region Lifecycle
        public DevicePlatform(Context context, ILog log)
        {
            _appContext = context;
            _log = log;
        }

        #endregion

        #region Methods

        public ViewScreenOrientation GetScreenOrientation()
        {
            try
            {
                // The system service comes back as a Java object, and JavaCast gives the managed
                // IWindowManager view of it.
                var windowManager = _appContext.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
                var surfaceOrientation = windowManager.DefaultDisplay.Rotation;

                return (surfaceOrientation == SurfaceOrientation.Rotation90 || surfaceOrientation == SurfaceOrientation.Rotation270)
                    ? ViewScreenOrientation.landscape
                    : ViewScreenOrientation.portrait;
            }
            catch (Exception e)
            {
                _log.Error($"{GetType()} {e.Message}");
                return ViewScreenOrientation.portrait;
            }
        }

        #endregion
    }
}
