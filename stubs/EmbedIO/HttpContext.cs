// Stands in for EmbedIO's IHttpContext, IHttpRequest and IHttpResponse, over HttpListener's
// request and response.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace EmbedIO
{
    public interface IHttpContext
    {
        IHttpRequest Request { get; }
        IHttpResponse Response { get; }
        CancellationToken CancellationToken { get; }
        void Redirect(string location);
    }

    public interface IHttpRequest
    {
        Uri Url { get; }
        NameValueCollection Headers { get; }
    }

    public interface IHttpResponse
    {
        int StatusCode { get; set; }
        WebHeaderCollection Headers { get; }
        string ContentType { get; set; }
        long ContentLength64 { get; set; }
        Encoding ContentEncoding { get; set; }
        Stream OutputStream { get; }
    }

    internal class HttpContext : IHttpContext
    {
        private readonly HttpListenerContext _context;

        public HttpContext(HttpListenerContext context, CancellationToken cancellationToken)
        {
            _context = context;
            Request = new HttpRequest(context.Request);
            Response = new HttpResponse(context.Response);
            CancellationToken = cancellationToken;
        }

        public IHttpRequest Request { get; }
        public IHttpResponse Response { get; }
        public CancellationToken CancellationToken { get; }

        public void Redirect(string location)
        {
            _context.Response.Redirect(location);
        }
    }

    internal class HttpRequest : IHttpRequest
    {
        private readonly HttpListenerRequest _request;

        public HttpRequest(HttpListenerRequest request)
        {
            _request = request;
        }

        public Uri Url => _request.Url;
        public NameValueCollection Headers => _request.Headers;
    }

    internal class HttpResponse : IHttpResponse
    {
        private readonly HttpListenerResponse _response;
        private string _contentType;

        public HttpResponse(HttpListenerResponse response)
        {
            _response = response;
        }

        public int StatusCode { get => _response.StatusCode; set => _response.StatusCode = value; }
        public WebHeaderCollection Headers => _response.Headers;

        /// <summary>
        /// As EmbedIO's listener does, the header names UTF-8 as the charset of a content type that names none.
        /// </summary>
        public string ContentType
        {
            get => _contentType;
            set
            {
                _contentType = value;
                _response.ContentType = value == null || value.Contains("charset=") ? value : value + "; charset=utf-8";
            }
        }
        public long ContentLength64 { get => _response.ContentLength64; set => _response.ContentLength64 = value; }
        public Encoding ContentEncoding { get => _response.ContentEncoding; set => _response.ContentEncoding = value; }
        public Stream OutputStream => _response.OutputStream;
    }
}
