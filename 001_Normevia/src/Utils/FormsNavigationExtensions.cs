/*
 * Replaces the whole navigation stack with the given page by inserting it beneath the current root
 * and popping to it. For example, stack A, B, C becomes P, A, B, C, and then just P.
 */
using Microsoft.Maui.Controls;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Normevia.Utils
{
    static class FormsNavigationExtensions
    {
        // See: https://github.com/xamarin/Xamarin.Forms/issues/2920
        public static async Task SetNavigationRootAsync(this INavigation navigation, Page page)
        {
            var rootPage = navigation.NavigationStack.FirstOrDefault();

            // With an empty stack nothing happens and the page is not shown.
            if (rootPage == null)
                return;

            navigation.InsertPageBefore(page, rootPage);
            await navigation.PopToRootAsync();
        }
    }
}
