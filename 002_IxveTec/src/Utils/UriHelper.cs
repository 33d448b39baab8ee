using System;
using System.Linq;

namespace IxveTec.Utils
{
    public static class UriHelper
    {
        private const string OEBPS_PATH = "OEBPS/";

        /// <summary>
        /// Путь к файлу содержимого книги, начиная с папки OEBPS; null, если её нет в адресе.
        /// </summary>
        public static string GetContentPathFromOEBPSUrl(string url)
        {
            if (url == null) return null;
            var index = url.IndexOf(OEBPS_PATH, StringComparison.OrdinalIgnoreCase);
            return index < 0 ? null : url.Substring(index).Split('?', '#')[0];
        }

        /// <summary>
        /// Значение параметра запроса адреса; null, если его нет.
        /// </summary>
        public static string GetParameter(string url, string name)
        {
            var query = url?.Split('#')[0].Split(new[] { '?' }, 2).ElementAtOrDefault(1);
            if (query == null) return null;

            return query.Split('&')
                .Select(x => x.Split(new[] { '=' }, 2))
                .Where(x => x[0] == name)
                .Select(x => Uri.UnescapeDataString(x.ElementAtOrDefault(1) ?? ""))
                .FirstOrDefault();
        }
    }
}
