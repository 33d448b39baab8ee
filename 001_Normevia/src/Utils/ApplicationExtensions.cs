/*
 * Resolves a service from the global TinyIoC container; the application instance serves only as
 * the extension target.
 */
using TinyIoC;
using Microsoft.Maui.Controls;

namespace Normevia.Utils
{
    static class ApplicationExtensions
    {
        public static T Resolve<T>(this Application application)
            where T : class
        {
            return TinyIoCContainer.Current.Resolve<T>();
        }
    }
}
