/*
 * Tests start-up and the app's shared infrastructure. The tests check four things: an empty data
 * folder brings up the welcome page; a stored user leads, after a restart, to the shell with the
 * bookshelf; every type registered in the current TinyIoC container resolves to a non-null
 * instance; and messages published in a row reach a subscriber one after another, in order.
 */
using System.Collections;
using System.Reflection;
using IxveTec.Models.Data;
using IxveTec.Models.Messages;
using IxveTec.Providers.Database;
using IxveTec.Services.Events;
using Microsoft.Maui.Controls;
using Normevia.Tests.Support;
using Normevia.Views;
using TinyIoC;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class StartTests
{
    [Fact]
    public async Task OnAnEmptyDataFolderTheWelcomePageComesUp()
    {
        using var app = new AppSession();

        await app.WaitForPage<WelcomeView>();
    }

    [Fact]
    public async Task WithAStoredUserTheShellShowsTheBookshelf()
    {
        // Only the restarted session is under using; this one is left to Restart.
        var app = new AppSession();
        await app.WaitForPage<WelcomeView>();
        // The user is written through the app database, so the restarted app finds it and skips
        // the welcome page.
        await app.OnMain(() => app.Resolve<IAppDatabase>().StoreDataModel(new UserModel { Id = "u1", UserLogin = "ivan" }));

        using var restarted = app.Restart();

        await restarted.WaitForPage<BookshelfView>();
        Assert.IsType<AppShell>(await restarted.OnMain(() => Application.Current.Windows[0].Page));
    }

    [Fact]
    public async Task EveryRegisteredTypeResolves()
    {
        using var app = new AppSession();
        await app.WaitForPage<WelcomeView>();

        // Reads the container's private _registrations field and its inner _Dictionary by
        // reflection. The keys of that dictionary are the registered types.
        var registrations = typeof(TinyIoCContainer).GetField("_registrations", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TinyIoCContainer.Current);
        var dictionary = (IDictionary)registrations.GetType().GetField("_Dictionary", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(registrations);
        // Each key type is resolved through the generic Resolve method, closed over that type with
        // MakeGenericMethod.
        var resolve = typeof(TinyIoCContainer).GetMethod(nameof(TinyIoCContainer.Resolve));

        var types = dictionary.Keys.Cast<Type>().ToList();
        // Two known registrations must be among the keys, so the loop cannot pass merely because
        // the list came back empty.
        Assert.Contains(typeof(IxveTec.Storages.IBookContentDataStorage), types);
        Assert.Contains(typeof(Normevia.Dialogs.ICommonPopupDialogs), types);
        foreach (var type in types)
        {
            Assert.NotNull(await app.OnMain(() => resolve.MakeGenericMethod(type).Invoke(TinyIoCContainer.Current, null)));
        }
    }

    [Fact]
    public async Task MessagesPublishedInARowReachASubscriberOneAtATimeInOrder()
    {
        using var app = new AppSession();
        await app.WaitForPage<WelcomeView>();
        var messages = app.Resolve<IMessagesAggregator>();
        var received = new List<string>();
        // Any later message sets this event. If delivery overlapped, the first message's wait
        // would see it set and mark overlapped; one-at-a-time delivery lets that wait time out
        // after two seconds.
        var later = new ManualResetEventSlim();
        var overlapped = false;
        using var subscription = messages.Subscribe<BaseMessageModel>(x =>
        {
            // The first message waits a while for a later one to arrive alongside it.
            if (x.Id == "0") overlapped = later.Wait(TimeSpan.FromSeconds(2));
            else later.Set();
            // The handler may run off the test thread, so the list is locked both here and where
            // it is read.
            lock (received) received.Add(x.Id);
        });

        var ids = new List<string> { "0", "1", "2" };
        ids.ForEach(x => messages.Publish(new BaseMessageModel(x)));

        await app.WaitFor(() => { lock (received) return received.Count == ids.Count; });
        Assert.False(overlapped);
        Assert.Equal(ids, received);
    }
}
