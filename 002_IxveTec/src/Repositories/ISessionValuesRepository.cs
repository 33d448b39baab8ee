using System;

namespace IxveTec.Repositories
{
    public interface ISessionValuesRepository : IDisposable
    {
        void Set(string key, object data);
        /// <summary>
        /// Отдает строку в json-формате для указанного ключа
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string GetJson(string key);
        /// <summary>
        /// Отдает десерилизованный объект для соответсвующего ключа
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        T GetValue<T>(string key) where T : class;
        bool IsKeyExists(string key);
    }
}
