/*
 * Web exception fixed to HTTP 401 with the DEFAULT_TEXT message and no description.
 */
using System.Net;

namespace IxveTec.Exceptions.Web
{
    public class UserAuthorizationException : BasicWebException
    {
        public const string DEFAULT_TEXT = "Требуется авторизация пользователя!";

        public UserAuthorizationException() : base(HttpStatusCode.Unauthorized, DEFAULT_TEXT) { }
    }
}
