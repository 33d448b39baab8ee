/*
 * Drives the login, registration and profile pages of a running app session end to end against the
 * account server. Each test reaches its form from the welcome page through Open, which runs a
 * command of the welcome view model and returns the binding context of the page that comes up.
 * Form fields and commands are touched inside app.OnMain, while RegisterUser runs inside Task.Run,
 * off that thread. The user row in IAppDatabase is read back to prove what a login or logout left
 * behind.
 */
using IxveTec.Models.Data;
using IxveTec.Providers;
using IxveTec.Providers.Database;
using IxveTec.Web;
using Microsoft.Maui.Controls;
using System.Resources;
using Normevia.Controls;
using Normevia.Tests.Support;
using Normevia.ViewModels;
using Normevia.Views;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class AccountsTests
{
    [Fact]
    public async Task LogInWithGoodCredentialsOpensTheShellAndStoresTheUser()
    {
        var app = new AppSession();
        var form = await Open<LoginView, LoginViewModel>(app, welcome => welcome.LoginCommand);
        // A login is registered first, directly through the account manager, so the form can log
        // in with a known password.
        var login = await Task.Run(() => RegisterUser(app));

        await app.OnMain(() => { form.LoginText = login; form.PasswordText = "secret"; form.SubmitCommand.Execute(null); });

        await app.WaitForPage<BookshelfView>();
        Assert.IsType<AppShell>(await app.OnMain(() => Application.Current.Windows[0].Page));
        // Besides the shell, the login must leave the user's login in the local database; the
        // restarted session then goes straight to the bookshelf instead of the welcome page.
        Assert.Equal(login, await app.OnMain(() => app.Resolve<IAppDatabase>().GetDataModel<UserModel>()?.UserLogin));
        using var restarted = app.Restart();
        await restarted.WaitForPage<BookshelfView>();
    }

    [Fact]
    public async Task LogInRefusesAShortLoginBeforeAnyRequestAndShowsTheServersErrorForAWrongPassword()
    {
        using var app = new AppSession();
        var form = await Open<LoginView, LoginViewModel>(app, welcome => welcome.LoginCommand);
        var submitted = false;
        form.OnSubmit += (_, _) => submitted = true;

        // The login is four characters long with its spaces but two without, so the refusal
        // against a minimum of 3 shows that the length check ignores the surrounding spaces;
        // OnSubmit never firing shows that the check runs before any request.
        await app.OnMain(() => { form.LoginText = " ab "; form.PasswordText = "secret"; form.SubmitCommand.Execute(null); });

        Assert.False(submitted);
        Assert.Equal(string.Format(Text("MessageValidationFieldShouldBeLongerThan"), 3), form.LoginFieldErrorText);

        var login = await Task.Run(() => RegisterUser(app));
        await app.OnMain(() => { form.LoginText = login; form.PasswordText = "wrong"; form.SubmitCommand.Execute(null); });

        // A wrong password does reach the server, whose message comes back in the overlay dialog;
        // the form is enabled again and no user row is stored.
        await app.WaitFor(() => form.IsOverlayDialogVisible);
        Assert.Equal("Неверный логин или пароль!", form.OverlayDialogMessage);
        Assert.True(form.IsFormEnabled);
        Assert.Null(await app.OnMain(() => app.Resolve<IAppDatabase>().GetDataModel<UserModel>()));
    }

    [Fact]
    public async Task TextTypedIntoAFormEntryBoundInTheDefaultModeReachesTheViewModelAndItsUpdatesComeBack()
    {
        using var app = new AppSession();
        var form = await Open<LoginView, LoginViewModel>(app, welcome => welcome.LoginCommand);

        // Text set on the FormEntry's inner Entry must reach LoginText through a binding left in
        // its default mode, and a later change of LoginText must come back to the Entry.
        var (typed, shown) = await app.OnMain(() =>
        {
            var field = new FormEntry { BindingContext = form };
            field.SetBinding(FormEntry.TextProperty, nameof(LoginViewModel.LoginText));
            var entry = field.GetVisualTreeDescendants().OfType<Entry>().Single();
            entry.Text = "ivan";
            var typed = form.LoginText;
            form.LoginText = "petr";
            return (typed, entry.Text);
        });

        Assert.Equal("ivan", typed);
        Assert.Equal("petr", shown);
    }

    [Fact]
    public async Task ARegistrationIsAcceptedAndTheNewLoginThenLogsIn()
    {
        using var app = new AppSession();
        var form = await Open<UserRegistrationView, UserRegistrationViewModel>(app, welcome => welcome.RegisterCommand);
        // The form is used only once its customer id field is filled and the form is enabled; that
        // id is checked against the stored user at the end.
        await app.WaitFor(() => !string.IsNullOrEmpty(form.CustomerIdFieldText) && form.IsFormEnabled);
        // Eight hex digits of a new Guid keep logins distinct between runs against the same
        // server.
        var login = "user" + Guid.NewGuid().ToString("N")[..8];

        await app.OnMain(() =>
        {
            form.LoginText = login;
            form.EmailText = login + "@example.org";
            form.SurnameText = "Иванов";
            form.UserNameText = "Иван";
            form.PatronymicText = "Иванович";
            form.PasswordText = form.PasswordRepeatText = "secret";
            form.SubmitCommand.Execute(null);
        });
        await app.WaitFor(() => form.IsOverlayDialogVisible);
        Assert.Equal(Text("UserRegistrationSuccessMessage"), form.OverlayDialogMessage);
        await app.OnMain(() => form.OverlayDialogTapPositiveCommand.Execute(null));

        // Confirming the success dialog returns to the welcome page; the new account is then
        // proved by authenticating it straight through the account manager and reading the stored
        // surname and customer id.
        await app.WaitForPage<WelcomeView>();
        await Task.Run(() => app.Resolve<IAccountManager>().AuthentificateUser(login, "secret"));
        var user = await app.OnMain(() => app.Resolve<IAppDatabase>().GetDataModel<UserModel>());
        Assert.Equal("Иванов", user.Surname);
        Assert.Contains(user.CustomerId.ToString(), form.CustomerIdFieldText);
    }

    [Fact]
    public async Task RegistrationRefusesDifferingRepeatedPasswordsBeforeAnyRequest()
    {
        using var app = new AppSession();
        var form = await Open<UserRegistrationView, UserRegistrationViewModel>(app, welcome => welcome.RegisterCommand);
        await app.WaitFor(() => form.IsFormEnabled);
        var submitted = false;
        form.OnSubmit += _ => submitted = true;

        await app.OnMain(() =>
        {
            form.LoginText = "ivan";
            form.SurnameText = "Иванов";
            form.UserNameText = "Иван";
            form.PasswordText = "secret";
            // The repeated password differs only by a trailing space, so the comparison must not
            // trim.
            form.PasswordRepeatText = "secret ";
            form.SubmitCommand.Execute(null);
        });

        Assert.False(submitted);
        Assert.Equal(Text("MessageValidationPasswordsDifferent"), form.PasswordRepeatFieldErrorText);
    }

    [Fact]
    public async Task TheProfileListsTheUserAndLogOutReturnsToTheWelcomePage()
    {
        using var first = new AppSession();
        await first.WaitForPage<WelcomeView>();
        using var app = await first.LogInNewUser();
        await app.WaitForPage<BookshelfView>();
        var shell = (AppShell)await app.OnMain(() => Application.Current.Windows[0].Page);

        // The profile is opened as from the flyout: the shell content routed UserProfileView is
        // found among the shell's items and handed to the shell controller.
        await app.OnMain(() => ((IShellController)shell).OnFlyoutItemSelected(shell.Items.SelectMany(x => x.Items).SelectMany(x => x.Items).Single(x => x.Route == "UserProfileView")));
        var profile = await app.WaitForPage<UserProfileView>();
        var model = (UserProfileViewModel)profile.BindingContext;
        await app.WaitFor(() => model.InfoItems.Count == 8 && model.IsFormEnabled);
        var login = await app.OnMain(() => app.Resolve<IAppDatabase>().GetDataModel<UserModel>().UserLogin);
        Assert.Equal(login, model.InfoItems.Single(x => x.Id == "login").Value);

        // The page's single toolbar item is the log-out action.
        await app.OnMain(() => ((IMenuItemController)profile.ToolbarItems.Single()).Activate());

        await app.WaitForPage<WelcomeView>();
        // After log-out, the use case that reports whether a user is authenticated is found by
        // name, resolved from TinyIoC's current container and asked directly, and it must answer
        // false.
        var check = typeof(IAccountManager).Assembly.GetType("IxveTec.Interactors.Accounts.CheckUserAuthenticatedUseCase");
        var useCase = typeof(TinyIoC.TinyIoCContainer).GetMethod(nameof(TinyIoC.TinyIoCContainer.Resolve)).MakeGenericMethod(check).Invoke(TinyIoC.TinyIoCContainer.Current, null);
        Assert.False(await (Task<bool>)check.GetMethod("FirstOrDefaultAsync").Invoke(useCase, new object[] { null }));
    }

    static async Task<TModel> Open<TPage, TModel>(AppSession app, Func<WelcomeViewModel, System.Windows.Input.ICommand> command) where TPage : Page
    {
        var welcome = await app.WaitForPage<WelcomeView>();
        await app.OnMain(() => command((WelcomeViewModel)welcome.BindingContext).Execute(null));
        var page = await app.WaitForPage<TPage>();
        return (TModel)page.BindingContext;
    }

    /// <summary>
    /// Reads a string by key from the Normevia.Resources.Strings resources of the app assembly in
    /// the current UI culture, so the expected messages are in the app's language.
    /// </summary>
    static string Text(string key) => new ResourceManager("Normevia.Resources.Strings", typeof(GalteVia.MAUI.App).Assembly).GetString(key);

    static string RegisterUser(AppSession app)
    {
        var login = "user" + Guid.NewGuid().ToString("N")[..8];
        app.Resolve<IAccountManager>().RegisterUser(login, null, "Иван", "Иванов", null, "secret", app.Resolve<IWebApi>().CreateCustomerId());
        return login;
    }
}
