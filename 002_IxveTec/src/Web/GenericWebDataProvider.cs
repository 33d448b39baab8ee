/*
 * Fetches web resources as UTF-8 strings, byte arrays or a raw response stream. The string and
 * byte methods each use a fresh GenericWebClient with its default timeout and dispose it
 * afterwards.
 */
using System.Net;
using System.Text;
using System.IO;

namespace IxveTec.Web
{
    public class GenericWebDataProvider : IWebDataProvider
    {
        public string GetString(string url, WebHeaderCollection headers = null)
        {
            using (var client = new GenericWebClient())
            {
                // Replaces the client's whole header collection with the caller's object rather
                // than merging into it.
                if (headers != null)
                    client.Headers = headers;

                client.Encoding = Encoding.UTF8;
              
                return client.DownloadString(url);
            }
        }

        public string PostString(string url, string data, WebHeaderCollection headers = null)
        {
            using (var client = new GenericWebClient())
            {
                if (headers != null)
                    client.Headers = headers;

                client.Encoding = Encoding.UTF8;

                return client.UploadString(url, data);
            }
        }


        public byte[] GetData(string url, WebHeaderCollection headers = null)
        {
            using (var client = new GenericWebClient())
            {
                if (headers != null)
                    client.Headers = headers;

                return client.DownloadData(url);
            }
        }

        public Stream GetStream(string url, long offset, out long contentLength)
        {
            // Built directly rather than through GenericWebClient, so that client's timeout
            // settings do not apply here.
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);

            if (offset > 0)
            {
                // Resumes from offset to the end; ContentLength then describes the returned body,
                // which for a partial response is only the remaining bytes.
                request.AddRange(offset);
            }

            WebResponse response = request.GetResponse();

            contentLength = response.ContentLength;

            // The caller owns the stream; closing it also releases the response.
            return response.GetResponseStream();
        }
    }
}
