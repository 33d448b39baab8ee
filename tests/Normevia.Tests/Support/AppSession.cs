using System.Net;
using System.Net.Sockets;
using Android.App;
using Microsoft.Maui.Controls;
using ReaderService;
using TinyIoC;

namespace Normevia.Tests.Support;

/// <summary>
/// Tests that start the app share process-wide state (the container, Application.Current, the
/// content server's port, the web service hosts read once from the environment): they all run in
/// this one collection, one app at a time.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class AppCollection
{
    public const string Name = "App";
}

/// <summary>
/// The app started through its own Android start on a new data folder, against the web service
/// stand-in on a loopback port (one server for the whole test run, with one folder of books).
/// </summary>
public sealed class AppSession : IDisposable
{
    private static readonly Lazy<ReaderServiceHost> Server = new(() =>
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        Environment.SetEnvironmentVariable("NORMEVIA_HOST_NAME", url);
        Environment.SetEnvironmentVariable("HostUri", url);
        return ReaderServiceHost.Start(url, BooksFolder);
    });

    /// <summary>The stand-in server's folder of book files.</summary>
    public static string BooksFolder { get; } = Directory.CreateTempSubdirectory("normevia-books-").FullName;

    public static ReaderServiceHost WebService => Server.Value;

    public AndroidHost Host { get; private set; }

    public string DataFolder { get; }

    private readonly DateTime _startedOn = DateTime.Now;

    public AppSession(string dataFolder = null)
    {
        _ = Server.Value;
        DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("normevia-app-").FullName;
        Host = AndroidHost.Start(DataFolder, typeof(GalteVia.MAUI.App).Assembly);
    }

    public T Resolve<T>() where T : class => TinyIoCContainer.Current.Resolve<T>();

    public Task<T> OnMain<T>(Func<T> func) => Host.InvokeAsync(func);

    public Task OnMain(Action action) => Host.InvokeAsync(action);

    /// <summary>Waits until the condition, read on the main thread, holds.</summary>
    public async Task WaitFor(Func<bool> condition, int seconds = 20)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        while (!await Host.InvokeAsync(condition))
        {
            if (DateTime.Now > until) throw new TimeoutException("The app did not reach the state in time.");
            await Task.Delay(100);
        }
    }

    /// <summary>Waits until a page of the type is in front and returns it.</summary>
    public async Task<TPage> WaitForPage<TPage>() where TPage : Page
    {
        await WaitFor(() => Host.FrontPage is TPage);
        return (TPage)Host.FrontPage;
    }

    /// <summary>
    /// Registers a new user at the web service stand-in and logs it in through the app's own
    /// account manager, then restarts the app, which now opens on its shell.
    /// </summary>
    public async Task<AppSession> LogInNewUser()
    {
        var login = "user" + Guid.NewGuid().ToString("N")[..8];
        // Posted after the restart, this session's first downloader poll would start a second indexer on the same data
        // alongside the next session's own: let it pass while no one is logged in.
        await WaitForFirstDownloaderPoll();
        await Task.Run(() =>
        {
            var accounts = Resolve<IxveTec.Providers.IAccountManager>();
            accounts.RegisterUser(login, login + "@example.org", "Иван", "Иванов", "Иванович", "secret", Resolve<IxveTec.Web.IWebApi>().CreateCustomerId());
            accounts.AuthentificateUser(login, "secret");
        });
        return Restart();
    }

    /// <summary>
    /// Waits until the book downloader's first poll after the start has passed: finding no download, it reports itself
    /// finished, which for a logged-in user runs the book indexer once more and so rebuilds the book list.
    /// </summary>
    public async Task WaitForFirstDownloaderPoll()
    {
        var done = _startedOn.AddMilliseconds(2 * Normevia.Services.Background.Impl.BookDownloaderService.DEFAULT_REFRESH_TIMEOUT_MS);
        if (done > DateTime.Now) await Task.Delay(done - DateTime.Now);
    }

    /// <summary>Stops the app and starts it again on the same data folder.</summary>
    public AppSession Restart()
    {
        Dispose();
        return new AppSession(DataFolder);
    }

    public void Dispose()
    {
        Host?.Stop();
        Host = null;
    }
}
