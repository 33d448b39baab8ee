/*
 * Logs in a new user, moves the shell to the about page by its route and checks the version and
 * build text that the page's view model shows.
 */
using Microsoft.Maui.Controls;
using Normevia.Tests.Support;
using Normevia.ViewModels;
using Normevia.Views;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class AboutTests
{
    [Fact]
    public async Task ThePageShowsThePackageVersionAndBuild()
    {
        using var first = new AppSession();
        using var app = await first.LogInNewUser();
        await app.WaitForPage<BookshelfView>();

        await app.OnMain(() => Shell.Current.GoToAsync("//AboutAppView"));
        var about = (AboutAppViewModel)(await app.WaitForPage<AboutAppView>()).BindingContext;

        Assert.Equal("Normevia\nВерсия 1.0.0, сборка 0", about.Version);
    }
}
