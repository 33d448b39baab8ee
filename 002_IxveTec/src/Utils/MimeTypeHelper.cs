/*
 * Maps a file extension, dot included, to a MIME type from a fixed table without regard to case.
 * Any other extension gets the default binary type.
 */
using System.Collections.Generic;

namespace IxveTec.Utils
{
    public static class MimeTypeHelper
    {
        private const string DEFAULT_MIME_TYPE = "application/octet-stream";

        private static readonly Dictionary<string, string> MIME_TYPES = new Dictionary<string, string>
        {
            { ".html", "text/html" },
            { ".htm", "text/html" },
            { ".xhtml", "application/xhtml+xml" },
            { ".css", "text/css" },
            { ".js", "application/javascript" },
            { ".json", "application/json" },
            { ".svg", "image/svg+xml" },
            { ".png", "image/png" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".gif", "image/gif" },
            { ".mp4", "video/mp4" },
            { ".mpeg", "video/mpeg" },
            { ".mpg", "video/mpeg" },
            { ".mp3", "audio/mp3" },
        };

        /// <param name="extension">Расширение файла с точкой, например ".xhtml"</param>
        public static string GetMimeType(string extension)
        {
            // Example: ".JPG" lowers to ".jpg" and gives image/jpeg. A null becomes "" and, like
            // "jpg" without a dot, falls back to DEFAULT_MIME_TYPE.
            return MIME_TYPES.TryGetValue((extension ?? "").ToLowerInvariant(), out var mimeType) ? mimeType : DEFAULT_MIME_TYPE;
        }
    }
}
