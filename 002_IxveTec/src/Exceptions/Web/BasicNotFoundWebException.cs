/*
 * Web exception fixed to HTTP 404, with the default Russian DEFAULT_TEXT message and an optional
 * description.
 */
using IxveTec.Exceptions.Web;
using System.Net;

namespace IxveTec.Exceptions.Web
{
    public class BasicNotFoundWebException : BasicWebException
    {
        public const string DEFAULT_TEXT = "Объект не найден!";

        /// <summary>
        /// Passes DEFAULT_TEXT explicitly to the optional-parameter constructor, leaving the
        /// description null.
        /// </summary>
        public BasicNotFoundWebException() : this(DEFAULT_TEXT) { }

        public BasicNotFoundWebException(string text = DEFAULT_TEXT, string description = null) : base(HttpStatusCode.NotFound, text, description)
        { }
    }
}
