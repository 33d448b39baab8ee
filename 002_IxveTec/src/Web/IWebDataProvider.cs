using System.IO;
using System.Net;

namespace IxveTec.Web
{
    /// <summary>
    /// Blocking HTTP access: strings by GET or POST with optional headers, raw bytes, and a stream
    /// from an offset with its length.
    /// </summary>
    public interface IWebDataProvider
    {
        string GetString(string url, WebHeaderCollection headers = null);
        string PostString(string url, string data, WebHeaderCollection headers = null);
        byte[] GetData(string url, WebHeaderCollection headers = null);
        Stream GetStream(string url, long offset, out long contentLength);
    }
}
