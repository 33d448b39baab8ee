/*
 * Holds per-session values in memory as JSON strings keyed by name. Values are serialized with
 * Json.NET on Set and deserialized on each GetValue, so every read returns a new object rather
 * than the one that was stored.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxveTec.Repositories.Impl
{
    internal class SessionValuesRepositoryImpl : ISessionValuesRepository, IDisposable
    {
        private Dictionary<string, string> JsonValuesDictinary;

        public SessionValuesRepositoryImpl()
        {
            JsonValuesDictinary = new Dictionary<string, string>();
        }

        /// <summary>
        /// Setting null deletes the key, so IsKeyExists then reports false instead of keeping a
        /// null entry.
        /// </summary>
        public void Set(string key, object data)
        {
            if (JsonValuesDictinary.ContainsKey(key))
            {
                JsonValuesDictinary.Remove(key);
            }

            if (data == null)
            {
                return;
            }

            JsonValuesDictinary.Add(key, JsonConvert.SerializeObject(data));
        }

        public string GetJson(string key)
        {
            if (!JsonValuesDictinary.ContainsKey(key))
            {
                return null;
            }
            
            return JsonValuesDictinary[key];
        }

        /// <summary>
        /// A missing key and JSON that cannot be deserialized into T both give null.
        /// </summary>
        public T GetValue<T>(string key) where T : class
        {

            try
            {
                string jsonValue = GetJson(key);

                if (jsonValue == null)
                {
                    return null;
                }

                return JsonConvert.DeserializeObject<T>(jsonValue);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool IsKeyExists(string key)
        {
            return JsonValuesDictinary.ContainsKey(key);
        }

        public List<string> GetKeys()
        {
            return JsonValuesDictinary.Keys.ToList();
        }

        /// <summary>
        /// Dispose only empties the dictionary, so later Set and Get calls still work on the
        /// cleared instance.
        /// </summary>
        public void Dispose()
        {
            JsonValuesDictinary.Clear();
        }
    }
}
