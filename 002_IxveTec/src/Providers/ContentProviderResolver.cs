/*
 * Maps each result type to one registered provider and forwards requests to it. Asking for a type
 * with no provider gives null, and registering a second provider for the same type throws because
 * Dictionary.Add rejects duplicate keys.
 */
using IxveTec.Providers.Content;
using IxveTec.Web;
using System;
using System.Collections.Generic;

namespace IxveTec.Providers
{
    public class ContentProviderResolver : IContentProviderResolver
    {
        private IWebApiMoodle WebApi;
        private Dictionary<Type, object> Map;


        public ContentProviderResolver(IWebApiMoodle webApi)
        {
            WebApi = webApi;
            Map = new Dictionary<Type, object>();
        }

        #region IContentProvider

        public T GetResult<T>(IContentProviderParameters param) where T : class
        {
            if(!Map.ContainsKey(typeof(T))) { return null; }
            // The cast holds because RegisterProvider stores an IContentProvider<M> only under
            // typeof(M).
            return ((IContentProvider<T>)Map[typeof(T)]).GetResult(param);
        }

        public T GetResult<T>() where T : class
        {
            return GetResult<T>(null);
        }
        #endregion

        public void RegisterProvider<M>(IContentProvider<M> provider)
        {
            Map.Add(typeof(M), provider);
        }
    }
}
