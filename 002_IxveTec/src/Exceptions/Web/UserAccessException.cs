/*
 * Web exception fixed to HTTP 403 with the DEFAULT_TEXT message and an optional description.
 */
using System.Net;

namespace IxveTec.Exceptions.Web
{
    public class UserAccessException : BasicWebException
    {
        public const string DEFAULT_TEXT = "Запрещен доступ к объекту!";

        /// <summary>
        /// Forwards null, so the description stays empty.
        /// </summary>
        public UserAccessException() : this(null) { }

        public UserAccessException(string description = null) : base(HttpStatusCode.Forbidden, DEFAULT_TEXT, description)
        {
        }
    }
}
