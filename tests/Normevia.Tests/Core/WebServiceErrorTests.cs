/*
 * Starts a local ASP.NET Core server whose only route answers with status 500 and a JSON body
 * holding one error. It points the web service API at that server through a provider that ignores
 * the requested address. The test expects GetBookShelf to throw a BasicWebException carrying the
 * 500 status and the server's error message. It also expects the licence check for a course to
 * surface the same status, message and single error.
 */
using System.Net;
using IxveTec.Database.Impl;
using IxveTec.Exceptions.Web;
using IxveTec.Models.Data;
using IxveTec.Providers;
using IxveTec.Providers.Database;
using IxveTec.Repositories.Impl;
using IxveTec.Services.Compression.Impl;
using IxveTec.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Normevia.Tests.Support;

namespace Normevia.Tests.Core;

public class WebServiceErrorTests
{
    /// <summary>Sends every request to one address, whatever the web service asked for.</summary>
    private class FixedAddressWebDataProvider(string url) : IWebDataProvider
    {
        /// <summary>
        /// Each member discards the address argument and forwards the rest to a
        /// GenericWebDataProvider with the fixed URL, so every API call lands on the test server.
        /// </summary>
        private readonly GenericWebDataProvider _web = new();
        public string GetString(string _, WebHeaderCollection headers = null) => _web.GetString(url, headers);
        public string PostString(string _, string data, WebHeaderCollection headers = null) => _web.PostString(url, data, headers);
        public byte[] GetData(string _, WebHeaderCollection headers = null) => _web.GetData(url, headers);
        public Stream GetStream(string _, long offset, out long contentLength) => _web.GetStream(url, offset, out contentLength);
    }

    [Fact]
    public async Task AServerErrorKeepsItsStatusAndDetailsUpToTheLicenceCheck()
    {
        // The web service hosts are read once from the environment: let the app tests' stand-in set them first.
        _ = AppSession.WebService;
        var builder = WebApplication.CreateBuilder();
        // Port 0 lets the system pick a free port; server.Urls reports the bound address once
        // StartAsync has run, and that address is what the provider uses.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        await using var server = builder.Build();
        server.MapGet("/", () => Results.Json(new { data = (object)null, errors = new[] { new { code = "busy", message = "Сервер занят" } } }, statusCode: 500));
        await server.StartAsync();

        var config = new TestConfiguration();
        var database = new SqliteAppDatabase(new AppDatabaseSqliteProvider(config));
        database.StoreDataModel(new AuthorizationToken("token"));
        var api = new NormeviaWebServiceApi(new FixedAddressWebDataProvider(server.Urls.First()), database);

        var error = Assert.Throws<BasicWebException>(() => api.GetBookShelf());
        Assert.Equal(HttpStatusCode.InternalServerError, error.Code);
        Assert.Equal("Сервер занят", Assert.Single(error.WebServerErrors).Message);

        var index = new BookIndexDatabaseRepository(new AppBookStorageIndexDatabaseSqliteProvider(config));
        var books = new BookStorage(new MemoryLog(), new FileSystemStorage(config), database, index, config, new CompressionFactoryImpl());
        // The licence provider gets the API built above, so its check for course 101 reaches the
        // same failing server.
        var licence = Assert.Throws<BasicWebException>(() => new CourseLicenseProvider(config, database, api, books, index).IsCourseHasValidActivation("101"));
        Assert.Equal(HttpStatusCode.InternalServerError, licence.Code);
        Assert.Equal(error.Message, licence.Message);
        Assert.Equal("Сервер занят", Assert.Single(licence.WebServerErrors).Message);
    }
}
