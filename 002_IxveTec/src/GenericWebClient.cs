/*
 * WebClient whose every request gets a configurable timeout in milliseconds, which is 20000 unless
 * the constructor is given another value.
 */
using System;
using System.Net;

namespace IxveTec
{
    public class GenericWebClient : WebClient
    {
        public const int REQUEST_TIMEOUT = 20000;

        public int Timeout { get; set; }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            // The same value limits both the wait for the response and each read or write on its
            // stream.
            w.Timeout = Timeout;
            ((HttpWebRequest)w).ReadWriteTimeout = Timeout;
            return w;
        }

        public GenericWebClient()
            :base()
        {
            this.Timeout = GenericWebClient.REQUEST_TIMEOUT;
        }

        public GenericWebClient(int timeout)
            :base()
        {
            this.Timeout = timeout;
        }
    }
}
