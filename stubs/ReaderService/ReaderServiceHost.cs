// Stands in for the app's web service (accounts, bookshelf, book files and covers, licence check, code
// activation) and for the school portal's statistics calls (local/school/api.php). State is kept in memory;
// the books are the *.entry zip files of one folder. As a licence server it always refuses.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using SharpCompress.Archives.Zip;
using SharpCompress.Readers;

namespace ReaderService
{
    /// <summary>
    /// Serves every route from the in-memory state built in Start. Register stores users by login.
    /// Login hands out a new token when the password matches, and later calls find the user by
    /// looking up the whole Authorization header value as that token. Ok and Error replies share
    /// one envelope made of data, result and error. The bookshelf and cover routes reread every
    /// *.entry file in the folder on each request and take each book's fields from its config.json.
    /// A book without a parsable Id gets a GUID made from the MD5 of its file path.
    /// </summary>
    public sealed class ReaderServiceHost : IDisposable
    {
        /// <summary>
        /// The core's configuration BookContentPassword: opens ZipCrypto-encrypted book files.
        /// </summary>
        public const string BookContentPassword = "<BOOK_CONTENT_PASSWORD>";

        private class UserRecord
        {
            public string Id { get; set; }
            public int CustomerId { get; set; }
            public string Login { get; set; }
            public string Email { get; set; }
            public string Name { get; set; }
            public string Surname { get; set; }
            public string Patronymic { get; set; }
            [JsonPropertyName("pass")]
            public string Password { get; set; }
        }

        public WebApplication App { get; private set; }

        /// <summary>
        /// Statistics entries received from the school portal calls, as "key=value&..." without the secret.
        /// </summary>
        public ConcurrentQueue<string> Statistics { get; } = new ConcurrentQueue<string>();

        public static ReaderServiceHost Start(string url, string booksFolder)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);

            var host = new ReaderServiceHost { App = builder.Build() };
            var app = host.App;
            int lastCustomerId = 1000;
            var users = new ConcurrentDictionary<string, UserRecord>();
            var tokens = new ConcurrentDictionary<string, UserRecord>();
            Func<HttpContext, UserRecord> userOf = context => tokens.GetValueOrDefault(context.Request.Headers.Authorization.ToString());

            app.MapGet("/api/v1/user/customerId/create", () => Ok(Interlocked.Increment(ref lastCustomerId)));

            app.MapPost("/api/v1/user/register", async (HttpContext context) =>
            {
                var user = await JsonSerializer.DeserializeAsync<UserRecord>(context.Request.Body, JsonSerializerOptions.Web);
                user.Id = Guid.NewGuid().ToString();
                if (string.IsNullOrEmpty(user.Login) || !users.TryAdd(user.Login, user))
                    return Error("Пользователь с таким логином уже существует!");
                return Ok("ok");
            });

            app.MapPost("/api/v1/user/login", async (HttpContext context) =>
            {
                var login = await JsonSerializer.DeserializeAsync<UserRecord>(context.Request.Body, JsonSerializerOptions.Web);
                var user = users.GetValueOrDefault(login.Login ?? "");
                if (user == null || user.Password != login.Password)
                    return Error("Неверный логин или пароль!");
                var token = Guid.NewGuid().ToString("N");
                tokens[token] = user;
                return Ok(token);
            });

            app.MapGet("/api/v1/user/get", (HttpContext context) => userOf(context) is UserRecord user
                ? Ok(new
                {
                    id = user.Id,
                    login = user.Login,
                    userName = user.Name,
                    email = user.Email,
                    surname = user.Surname,
                    patronymic = user.Patronymic,
                    customerId = user.CustomerId,
                    classes = new object[0],
                    schools = new object[0],
                    courses = new object[0]
                })
                : Results.Unauthorized());

            app.MapGet("/api/v1/license/check", (HttpContext context) => userOf(context) == null
                ? Results.Unauthorized()
                : Ok(new { activatedOn = DateTime.Now.AddDays(-2), activationPeriod = 1 }));

            app.MapGet("/api/v1/user/activate/code", (HttpContext context) => userOf(context) == null
                ? Results.Unauthorized()
                : Error("Код активации недействителен!"));

            app.MapGet("/api/app/v2/bookshelf", (HttpContext context) =>
            {
                if (userOf(context) == null)
                    return Results.Unauthorized();
                var baseUrl = $"{context.Request.Scheme}://{context.Request.Host}";
                return Results.Json(new
                {
                    Data = ReadBooks(booksFolder).Select(book => new
                    {
                        BookId = Guid.TryParse(book.Config.GetValueOrDefault("Id"), out var bookId) ? bookId : new Guid(MD5.HashData(Encoding.UTF8.GetBytes(book.File))),
                        CourseId = book.Config.GetValueOrDefault("CourseId"),
                        Title = book.Config.GetValueOrDefault("Name"),
                        Author = book.Config.GetValueOrDefault("Author"),
                        Description = book.Config.GetValueOrDefault("Description"),
                        CoverUrl = $"{baseUrl}/api/v1/book/cover/get?courseId={Uri.EscapeDataString(book.Config.GetValueOrDefault("CourseId") ?? "")}&quality=mid",
                        ArchiveUrl = $"{baseUrl}/books/{Uri.EscapeDataString(Path.GetFileName(book.File))}",
                        BookStoreUrl = (string)null,
                        AdditionItems = new object[0]
                    }).ToList(),
                    Errors = (object)null
                });
            });

            app.MapGet("/books/{name}", (string name) =>
            {
                var path = Path.GetFullPath(Path.Combine(booksFolder, Path.GetFileName(name)));
                return File.Exists(path) ? Results.File(path, "application/zip", enableRangeProcessing: true) : Results.NotFound();
            });

            app.MapGet("/api/v1/book/cover/get", (string courseId) =>
            {
                var book = ReadBooks(booksFolder).FirstOrDefault(x => x.Config.GetValueOrDefault("CourseId") == courseId);
                var cover = book.Config?.GetValueOrDefault("Cover");
                var bytes = cover == null ? null : ReadEntry(book.File, $"__addition/{cover}");
                if (bytes == null)
                    return Results.NotFound();
                return Results.Bytes(bytes, new FileExtensionContentTypeProvider().TryGetContentType(cover, out var type) ? type : "application/octet-stream");
            });

            app.MapGet("/local/school/api.php", (HttpContext context) =>
            {
                var query = context.Request.Query;
                string action = query["action"];
                if (action != "setView" && !(string.IsNullOrEmpty(action) && query.ContainsKey("testid")))
                    return Results.NotFound();
                var entry = string.Join("&", query.Where(x => x.Key != "secret").Select(x => $"{x.Key}={x.Value}"));
                host.Statistics.Enqueue(entry);
                Console.WriteLine($"statistics: {entry}");
                return action == "setView" ? Ok("ok") : Ok(new string[0]);
            });

            app.Start();
            return host;
        }

        private static IResult Ok(object data) => Results.Json(new { data, result = "ok", error = (string)null });

        private static IResult Error(string message) => Results.Json(new { data = (object)null, result = "error", error = message });

        private static List<(string File, Dictionary<string, string> Config)> ReadBooks(string folder)
        {
            return Directory.GetFiles(folder, "*.entry")
                .Select(file => (file, JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(new MemoryStream(ReadEntry(file, "config.json")))
                    .ToDictionary(x => x.Key, x => x.Value.ToString(), StringComparer.OrdinalIgnoreCase)))
                .ToList();
        }

        private static byte[] ReadEntry(string file, string key)
        {
            using (var archive = ZipArchive.Open(file, new ReaderOptions { Password = BookContentPassword }))
            {
                var entry = archive.Entries.FirstOrDefault(x => x.Key.Replace('\\', '/').TrimStart('/') == key);
                if (entry == null)
                    return null;
                using (var entryStream = entry.OpenEntryStream())
                using (var stream = new MemoryStream())
                {
                    entryStream.CopyTo(stream);
                    return stream.ToArray();
                }
            }
        }

        public void Dispose() => ((IDisposable)App).Dispose();
    }
}
