/*
 * Base web exception that carries an HTTP status code, a description, a type name and the error
 * items returned by the web service.
 */
using IxveTec.Models.Web.NormeviaWebService.V2.Responses;
using System;
using System.Collections.Generic;
using System.Net;

namespace IxveTec.Exceptions.Web
{
    public class BasicWebException : Exception
    {
        public string Description { get; set; }
        public string Type { get; set; }
        public HttpStatusCode Code { get; set; }

        public List<ControllerCommonJsonErrorItem> WebServerErrors { get; set; }

        public BasicWebException(string text) : base(text)
        { 
            // Records the runtime class name, so a subclass built through this constructor reports
            // its own name.
            Type = GetType().Name;
        }

        /// <summary>
        /// Copies the message, description, code and server errors from another web exception; Type
        /// takes the source's runtime class name.
        /// </summary>
        public BasicWebException(BasicWebException e) : base(e.Message)
        {
            Description = e.Description;
            Type = e.GetType().Name;
            Code = e.Code;
            WebServerErrors = e.WebServerErrors;
        }
        /// <summary>
        /// Used by the 404, 403 and 401 subclasses to set the status code together with the
        /// message.
        /// </summary>
        public BasicWebException(HttpStatusCode code, string text, string description = null) : base(text)
        {
            Code = code;
            Description = description;
        }

    }
}
