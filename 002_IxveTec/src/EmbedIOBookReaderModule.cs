/*
 * Handles every request under the root path by looking the path up in the book content storage and
 * writing that item to the response. Each request first registers a cancellation token under its
 * path, so a newer request for the same path stops the copy loop of an older one, and the finally
 * block removes the entry while it is still the request's own. A listener may redirect before any
 * lookup, and items that are not in storage get a 404. Media types advertise byte ranges, and a
 * Range header on a seekable stream turns the reply into a 206 with Content-Range. HTML and XHTML
 * pages are parsed, given a fresh hook script in their head and saved to the output.
 */
using EmbedIO;
using HtmlAgilityPack;
using IxveTec;
using IxveTec.Configuration;
using IxveTec.Storages;
using IxveTec.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal class EmbedIOBookReaderModule : WebModuleBase
{
    /// <summary>
    /// Lets the host replace the requested URL: null lets the request go on, while any other value
    /// sends a redirect to that URI's absolute path only, without scheme, host or query.
    /// </summary>
    public interface IListener
    {
        Uri OnModuleOverrideRedirect(Uri uri);
    }

    public const int BUFFER_SIZE = 4096;
    public const string HTTP_HEADER_RANGE = "Range";
    public const string HTTP_HEADER_CONTENT_RANGE = "Content-Range";
    public const string HTTP_HEADER_CACHE_CONTROL = "Cache-Control";
    public const string HTTP_HEADER_TRANSFER_ENCODING = "Transfer-Encoding";

    /// <summary>
    /// Marks the module as the last handler, so EmbedIO passes no request on after it.
    /// </summary>
    public override bool IsFinalHandler => true;

    /// <summary>
    /// Maps a request path to the token source of the newest request for that path, guarded by
    /// locking the dictionary itself.
    /// </summary>
    private Dictionary<string, CancellationTokenSource> _requestTokens =
        new Dictionary<string, CancellationTokenSource>();

    /// <summary>
    /// Cancels and drops any source already stored for the key before adding a new one, so each
    /// path holds at most one live source. A null key gets CancellationToken.None, which never
    /// cancels.
    /// </summary>
    private CancellationToken SetStartRequest(string key)
    {
        if (key == null) return CancellationToken.None;
        lock (_requestTokens)
        {
            if (_requestTokens.ContainsKey(key))
            {
                _requestTokens[key]?.Cancel();
                _requestTokens.Remove(key);
            }

            _requestTokens.Add(key, new CancellationTokenSource());
            return _requestTokens[key].Token;
        }
    }

    /// <summary>
    /// Removes the key's entry while it still holds this request's token, so a newer request's
    /// source stays; a null key is ignored.
    /// </summary>
    private void SetEndRequest(string key, CancellationToken token)
    {
        if (key == null) return;
        lock (_requestTokens)
        {
            if (_requestTokens.TryGetValue(key, out var source) && source.Token == token)
            {
                _requestTokens.Remove(key);
            }
        }
    }

    /// <summary>
    /// Parses a header of the form "bytes=start-end" into a start and an inclusive end. A start
    /// that can't be parsed becomes 0 and a missing end becomes defaultBorder, so "bytes=100-" with
    /// defaultBorder 999 gives (100, 999). An end past defaultBorder is cut to it, and a suffix
    /// "bytes=-100" asks for the last 100 bytes, (900, 999). With no Range header it returns null.
    /// </summary>
    private Tuple<long, long> GetRequestContentRange(IHttpRequest Request, long defaultBorder)
    {
        var range = Request.Headers[HTTP_HEADER_RANGE];
        if (range == null) return null;
        range = range.Replace("bytes=", "");
        var b = range.Split('-');
        var hasStart = long.TryParse(b[0], out var r1d);
        var hasEnd = long.TryParse(b[1], out var r2d);
        var r1 = hasStart ? r1d : hasEnd ? Math.Max(0L, defaultBorder + 1 - r2d) : 0L;
        var r2 = hasStart && hasEnd ? Math.Min(r2d, defaultBorder) : defaultBorder;
        return new Tuple<long, long>(r1, r2);
    }

    private IListener _listener;
    private IAppConfiguration _appConfig;
    private IBookContentDataStorage _contentResolver;
    public EmbedIOBookReaderModule(IListener listener, IAppConfiguration appConfig,
        IBookContentDataStorage contentResolver) : base("/")
    {
        _listener = listener;
        _appConfig = appConfig;
        _contentResolver = contentResolver;
    }
    /// <summary>
    /// Runs the handling on a thread-pool task tied to the connection's token, so the task won't
    /// start if the client has already gone.
    /// </summary>
    protected override Task OnRequestAsync(IHttpContext context)
    {
        return Task.Run(async () =>
       {
           string path = null;
           var cancellationToken = CancellationToken.None;
           try
           {
               // The path without its leading slash serves both as the storage key and as the
               // cancellation key.
               path = context.Request.Url.AbsolutePath.TrimStart('/');
               cancellationToken = SetStartRequest(path);
               var rediractUri = _listener?.OnModuleOverrideRedirect(context.Request.Url);
               if (rediractUri != null)
               {
                   context.Redirect(rediractUri.AbsolutePath);
                   return;
               }
               // The MIME type comes only from the extension of the last URL segment; with no
               // segment the extension is empty.
               var mimeType = MimeTypeHelper.GetMimeType(Path.GetExtension(context.Request.Url?.Segments
                   ?.LastOrDefault() ??
               ""));

               var exists = await _contentResolver.IsItemExistsAsync(path);
               
               if (!exists)
               {
                   context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                   return;
               }

               var length = await _contentResolver.GetItemSizeAsync(path);

               // Passing length - 1 lets an open-ended range reach the last byte: for a 1000-byte
               // item, "bytes=500-" gives 500-999.
               var range = GetRequestContentRange(context.Request, length - 1);

               context.Response.Headers.Set(HTTP_HEADER_CACHE_CONTROL, "no-cache, private");

               switch (mimeType)
               {
                   case "video/mpeg":
                   case "video/mp4":
                   case "audio/mp3":
                       context.Response.ContentType = mimeType;
                       // This sets the full length; the range branch below replaces it with the
                       // partial size.
                       context.Response.ContentLength64 = length;
                       context.Response.ContentEncoding = null;
                       context.Response.Headers.Set("Accept-Ranges", "bytes");
                       break;
                   case "text/html":
                   case "application/xhtml+xml":
                       // XHTML is also served as text/html, because the rewrite check below
                       // compares against this exact value.
                       context.Response.ContentType = "text/html";
                       context.Response.ContentEncoding = Encoding.UTF8;
                       break;
                   default:
                       context.Response.ContentEncoding = null;
                       context.Response.ContentType = mimeType;
                       break;
               }

               using var stream = await _contentResolver.GetItemStreamAsync(path);
               if (stream == null) return;
               if (range != null)
               {
                   // On a seekable stream the read position moves to the range start and the reply
                   // becomes 206: range 500-999 of 1000 gives "bytes 500-999/1000" and a length of
                   // 500. A non-seekable stream gets a full reply when the range starts at 0 and a
                   // 416 for any other start.
                   if (stream.CanSeek)
                   {
                       stream.Seek(range.Item1, SeekOrigin.Begin);
                       context.Response.Headers.Set(HTTP_HEADER_CONTENT_RANGE,
                           $"bytes {range.Item1}-{range.Item2}/{length}");
                       context.Response.ContentLength64 = range.Item2 - range.Item1 + 1;
                       context.Response.StatusCode = (int)HttpStatusCode.PartialContent;
                   }
                   else if (range.Item1 > 0)
                   {
                       context.Response.StatusCode = (int)HttpStatusCode.RequestedRangeNotSatisfiable;
                       return;
                   }

               }
               if (context.Response.ContentType == "text/html")
               {
                   try
                   {
                       var document = new HtmlDocument();
                       document.Load(stream);

                       // The XPath matches any script whose src contains the configured hook name.
                       // RemoveAll clears their attributes and children, so the old src is gone,
                       // though the empty element stays.
                       var scriptNodes = document.DocumentNode
                           .SelectNodes($"//script[contains(@src, \"{_appConfig.AdditionContent.ContentPageHookScriptName}\")]");

                       if (scriptNodes != null)
                       {
                           foreach (var scr
                               in scriptNodes)
                           {
                               scr.RemoveAll();
                           }
                       }
                       // Only /html/head is searched, so a page without a head element gets no
                       // hook script but is still saved.
                       var headNode = document.DocumentNode.SelectSingleNode("/html/head");

                       if (headNode != null)
                       {
                           // The src is rooted at the additions directory, as
                           // "/{BookAdditionContentDirName}/{ContentPageHookScriptName}".
                           var script = new HtmlNode(HtmlNodeType.Element, document, 0);
                           script.Name = "script";
                           script.Attributes.Add("src", $"/{_appConfig.BookAdditionContentDirName}/{_appConfig.AdditionContent.ContentPageHookScriptName}");
                           headNode.AppendChild(script);
                       }
                       document.Save(context.Response.OutputStream);
                       return;

                   }
                   catch (Exception)
                   {
                   }
               }
               // Copies in 4096-byte chunks until Read returns 0, or until the range's last byte
               // on a seekable stream. Both the connection token and the per-path token are
               // checked after each chunk, so a disconnect or a newer request for the same path
               // ends the copy by throwing.
               var bufferSize = 0;
               var buffer = new byte[BUFFER_SIZE];
               var remained = range != null && stream.CanSeek ? range.Item2 - range.Item1 + 1 : long.MaxValue;

               do
               {
                   bufferSize = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, remained));
                   remained -= bufferSize;
                   context.Response.OutputStream.Write(buffer, 0, bufferSize);
                   context.CancellationToken.ThrowIfCancellationRequested();
                   cancellationToken.ThrowIfCancellationRequested();
               } while (bufferSize > 0);

               mimeType = null;
               range = null;
           }
           catch (Exception)
           {
               // Failing before the reply is under way, the client gets an error status, not an
               // empty 200.
               context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
           }
           finally
           {
               // Runs on every exit, including redirects and 404s, so the path's entry doesn't
               // stay in the dictionary.
               SetEndRequest(path, cancellationToken);
           }
           
       }, context.CancellationToken);

    }
}
