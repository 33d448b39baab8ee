/*
 * Reports errors and usage events to Microsoft App Center. Initialize starts the SDK with the
 * Analytics and Crashes modules. The tracking methods forward the exception or event name,
 * together with its string properties, to those modules.
 */
using System;
using System.Collections.Generic;
using IxveTec.Services.Tracking;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Normevia.Services.Tracking.Impl
{
    public class AppCenterTrackingService : ITrackingService
    {
        private const string SECRET = "YOUR_APPCENTER_APP_SECRET";

        public void TrackError(Exception error, Dictionary<string, string> data)
        {
            Crashes.TrackError(
                error,
                data
            );  
        }

        public void TrackEvent(string key, Dictionary<string, string> data)
        {
            Analytics.TrackEvent(
                key,
                data
            );
        }

        public void Initialize()
        {
            Microsoft.AppCenter.AppCenter.Start(SECRET, typeof(Analytics), typeof(Crashes));
        }
    }
}
