/*
 * Checks whether either web host answers by sending a blocking HEAD request with a 5-second
 * timeout.
 */
using System;
using System.Net.Http;
using IxveTec.Web;

namespace IxveTec.Utils
{
    public static class WebConnectionHelper
    {
        private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(5);

        public static bool IsNormeviaAvailable()
        {
            return IsHostAvailable(NormeviaWebServiceApi.NORMEVIA_HOST_NAME);
        }

        public static bool IsMoodleAvailable()
        {
            return IsHostAvailable(MoodleWebApi.HostUri);
        }

        /// <summary>
        /// Сервер доступен, если он ответил на запрос любым кодом.
        /// </summary>
        private static bool IsHostAvailable(string host)
        {
            try
            {
                // A new HttpClient is made for each check. Any response status counts as
                // available, while a timeout, network error or invalid address returns false. The
                // calling thread is blocked for up to the timeout.
                using (var client = new HttpClient { Timeout = TIMEOUT })
                using (client.Send(new HttpRequestMessage(HttpMethod.Head, host)))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
