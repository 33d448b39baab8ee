/*
 * Reads a server reply whose data, result and error fields map from JSON, and lets the caller turn
 * an error into a thrown exception, typed when the result names a known exception class.
 */
using Newtonsoft.Json;
using IxveTec.Exceptions.Web;
using System;
using System.Linq;

namespace IxveTec.Models.Web
{
    public class CommonResponseModel<T>
    {
        /// <summary>
        /// Candidates are matched by class name; each must derive from BasicWebException and have a
        /// public parameterless constructor.
        /// </summary>
        private static readonly Type[] EXCEPTION_TYPES = new Type[]
        {
            typeof(UserAuthorizationException),
            typeof(UserAccessException),
            typeof(BasicNotFoundWebException)
        };

        [JsonProperty("data")]
        public T Data { get; set; }

        [JsonProperty("result")]
        public string Result { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        public void ThrowIfError()
        {
            if (Error != null)
            {
                var exception = new Exception(Error);
                // The match ignores case, so a result of "useraccessexception" picks
                // UserAccessException; a null or unknown result leaves the plain Exception.
                var exceptionType = EXCEPTION_TYPES
                                    .Where(x => Result != null && x.Name.ToLower() == Result.ToLower())
                                    .FirstOrDefault();
                if (exceptionType != null)
                {
                    var typedExceptionReference = (BasicWebException)exceptionType.GetConstructor(Type.EmptyTypes).Invoke(null);
                    typedExceptionReference.Description = Error;
                    exception = typedExceptionReference;
                }
                throw exception;
            }
        }
    }
}
