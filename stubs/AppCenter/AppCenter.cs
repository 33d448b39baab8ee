// Stands in for the App Center SDK (AppCenter, Analytics, Crashes): nothing is sent anywhere, each
// call is written to the console instead.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine($"AppCenter.Start: {string.Join(", ", services.Select(x => x.Name))}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.WriteLine($"Analytics.TrackEvent: {name} {string.Join(", ", properties ?? new Dictionary<string, string>())}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params object[] attachments)
        {
            Console.WriteLine($"Crashes.TrackError: {exception?.GetType().Name}: {exception?.Message} {string.Join(", ", properties ?? new Dictionary<string, string>())}");
        }
    }
}
