/*
 * Opens the app on the welcome page inside a navigation stack.
 */
using Normevia.Views;

namespace Normevia;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();

        MainPage = new NavigationPage(new WelcomeView(null));
    }
}
