/*
 * Same container lookup as the application extension, exposed on pages; the page itself is not
 * used.
 */
using TinyIoC;
using Microsoft.Maui.Controls;

namespace Normevia.Utils
{
    static class PageExtensions
    {
        public static T Resolve<T>(this Page page)
           where T : class
        {
            return TinyIoCContainer.Current.Resolve<T>();
        }
    }
}
