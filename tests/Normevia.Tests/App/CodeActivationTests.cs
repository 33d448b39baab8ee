/*
 * Drives the code activation page through the running app. Each test logs a new user in, waits for
 * the bookshelf and then calls Submit, which navigates to the page, types the code and runs the
 * submit command. Each test then checks the view model that Submit returns. A code the service
 * turns down must end in the failure message, with the form enabled and no progress shown. A blank
 * code must be stopped by the field's own validation.
 */
using Microsoft.Maui.Controls;
using Normevia.Controls;
using Normevia.Tests.Support;
using Normevia.ViewModels;
using Normevia.Views;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class CodeActivationTests
{
    // Opens the page from the flyout, types the code into its field and taps its button.
    static async Task<CodeActivationViewModel> Submit(AppSession app, string code)
    {
        await app.OnMain(() => Shell.Current.GoToAsync("//CodeActivationView"));
        var page = await app.WaitForPage<CodeActivationView>();
        // All reads and writes of the visual tree happen inside one main-thread call, so the
        // command runs right after the text is set.
        return await app.OnMain(() =>
        {
            // The code goes into the Entry inside the first FormEntry rather than into the view
            // model, so it takes the same path as typed text.
            page.GetVisualTreeDescendants().OfType<FormEntry>().First().GetVisualTreeDescendants().OfType<Entry>().Single().Text = code;
            page.GetVisualTreeDescendants().OfType<PrimaryActionFormButton>().Single().Command.Execute(null);
            // The view model is taken from the page's binding context after the command has run,
            // so the caller watches the state that the command left.
            return (CodeActivationViewModel)page.BindingContext;
        });
    }

    [Fact]
    public async Task ACodeRefusedByTheServiceEndsInTheFailureMessageWithTheFormUsable()
    {
        using var first = new AppSession();
        // LogInNewUser returns a second session, and both sessions are disposed at the end of the
        // test.
        using var app = await first.LogInNewUser();
        await app.WaitForPage<BookshelfView>();

        var form = await Submit(app, "ABCD-1234");

        await app.WaitFor(() => form.IsOverlayDialogVisible);
        Assert.Equal(IxveTec.Resources.Strings.CodeActivationPageFailMessage, form.OverlayDialogMessage);
        Assert.True(form.IsFormEnabled);
        Assert.False(form.IsProgressVisible);
    }

    [Fact]
    public async Task AnEmptyCodeIsRefusedByTheFormBeforeAnyRequest()
    {
        using var first = new AppSession();
        using var app = await first.LogInNewUser();
        await app.WaitForPage<BookshelfView>();

        // The code is a single space, so text made only of whitespace must count as empty.
        var form = await Submit(app, " ");

        // A request would have turned the progress on at once.
        Assert.Equal("Обязательное поле", form.CodeFieldErrorText);
        Assert.False(form.IsProgressVisible);
        Assert.True(form.IsFormEnabled);
    }
}
